public enum TutorialStage
{
    CAN_START,
    START,
    HOOK,
    PULL,
    PULL_PRESS,
    BUCKET_CATCH,
    COMPLETED
}
