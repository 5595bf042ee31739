public enum PlayerState
{
    Walking,
    Talking,
    Fishing,
    ChargingThrow,
    CheckingInventory,
    Paused,
    Tutorial,
    FishReaction
}
