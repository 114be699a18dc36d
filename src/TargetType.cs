// Skill.TargetType: 0 picks TargetCount single targets, ROWALL a whole row.
public enum TargetType
{
    ROWALL = 1
}
