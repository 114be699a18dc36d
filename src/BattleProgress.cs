/// <summary>
/// Marks whether the battle scene is still loading or already fighting.
/// </summary>
public enum BattleProgress
{
    LOADING,
    BATTLE
}
