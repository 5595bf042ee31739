/*
 * Walks the player through tutorial stages in order: CAN_START, START, HOOK, PULL, PULL_PRESS,
 * BUCKET_CATCH and COMPLETED. Each stage advances only when the matching game event arrives during
 * the expected stage, and shows that stage's text if one is configured. Starting the tutorial
 * saves the player and NPC poses and places them. A fishing end without a fish restarts at START
 * at normal speed, while a fish landed during BUCKET_CATCH completes the tutorial and restores
 * those poses. Time slows while the bite can be hooked and returns to normal once the fish is
 * hooked.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishingTutorial : MonoBehaviour
{
    [SerializeField] private Transform player;
    [SerializeField] private Transform playerOrientation, playerCameraOrientation;
    [SerializeField] private Vector3 playerPosition;
    [SerializeField] private Vector3 playerRotation, playerCameraRotation;
    [SerializeField] private Transform npcTransform;
    [SerializeField] private Vector3 npcPosition, npcRotation;
    [SerializeField] private float timeTransitionSpeed;
    [SerializeField] private float slowMotionTimeScale;
    [SerializeField] private DictionaryEditorInput<TutorialStage, string>[] tutorialTexts;

    private Dictionary<TutorialStage, string> tutorialTextsDictionary;
    private TutorialStage curTutorialStage;
    private Vector3 playerOriginPosition, playerOriginRotation, npcOriginPosition, npcOriginRotation;
    private Vector3 bucketCatchDialogOffset;

    void Start()
    {
        bucketCatchDialogOffset = new Vector3(0, 500, 0);
        tutorialTextsDictionary = new Dictionary<TutorialStage, string>();
        // The dictionary is still empty here, so CAN_START shows no message.
        SetNewStage(TutorialStage.CAN_START);

        foreach (DictionaryEditorInput<TutorialStage, string> input in tutorialTexts) {
            // Dictionary.Add throws if two entries share a stage.
            tutorialTextsDictionary.Add(input.key, input.value);
        }

        GameEvents.onFishingTutorialStart += () => StartTutorialSequence();
        GameEvents.Cur.onFishingEnd += (FishProperties fishCaught) => {
            // Fishing ends outside an active tutorial are ignored.
            if (curTutorialStage == TutorialStage.CAN_START || curTutorialStage == TutorialStage.COMPLETED)
                return;

            if(fishCaught == null) {
                RestartTutorialSequence();
                GameEvents.Cur.OnTryToChangeTimeScale(1, timeTransitionSpeed);
            } else {
                if(curTutorialStage == TutorialStage.BUCKET_CATCH) {
                    SetNewStage(TutorialStage.COMPLETED);
                    EndTutorialSequence();
                    GameEvents.Cur.OnFishingTutorialEnd();
                }
            }
        };

        GameEvents.Cur.onFloatHitWater += () => {
            if(curTutorialStage == TutorialStage.START)
                SetNewStage(TutorialStage.HOOK);
        };

        GameEvents.Cur.onFishingStateChanged += (FishingState state, FishProperties fishProperties) => {
            // Slows time when the bite window opens during the HOOK stage; the hook handler below
            // restores normal speed.
            if(curTutorialStage == TutorialStage.HOOK && state == FishingState.Catchable) {
                GameEvents.Cur.OnTryToChangeTimeScale(slowMotionTimeScale, timeTransitionSpeed);
            }
        };

        GameEvents.Cur.onFishHooked += () => {
            if (curTutorialStage == TutorialStage.HOOK) {
                SetNewStage(TutorialStage.PULL);
                GameEvents.Cur.OnTryToChangeTimeScale(1, timeTransitionSpeed);
            }
        };

        GameEvents.Cur.onCatchBuildUpFull += () => {
            if (curTutorialStage == TutorialStage.PULL)
                SetNewStage(TutorialStage.PULL_PRESS);
        };

        GameEvents.Cur.onFishControlled += (bool isLastStage, int q) => {
            if (curTutorialStage == TutorialStage.PULL_PRESS & isLastStage ) {
                // The bucket stage's message is drawn with an offset of 500 on Y.
                SetNewStage(TutorialStage.BUCKET_CATCH, bucketCatchDialogOffset);
            }
        };
    }

    private void SetCurrentMessage(TutorialStage curTutorialStage, Vector3? dialogOffset = null)
    {
        // Stages without a configured text show no message.
        if (tutorialTextsDictionary.ContainsKey(curTutorialStage)) {
            GameEvents.Cur.OnShowMessage(tutorialTextsDictionary[curTutorialStage], dialogOffset, DialogType.Informative);
        }
    }

    private void StartTutorialSequence()
    {
        playerOriginPosition = player.position;
        playerOriginRotation = playerOrientation.rotation.eulerAngles;
        npcOriginPosition = npcTransform.position;
        npcOriginRotation = npcTransform.rotation.eulerAngles;

        playerOrientation.rotation = Quaternion.Euler(playerRotation);
        playerCameraOrientation.rotation = Quaternion.Euler(playerCameraRotation);
        npcTransform.position = npcPosition;
        npcTransform.rotation = Quaternion.Euler(npcRotation);

        SetNewStage(TutorialStage.START);
        // The player's position is applied through an event, while the rotations and the NPC pose
        // are set directly.
        GameEvents.Cur.OnFishingTutorialPlayerPosition(playerPosition);
    }

    private void EndTutorialSequence()
    {
        npcTransform.position = npcOriginPosition;
        npcTransform.rotation = Quaternion.Euler(npcOriginRotation);
        playerOrientation.rotation = Quaternion.Euler(playerOriginRotation);
        // The NPC pose, the player orientation and the player position are restored; the camera
        // orientation is not.
        GameEvents.Cur.OnFishingTutorialPlayerPosition(playerOriginPosition);
    }

    private void RestartTutorialSequence()
    {
        // Only the stage and the camera orientation reset; the player and the NPC stay where they
        // are.
        SetNewStage(TutorialStage.START);
        playerCameraOrientation.rotation = Quaternion.Euler(playerCameraRotation);
    }

    private void SetNewStage(TutorialStage newStage, Vector3? dialogOffset = null)
    {
        curTutorialStage = newStage;
        SetCurrentMessage(curTutorialStage, dialogOffset);
    }
}
