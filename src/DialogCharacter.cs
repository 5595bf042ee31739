/*
 * Tracks one NPC's conversation progress: an index into its dialog stages, a mission counter, and
 * the stage to return to after a branch. While the player is inside its trigger, a try-to-start
 * event opens the current stage through DialogSystem. The dialog-end event then advances the
 * stage, repeats it, or ties it to the MissionController, and the branch-choice event plays the
 * chosen stage without moving the index. Saved progress is restored by character name.
 */
using UnityEngine;

public class DialogCharacter : MonoBehaviour
{
    public CharacterProperties CharacterProperties => characterProperties;
    public int CurDialogStage => curDialogStage;
    public int CurMission => curMission;

    [SerializeField] private CharacterProperties characterProperties;
    [SerializeField] private MissionController missionController;
    [SerializeField] private NpcAnimationController npcAnimationController;

    private int curDialogStage;
    private int curMission;
    private int curBranchBase;
    private bool canStartDialog;

    private void Awake()
    {
    }

    private void Start()
    {
        GameEvents.Cur.onTryToStartDialog += () => StartDialog();
        // Runs for every character on every dialog end, so each NPC's end animation fires.
        // Progress changes only for the speaker, and only when nextDialogStage is true.
        GameEvents.Cur.onDialogEnd += (character, nextDialogStage, missionCompleted) =>
        {
            npcAnimationController.DialogEnd();

            // Message dialogs end with a null character, so Equals fails here and no NPC moves on.
            if (!nextDialogStage || !characterProperties.Equals(character))
                return;

            Mission mission = null;

            switch (characterProperties.dialogStages[curDialogStage].dialogStageType)
            {
                case DialogStageType.Normal:
                    curDialogStage++;
                    return;
                case DialogStageType.Repeat:
                    return;
                case DialogStageType.MissionStart:
                    // Only MissionStart sets a mission; every other case returns at the null check
                    // below.
                    mission = missionController.GetMission(characterProperties, curMission);
                    break;
                case DialogStageType.BranchItem:
                    curDialogStage = curBranchBase;
                    break;
            }

            if (mission is null)
            {
                return;
            }

            switch (mission.MissionState)
            {
                // Accepting a new mission activates it but keeps the stage, so the next talk shows
                // the mission dialog again.
                case MissionState.Inactive:
                    missionController.ActivateMission(characterProperties, curMission);
                    return;
                // Example: with curMission 0 and the mission completable, a confirmed end
                // completes mission 0 and moves to mission 1 and the next stage.
                case MissionState.CanBeCompleted:
                {
                    if (!missionCompleted)
                        return;

                    missionController.CompleteMissionForCharacter(characterProperties, curMission);
                    curMission++;
                    curDialogStage++;
                    break;
                }
            }
        };
        GameEvents.Cur.onChooseBranchDialog += (character, index) =>
        {
            if (!characterProperties.Equals(character))
                return;
            NextDialogStage(index);
        };
        // Characters missing from the save keep their current counters; curBranchBase is not
        // restored.
        GameEvents.Cur.onPlayerDataLoaded += (data) =>
        {
            if (data.characterDialogState is null || !data.characterDialogState.ContainsKey(characterProperties.characterName))
                return;
            
            curDialogStage = data.characterDialogState[characterProperties.characterName].curDialogStage;
            curMission = data.characterDialogState[characterProperties.characterName].curMission;
        };
    }

    private void StartDialog()
    {
        // When several NPCs are in range, the first one to start a dialog sets PlayerIsOnDialog,
        // so the rest return here.
        if (!canStartDialog || DialogSystem.Cur.PlayerIsOnDialog) return;
        npcAnimationController.DialogStarted();
        switch (characterProperties.dialogStages[curDialogStage].dialogStageType)
        {
            case DialogStageType.MissionEnd:
                break;
            case DialogStageType.Normal:
                DialogSystem.Cur.StartDialog(characterProperties, characterProperties.dialogStages[curDialogStage]);
                break;
            case DialogStageType.Repeat:
                DialogSystem.Cur.StartDialog(characterProperties, characterProperties.dialogStages[curDialogStage]);
                break;
            case DialogStageType.MissionStart:
                var mission = missionController.GetMission(characterProperties, curMission);
                // Mission stages show the mission's own dialogs instead of the stage's.
                DialogSystem.Cur.StartMissionDialog(characterProperties, characterProperties.dialogStages[curDialogStage], mission.MissionP.dialogs);
                break;
            case DialogStageType.Branch:
                // Remembers which stage the branch options came from, for the BranchItem return
                // above.
                curBranchBase = curDialogStage;
                DialogSystem.Cur.StartDialog(characterProperties, characterProperties.dialogStages[curDialogStage]);
                break;
            case DialogStageType.BranchItem:
                break;
        }
    }

    /// <summary>
    /// dialogStage is the player's chosen index into dialogStages; curDialogStage is left
    /// unchanged.
    /// </summary>
    private void NextDialogStage(int dialogStage)
    {
        DialogSystem.Cur.StartDialog(characterProperties, characterProperties.dialogStages[dialogStage]);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canStartDialog = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canStartDialog = false;
        }
    }
}
