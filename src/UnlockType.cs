// The UnlockPanel's c1 page index is this value.
public enum UnlockType
{
    Dic,
    Shop,
    Gift,
    Arena,
    Equip
}
