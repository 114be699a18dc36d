// The stat an equipment addition raises.
public enum AdditionType
{
    Att,
    Def,
    Life,
    Speed
}
