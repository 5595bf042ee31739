/// <summary>
/// Serializable mission requirement: which fish, how many, and their minimum size.
/// </summary>
[System.Serializable]
public class MissionItemProperties
{
    public int propId;
    public FishProperties fishType;
    public int quantity;
    public float minSize;
}
