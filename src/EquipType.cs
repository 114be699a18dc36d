// Equip.EquipType and the equipment panel's page index (EquipPanel.cs:229).
public enum EquipType
{
    Arms = 1,
    Armor = 2,
    Ornaments = 3
}
