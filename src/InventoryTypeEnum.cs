public enum InventoryTypeEnum
{
    Fish,
    Bait
}
