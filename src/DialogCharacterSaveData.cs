/// <summary>
/// Serializable record of one dialog character's current dialog stage and mission number.
/// </summary>
[System.Serializable]
public class DialogCharacterSaveData
{
    public int curDialogStage;
    public int curMission;

    public DialogCharacterSaveData(int curDialogStage, int curMission)
    {
        this.curDialogStage = curDialogStage;
        this.curMission = curMission;
    }
}
