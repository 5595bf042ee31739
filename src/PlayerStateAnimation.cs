public enum PlayerStateAnimation
{
    Idle,
    Walking,
    ChargingThrow,
    Throwing,
    FishingIdle
}
