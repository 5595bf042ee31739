public enum MissionState
{
    Inactive,
    Active,
    CanBeCompleted,
    Completed
}
