public enum DialogPreProcessingEnum
{
    NONE,
    SHOP_SELL
}
