/// <summary>
/// Four character animation states, with none first and so the default value.
/// </summary>
public enum CharacterAnimState
{
    none, idle, fire, fly
}
