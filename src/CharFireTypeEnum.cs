/// <summary>
/// Lists seven projectile kinds a character can fire, from ball to rocket.
/// </summary>
public enum CharFireTypeEnum
{
    BALL, EGG, SHRUKEN, ARROW, STING, MINE, ROCKET
}
