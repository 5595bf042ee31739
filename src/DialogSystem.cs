/*
 * Coordinates dialogs; the first instance becomes Cur. The start methods record the speaker and
 * stage and open the DialogBox. EndDialog, called by the box when its entries run out, turns the
 * stage type into an end event or a branch-choice event and then clears the state.
 * PlayerIsOnDialog stays true from a start until a non-branch EndDialog.
 */
using UnityEngine;

public class DialogSystem : MonoBehaviour
{
    public static DialogSystem Cur => cur;
    public bool PlayerIsOnDialog => playerIsOnDialog;

    [SerializeField] private DialogBox dialogBox;

    private static DialogSystem cur;
    private CharacterProperties curCharacter;
    private DialogStageType curDialogStageType;
    private DialogStage curDialogStage;
    private bool playerIsOnDialog;

    private void Awake()
    {
        // Later instances leave Cur pointing at the first one.
        if (cur == null)
        {
            cur = this;
        }
    }

    private void Start()
    {
        playerIsOnDialog = false;
        GameEvents.Cur.onShowMessage += (message, dialogOffset, dialogType) => StartMessageDialog(dialogType, dialogOffset, message);
    }
    
    public void StartDialog(CharacterProperties characterProperties, DialogStage dialogStage)
    {
        playerIsOnDialog = true;
        curCharacter = characterProperties;
        curDialogStageType = dialogStage.dialogStageType;
        curDialogStage = dialogStage;
        var dialogStarted = dialogBox.SetCharacter(characterProperties, dialogStage.dialogs);
        GameEvents.Cur.OnDialogStarted(dialogStarted);
    }

    public void StartMissionDialog(CharacterProperties characterProperties, DialogStage dialogStage, DialogItem[] dialogs)
    {
        playerIsOnDialog = true;
        curCharacter = characterProperties;
        curDialogStageType = dialogStage.dialogStageType;
        curDialogStage = dialogStage;
        var dialogStarted = dialogBox.SetCharacter(characterProperties, dialogs);
        GameEvents.Cur.OnDialogStarted(dialogStarted);
    }

    /// <summary>
    /// Sets no speaker or stage, and its end is treated as Normal.
    /// </summary>
    public void StartMessageDialog(DialogType dialogType, Vector3? offset, params string[] message)
    {
        playerIsOnDialog = true;
        dialogBox.SetMessages(dialogType, offset, message);
        curDialogStageType = DialogStageType.Normal;
        GameEvents.Cur.OnDialogStarted(dialogType);
    }

    public void EndDialog(bool isConfirm, int dialogBranchIndex = 0)
    {
        switch (curDialogStageType)
        {
            case DialogStageType.Normal:
                GameEvents.Cur.OnDialogEnd(curCharacter, isConfirm, false);
                break;
            case DialogStageType.Repeat:
                GameEvents.Cur.OnDialogEnd( curCharacter, isConfirm, false);
                break;
            case DialogStageType.MissionStart:
                // isConfirm is passed as both flags: accepting advances and may complete the
                // mission, while declining leaves the character unchanged.
                GameEvents.Cur.OnDialogEnd(curCharacter, isConfirm, isConfirm);
                break;
            case DialogStageType.Branch:
                // Returns before clearing, so PlayerIsOnDialog stays true while the choice goes
                // out as a branch event instead of an end event.
                GameEvents.Cur.OnChooseBranchDialog(curCharacter, dialogBranchIndex);
                return;
            case DialogStageType.BranchItem:
                // Branch items report nextDialogStage as false, so no character moves its stage
                // index.
                GameEvents.Cur.OnDialogEnd(curCharacter, false, false);
                break;
        }
        if(isConfirm)
            curDialogStage?.DialogEndCallback();
        curDialogStage = null;
        playerIsOnDialog = false;
        curCharacter = null;
    }
}
