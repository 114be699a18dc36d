// How a hit's damage number is shown.
public enum DamageType
{
    NORMAL,
    CRITAL,
    SHIELD,
    POISON
}
