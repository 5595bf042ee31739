public enum FishingState
{
    Idle,
    ChargingThrow,
    Throw,
    ThrowReady,
    Baiting,
    Catchable,
    Catching,
    FinishAnimation,
    Finish
}
