// Stored as an int in PlayerPrefs "LastLogin"; 0 means none yet.
public enum LoginType
{
    Vistor = 1,
    Phone = 2,
    WX = 3
}
