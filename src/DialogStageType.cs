public enum DialogStageType
{
    Normal,
    Repeat,
    MissionStart,
    MissionEnd,
    Branch,
    BranchItem
}
