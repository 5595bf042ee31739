/// <summary>
/// Serializable record of a caught fish: its size, whether it came from a tournament, and its
/// property id.
/// </summary>
[System.Serializable]
public class FishSaveData
{
    public float size;
    public bool isFromTournament;
    public int propId;

    public FishSaveData(float size, bool isFromTournament, int propId)
    {
        this.size = size;
        this.isFromTournament = isFromTournament;
        this.propId = propId;
    }
}
