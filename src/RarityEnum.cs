/// <summary>
/// From the most common to the rarest; FishPool compares rarities by this order.
/// </summary>
public enum RarityEnum
{
    common,
    rare
}
