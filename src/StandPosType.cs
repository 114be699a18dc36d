// Skill.StandPosType: where the attacker stands to attack.
public enum StandPosType
{
    TARGET = 0,
    DONTMOVE = 1,
    CENTER = 2,
    CENTERLEFT = 3
}
