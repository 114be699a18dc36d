// Front, middle or back column of the 3x3 formation (Role.positionC).
public enum BattleColumn
{
    FRONT,
    MIDDLE,
    BACK,
    NONE
}
