public enum TimeState
{
    DAY,
    NIGHT
}
