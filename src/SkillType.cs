// Skill.SkillType: ATTACK is an active skill, the rest are passive or round-start effects.
public enum SkillType
{
    ATTACK = 0,
    RoundStartAttUp = 1,
    RoundStartDefUp = 2,
    RoundStartRecoverHp = 3,
    SPUp = 4,
    StartSP = 5,
    CritalUp = 6,
    CritalDmgUp = 7,
    ReduceDmgUp = 8,
    FreeSkillUp = 9,
    ReliveUp = 10,
    PoisonUp = 11,
    AGAIN = 12,
    FINALDmgUp = 13,
    SELFATTUp = 14,
    SELFDEFUp = 15,
    SELFSPEEDUp = 16
}
