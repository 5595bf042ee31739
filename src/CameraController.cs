/*
 * Toggles virtual camera objects to match fishing states and events. Throw, Catching and Idle
 * switch the throw, second-view and float-display cameras. The start, hook, catch-animation and
 * bucket-end events hand off between the walking, baiting, side, catch, bucket and reaction
 * cameras. Reset turns the fishing set off and the walking camera back on.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private GameObject walkingCamera;
    [SerializeField]
    private GameObject baitingCamera;
    [SerializeField]
    private GameObject fishingCameraLeft;
    [SerializeField]
    private GameObject fishingCameraRight;
    [SerializeField]
    private GameObject secondCameraView;
    [SerializeField]
    private GameObject fishingFloatCameraDisplay;
    [SerializeField]
    private GameObject fishBeingCaughtCamera;
    [SerializeField]
    private GameObject throwCamera;
    [SerializeField]
    private GameObject reactionCamera;
    [SerializeField]
    private GameObject bucketCatchCamera;

    private void Start()
    {
        GameEvents.Cur.onFishingStateChanged += 
            (FishingState newState, FishProperties p) =>
        {
            switch (newState)
            {
                case FishingState.Throw:
                    secondCameraView.SetActive(false);
                    throwCamera.SetActive(true);
                    fishingFloatCameraDisplay.SetActive(true);

                    break;

                case FishingState.Catching:
                    throwCamera.SetActive(false);
                    secondCameraView.SetActive(true);
                    fishingFloatCameraDisplay.SetActive(true);

                    break;

                case FishingState.Idle:
                    throwCamera.SetActive(false);
                    secondCameraView.SetActive(false);
                    fishingFloatCameraDisplay.SetActive(false);
                    break;
            }
        };

        GameEvents.Cur.onFishingStarted += () =>
        {
            walkingCamera.SetActive(false);
            baitingCamera.SetActive(true);
        };

        GameEvents.Cur.onFishHooked += () =>
        {
            fishingCameraRight.SetActive(true);
            fishingCameraLeft.SetActive(false);
        };

        GameEvents.Cur.onCaughtAnimationStart += () => {
            fishBeingCaughtCamera.SetActive(true);
            fishingCameraRight.SetActive(false);
            fishingCameraLeft.SetActive(false);
            fishingFloatCameraDisplay.SetActive(true);
            bucketCatchCamera.SetActive(true);
        };

        GameEvents.Cur.onBucketCatchEnd += (q) =>
        {
            bucketCatchCamera.SetActive(false);
            fishingCameraRight.SetActive(false);
            fishingCameraLeft.SetActive(false);
            baitingCamera.SetActive(false);
            fishBeingCaughtCamera.SetActive(false);
            fishingFloatCameraDisplay.SetActive(false);
            reactionCamera.SetActive(true);
        };

        GameEvents.Cur.onResetState += () => {
            // The throw, caught-fish and bucket cameras are left out; the Catching/Idle states and
            // onBucketCatchEnd switch those off.
            SetCamerasActive(false, fishingCameraLeft, fishingCameraRight, baitingCamera, secondCameraView, 
                fishingFloatCameraDisplay, reactionCamera);
            walkingCamera.SetActive(true);
        };
    }

    /// <summary>
    /// params allows any number of camera objects to be switched to the same active state in one
    /// call.
    /// </summary>
    private void SetCamerasActive(bool isActive, params GameObject[] cameras)
    {
        foreach (var item in cameras)
        {
            item.SetActive(isActive);
        }
    }

    public void FishingCameraDirectionChange(bool isFacingRight)
    {
        // The left camera is enabled when isFacingRight is true, and the right one otherwise.
        fishingCameraRight.SetActive(!isFacingRight);
        fishingCameraLeft.SetActive(isFacingRight);
    }
}
