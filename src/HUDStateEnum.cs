public enum HUDStateEnum
{
    HIDDEN,
    VISIBLE
}
