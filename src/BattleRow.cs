// Row of the 3x3 formation (Role.positionR); consecutive, rows are subtracted (Role.cs:620).
public enum BattleRow
{
    FIRST,
    SECOND,
    THIRD
}
