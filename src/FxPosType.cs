// Skill.FxPosType: read from the data; the game reads no member of it.
public enum FxPosType
{
}
