/*
 * Runs the on-screen dialog panel. Callers load an array of DialogItem entries through
 * SetCharacter or SetMessages. NextDialog then shows one entry at a time and picks which button
 * group is visible, and PlayerInput moves forward through the array. Input is held back by a
 * delayed flag and by the text writer finishing. It may also go through a GameEvents validation
 * round-trip, whose result resumes at one of two indices stored in fields. Once the array runs
 * out, DialogSystem.EndDialog is called, and the end event it raises resets this panel.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour
{
    [SerializeField] private DialogItem[] dialogs;
    [SerializeField] private TextDisplayDialog textController;
    [SerializeField] private DialogPortraitController dialogPortraitController;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private RectTransform componentsContainer;
    [SerializeField] private GameObject confirmContainer;
    [SerializeField] private GameObject yesNoContainer;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button yesButton;
    [SerializeField] private Button noButton;
    [SerializeField] private float contentMoveSpeed;
    [SerializeField] private AnimationCurve contentMovementCurve;
    [SerializeField] private BranchContainer branchContainer;
    
    private CharacterProperties characterProperties;

    private int nextDialog = 0;
    private bool canReceiveInput = false;
    /// <summary>
    /// Captured in Start so SetCharacter and SetMessages can offset the panel from its authored
    /// position and return it there.
    /// </summary>
    private Vector3 componentsContainerDefaultLocalPosition;
    private Vector3 componentsContainerTargetPosition;
    private Vector2 defaultContainerSize;
    /// <summary>
    /// Branch options of the current character; SetCharacter replaces them, and they become the
    /// branch buttons when a Branch entry is shown.
    /// </summary>
    private DialogBranch[] curDialogBranches;

    private void Start()
    {
        componentsContainerDefaultLocalPosition = componentsContainer.localPosition;
        componentsContainerTargetPosition = componentsContainerDefaultLocalPosition;
        defaultContainerSize = componentsContainer.sizeDelta;
        textController.ClearInput();
        GameEvents.Cur.onDialogEnd += (q, d, c) => ResetDialogBox();
        // The result arrives after PlayerInput stored isConfirm, index and failIndex, so those
        // fields decide where to continue: index on success, failIndex on failure.
        GameEvents.Cur.onValidateDialogPreprocessingResult += (isValid) =>
        {
            if (isValid)
            {
                TryToNextDialog(isConfirm, index);
                return;
            }
            TryToNextDialog(isConfirm, failIndex);
        };
    }

    private void ResetDialogBox()
    {
        canReceiveInput = false;
        textController.ClearInput();
        nextDialog = 0;
        componentsContainer.gameObject.SetActive(false);
        dialogPortraitController.gameObject.SetActive(false);
    }

    private void Update()
    {
        // This easing depends on frame rate. With a linear curve, speed 5 and a 0.02 s frame, t is
        // 0.1, so each frame closes 10% of the remaining gap.
        componentsContainer.localPosition = Vector3.Lerp(componentsContainer.localPosition, componentsContainerTargetPosition,
            contentMovementCurve.Evaluate(Time.deltaTime * contentMoveSpeed));
    }

    /// <summary>
    /// Requires nextDialog &lt; dialogs.Length, or the array access throws. TryToNextDialog checks
    /// this before calling, and the setup methods reset the counter to 0 first.
    /// </summary>
    public DialogType NextDialog()
    {
        // Shows the next dialog on the dialog array and advances the dialog list position
        var curDialog = dialogs[nextDialog++];
        textController.SetInputString(curDialog.content);
        dialogPortraitController.SetCharacterPortrait(characterProperties, curDialog.reaction);
        componentsContainer.sizeDelta = defaultContainerSize;

        switch (curDialog.dialogType)
        {
            case DialogType.Confirm:
                confirmContainer.SetActive(true);
                yesNoContainer.SetActive(false);
                branchContainer.gameObject.SetActive(false);
                // Select gives the button focus in the EventSystem, so a submit press answers
                // without navigating first.
                confirmButton.Select();
                break;
            case DialogType.YesNo:
                yesNoContainer.SetActive(true);
                confirmContainer.SetActive(false);
                branchContainer.gameObject.SetActive(false);
                yesButton.Select();
                break;
            case DialogType.Informative:
                yesNoContainer.SetActive(false);
                confirmContainer.SetActive(false);
                branchContainer.gameObject.SetActive(false);
                break;
            case DialogType.Branch:
                yesNoContainer.SetActive(false);
                confirmContainer.SetActive(false);
                branchContainer.gameObject.SetActive(true);

                // Without character branches the container is shown, but no options are set up
                // here.
                if (curDialogBranches != null)
                {
                    // Each option reports a dialog stage index, a preprocessing kind and a
                    // fallback index. They enter PlayerInput as index and failIndex, and the
                    // chosen index reaches DialogSystem.EndDialog as the branch choice.
                    branchContainer.SetupOptions(curDialogBranches, (dialogStageIndex, dialogPreProcessingEnum, failIndex) =>
                    {
                        PlayerInput(true, dialogStageIndex, failIndex, dialogPreProcessingEnum);
                    });
                }

                break;
        }

        // Recorded so that DialogEvents.OnDialogConfirm reports the type of the entry on screen
        // when the player answers.
        DialogEvents.GetInstance().DialogType = curDialog.dialogType;
        return curDialog.dialogType;
    }

    /// <summary>
    /// Swaps the array without resetting nextDialog, so callers set the counter to 0 first.
    /// </summary>
    public DialogType NextDialog(DialogItem[] dialogs)
    {
        this.dialogs = dialogs;
        return NextDialog();
    }

    public void NextDialog(params string[] dialogs)
    {
        var dialogItems = new DialogItem[dialogs.Length];
        for (int i = 0; i < dialogs.Length; i++)
        {
            dialogItems[i] = new DialogItem();
            dialogItems[i].content = dialogs[i];
            dialogItems[i].dialogType = DialogType.Confirm;
        }

        NextDialog(dialogItems);
    }

    public void NextDialog(DialogType dialogType, params string[] dialogs)
    {
        var dialogItems = new DialogItem[dialogs.Length];
        for (int i = 0; i < dialogs.Length; i++)
        {
            dialogItems[i] = new DialogItem();
            dialogItems[i].content = dialogs[i];
            dialogItems[i].dialogType = dialogType;
        }

        NextDialog(dialogItems);
    }

    /// <summary>
    /// Clears any message offset, loads the character's branches and returns the type of the first
    /// entry for DialogSystem to announce. Input opens 0.5 s later; until then PlayerInput returns
    /// at once.
    /// </summary>
    public DialogType SetCharacter(CharacterProperties character, DialogItem[] dialogs)
    {
        dialogPortraitController.gameObject.SetActive(true);
        characterProperties = character;
        componentsContainer.gameObject.SetActive(true);
        componentsContainerTargetPosition = componentsContainerDefaultLocalPosition;
        SetCharacterInfo(character);
        curDialogBranches = character.dialogBranches;
        nextDialog = 0;
        // Invoke finds the method by its name string, so CanReceiveInput must keep that exact
        // name.
        Invoke("CanReceiveInput", 0.5f);
        return NextDialog(dialogs);
    }

    private void SetCharacterInfo(CharacterProperties character)
    {
        text.SetText(character.characterName);
        textController.SetWriteDelay(character.writeDelay);
    }

    public void SetMessages(params string[] message)
    {
        componentsContainer.gameObject.SetActive(true);
        nextDialog = 0;
        Invoke("CanReceiveInput", 0.5f);
        NextDialog(message);
    }

    public void SetMessages(DialogType dialogType, Vector3? dialogOffset, params string[] message)
    {
        componentsContainer.gameObject.SetActive(true);
        text.SetText("");
        // Example: an offset of (0, 50, 0) makes Update slide the panel 50 units up from its
        // authored position; a null offset slides it back.
        if (dialogOffset != null)
        {
            componentsContainerTargetPosition = componentsContainerDefaultLocalPosition + dialogOffset.GetValueOrDefault();
        }
        else
        {
            componentsContainerTargetPosition = componentsContainerDefaultLocalPosition;
        }
        nextDialog = 0;
        Invoke("CanReceiveInput", 0.1f);
        NextDialog(dialogType, message);
    }

    private void CanReceiveInput()
    {
        canReceiveInput = true;
    }

    private bool isConfirm;
    private int index;
    private int failIndex;
    /// <summary>
    /// Does nothing until the delayed flag is set and the text writer has finished. The arguments
    /// are stored before branching because the validation path continues later, in the handler
    /// added in Start. A null or NONE preprocessing kind advances at once.
    /// </summary>
    public void PlayerInput(bool isConfirm, int index, int failIndex = 0, DialogPreProcessingEnum? dialogPreProcessingEnum = null)
    {
        if (!canReceiveInput || !textController.HasEnded) return;
        this.isConfirm = isConfirm;
        this.index = index;
        this.failIndex = failIndex;
        if (dialogPreProcessingEnum != null && dialogPreProcessingEnum != DialogPreProcessingEnum.NONE)
        {
            GameEvents.Cur.OnValidateDialogPreProcessing(dialogPreProcessingEnum);
        }
        else
        {
            TryToNextDialog(isConfirm, index);
        }
    }

    private void TryToNextDialog(bool isConfirm, int index)
    {
        // nextDialog was post-incremented by NextDialog, so after showing the last of 3 entries it
        // equals 3 and this branch ends the dialog.
        if (nextDialog >= dialogs.Length)
        {
            // For branch options, index is the chosen stage; for other input it is 0.
            DialogSystem.Cur.EndDialog(isConfirm, index);
            DialogEvents.GetInstance().OnDialogConfirm(isConfirm, true);
            // A dialog started in response to the end gets input back through its own delayed
            // Invoke.
            canReceiveInput = false;
        }
        else
        {
            DialogEvents.GetInstance().OnDialogConfirm(isConfirm, false);
            NextDialog();
        }
    }

    /// <summary>
    /// Advances with index 0 and no validation step.
    /// </summary>
    public void PlayerInput(bool isConfirm)
    {
        PlayerInput(isConfirm, 0, 0, default);      
    }
}
