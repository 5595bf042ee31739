public enum CatchingStateEnum
{
    Struggling,
    CanPull
}
