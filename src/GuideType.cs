/// <summary>
/// Tutorial guide kinds; NormalGuide is the only member.
/// </summary>
public enum GuideType
{
    NormalGuide
}
