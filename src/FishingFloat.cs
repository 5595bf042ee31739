/*
 * Hides the float model while charging and throwing and shows it again at Idle; other states leave
 * its visibility as it is. Each physics step pins the rigidbody to the rest point and copies that
 * point's yaw, keeping the body's own pitch and roll.
 */
using UnityEngine;

public class FishingFloat : MonoBehaviour
{
    [SerializeField] private Transform restPosition;
    [SerializeField] private Transform modelContainer;
    [SerializeField] private Rigidbody rb;

    void Start()
    {
        GameEvents.Cur.onFishingStateChanged += (newState, prop) => {
            switch (newState) {
                case FishingState.Throw:
                    ChangeModelState(false);
                    break;
                case FishingState.Idle:
                    ChangeModelState(true);
                    break;
                case FishingState.ChargingThrow:
                    ChangeModelState(false);
                    break;
            }
        };
    }

    private void ChangeModelState(bool isActive)
    {
        modelContainer.gameObject.SetActive(isActive);
    }

    private void FixedUpdate()
    {
        rb.position = restPosition.position;
        rb.rotation = Quaternion.Euler(rb.rotation.eulerAngles.x, restPosition.eulerAngles.y, rb.rotation.eulerAngles.z);
    }
}
