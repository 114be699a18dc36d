// Why the main menu is shown again (after a battle, a guide...).
public enum BackMainType
{
    None,
    ROOT,
    LEVELWIN,
    LEVELLOSE,
    AIWIN,
    AILOSE,
    TRAIN,
    Hero,
    Equip,
    EquipNotIn,
    GUIDE
}
