public enum FishingState
{
    Idle,
    ChargingThrow,
    Throw,
    ThrowReady,
    Baiting,
    Fishing,
    Catchable,
    Catching,
    FinishAnimation,
    Finish
}
