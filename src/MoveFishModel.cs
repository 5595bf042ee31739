/*
 * Wraps a fish model for scaling, facing and rotation reset, exposes front and back points, and
 * turns its collider on.
 */
using UnityEngine;

public class MoveFishModel : MonoBehaviour
{
    [SerializeField] GameObject fishModel;
    [SerializeField] Transform front;
    [SerializeField] Transform back;
    [SerializeField] Collider _collider;

    public Transform Front { get => front; }
    public Transform Back { get => back; }

    public void SetSizeScale(float sizeScale)
    {
        // Multiplies the current scale, so calls compound: 2 then 1.5 leaves the model at 3 times
        // its starting scale.
        fishModel.transform.localScale = sizeScale * fishModel.transform.localScale;
    }

    public void RotateFish(Vector3 newForward)
    {
        fishModel.transform.forward = newForward;
    }

    public void ResetRotation()
    {
        fishModel.transform.rotation = Quaternion.identity;
    }

    public void EnableCollider()
    {
        _collider.enabled = true;
    }
}
