public enum InventoryStateEnum
{
    Check,
    Sell,
    Buy
}
