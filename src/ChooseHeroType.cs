/// <summary>
/// Three hero-choosing modes, with default values zero, one and two.
/// </summary>
public enum ChooseHeroType
{
    DIRCHOOSE,
    TEAM,
    TRAIN
}
