/*
 * Positions the float-following camera while fishing. It records the player's forward direction
 * and the current fishing state from events. A throw switches the float camera on, and a reset
 * switches it off. On entering Catching, the camera takes the player model's yaw while keeping its
 * own pitch and roll. Each physics step sets the follow offset behind and above the float.
 */
using UnityEngine;

public class FloatCameraController : MonoBehaviour
{
    [SerializeField]
    private Transform fishingFloatCamera;
    [SerializeField]
    private Transform floatPosition;
    [SerializeField]
    private GameObject floatCamera;
    [SerializeField]
    private FollowTarget followTarget;
    [SerializeField]
    private OceanManager oceanManager;
    [SerializeField]
    private Vector2 floatOffset;

    // private

    private Vector3 playerDirectionForward;
    private PlayerController playerController;
    private FishingState curFishingState;

    private void Start()
    {
        // Overwrites any inspector value with the first OceanManager found in the scene.
        oceanManager = FindObjectOfType<OceanManager>();
        playerController = FindObjectOfType<PlayerController>();

        GameEvents.Cur.onUpdatePlayerVectors += (Vector3 newPos, Vector3 direction) => {
            playerDirectionForward = direction;
        };

        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties p) => {
            curFishingState = newState;
            switch (newState)
            {
                case FishingState.Throw:
                    floatCamera.SetActive(true);
                    break;
                case FishingState.Catching:
                    Vector3 camRot = fishingFloatCamera.rotation.eulerAngles;
                    Vector3 playerRot = playerController.PlayerModel.rotation.eulerAngles;
                    // Only the Y angle comes from the player model; X and Z keep the camera's
                    // current values.
                    fishingFloatCamera.rotation = Quaternion.Euler(new Vector3(camRot.x, playerRot.y, camRot.z));
                    break;
            }
        };

        GameEvents.Cur.onResetState += () => {
            floatCamera.SetActive(false);
        };
    }

    private void FixedUpdate()
    {
        if (followTarget == null)
        {
            return;
        }

        switch (curFishingState)
        {
            case FishingState.Throw:
                // The offset is floatOffset.x units against the player's forward direction and
                // floatOffset.y units up.
                followTarget.SetOffset(-playerDirectionForward * floatOffset.x + Vector3.up * floatOffset.y);
                break;
            case FishingState.Catching:
                float value = MathUtils.GetNormalizedProportion(floatPosition.position.y, 1, oceanManager.WaveHeightAtPosition(floatPosition.position));
                // During Catching, the vertical part is scaled by a value from the float's height
                // and the wave height at its position, so the offset follows the water.
                followTarget.SetOffset(-playerDirectionForward * floatOffset.x + Vector3.up * value * floatOffset.y);
                break;
        }
    }
}
