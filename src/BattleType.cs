/// <summary>
/// Kind of battle being started; four kinds, numbered zero to three.
/// </summary>
public enum BattleType
{
    STORY,
    LEVEL,
    AI,
    GUIDE
}
