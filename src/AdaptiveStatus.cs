/// <summary>
/// Names three adjustment directions, None, Increase and Decrease, with no logic attached.
/// </summary>
public enum AdaptiveStatus
{
    None, Increase, Decrease
}
