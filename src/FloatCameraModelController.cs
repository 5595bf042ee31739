/*
 * Swaps what the float model follows as fishing moves between idle and throwing. On Idle it
 * follows the player model 5 units up and is hidden after 0.2 seconds. On Throw it is shown and
 * follows the float camera with no offset. Other states leave it as it is.
 */
using UnityEngine;

public class FloatCameraModelController : MonoBehaviour
{
    [SerializeField]
    private GameObject floatCamModel;

    [SerializeField]
    private FollowTarget fishingFloatModelFollowTarget;

    [SerializeField]
    private Transform floatCamera;

    private PlayerController playerController;
    
    private void Start()
    {
        // The first PlayerController found in the scene is cached for use in the Idle case.
        playerController = GameObject.FindObjectOfType<PlayerController>();
        
         GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties p) =>
         {
             switch (newState)
             {
                 case FishingState.Idle:
                     fishingFloatModelFollowTarget.SetTarget(playerController.PlayerModel.transform);
                     fishingFloatModelFollowTarget.SetOffset(Vector3.up * 5f);
                     // A Throw within 0.2 s cancels this Invoke, so the hide does not follow it.
                     Invoke(nameof(DisableObject), .2f);
                     break;
                 case FishingState.Throw:
                     CancelInvoke(nameof(DisableObject));
                     floatCamModel.SetActive(true);
                     fishingFloatModelFollowTarget.SetOffset(Vector3.zero);
                     fishingFloatModelFollowTarget.SetTarget(floatCamera.transform);
                     break;
             }
         };
    }

    private void DisableObject()
    {
        floatCamModel.SetActive(false);
    }
}
