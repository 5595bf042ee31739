public enum StoreTypeEnum
{
    Sell,
    Buy
}
