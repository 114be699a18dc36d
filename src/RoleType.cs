// Dialog.RoleType and Role.type.
public enum RoleType
{
    HERO = 0,
    MONSTER = 1,
    AI = 2
}
