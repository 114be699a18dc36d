// Skill.AttackType.
public enum AttackType
{
    /// <summary>
    /// Kinds of skill attack; GetAttackTarget sends RECOVER and SHIELD skills to the user's own
    /// side, and the others to the enemy.
    /// </summary>
    NORMAL = 0,
    POISON = 1,
    ITEM = 2,
    CUSTOM = 3,
    RECOVER = 4,
    SHIELD = 5
}
