// The type in the data's "type,id,count" reward strings and in mail awards.
public enum RewardType
{
    NULL = 0,
    Coin = 1,
    Diamond = 2,
    Power = 3,
    Hero = 4,
    Equip = 5,
    EquipPiece = 6,
    ArmsEquipPiece = 7,
    ArmorEquipPiece = 8,
    OrnamentsEquipPiece = 9
}
