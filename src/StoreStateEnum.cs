public enum StoreStateEnum
{
    IDLE,
    SELECTING_ITENS,
    WAITING_CONFIRM
}
