/*
 * Simulates a fishing float on waves and reacts to fishing events. Once the float has entered a
 * Water trigger, each physics step lifts it at every float point in proportion to its depth under
 * the local wave height. The first submersion after a throw raises FloatHitWater, whose handler
 * plays the audio source. Changes in submersion swap drag and the ripple effect. Fishing-state and
 * throw events set the spring joint, visibility and kinematic flag.
 */
using UnityEngine;

public class WaterFloat : MonoBehaviour
{
    [SerializeField] private Rigidbody rb;
    [SerializeField] private SpringJoint springJoint;

    [SerializeField] private GameObject floatContainer;

    [SerializeField] private FloatPoint[] floatPoints;

    [SerializeField] private float force;
    [SerializeField] private float underWaterDrag;
    [SerializeField] private float underWaterAngularDrag;
    [SerializeField] private float airDrag;
    [SerializeField] private float airAngularDrag;
    [SerializeField] private float waterHeight;
    [SerializeField] private ForceMode forceMode;

    [SerializeField] private Transform pullForcePosition;
    [SerializeField] private RippleEffectController rippleEffectController;
    [SerializeField] private LayerMask waterLayer;
    [SerializeField] private AudioSource audioSource;

    private OceanManager oceanManager;
    private bool underWater;
    private Transform water;

    public Transform PullForcePosition { get => pullForcePosition; }
    
    /// <summary>
    /// Armed at start and on the Throw state, and cleared on the first step with any point under
    /// water, so FloatHitWater fires once per throw.
    /// </summary>
    private bool canStart = true;

    public Rigidbody Rb
    {
        get => rb;
    }

    private void Start()
    {
        oceanManager = FindObjectOfType<OceanManager>();

        GameEvents.Cur.onFishingStateChanged += (newState, prop) =>
        {
            switch (newState)
            {
                case FishingState.Idle:
                    ResetFloat();
                    break;
                case FishingState.ChargingThrow:
                    ChargingThrowFloat();
                    break;
                case FishingState.Throw:
                    canStart = true;
                    break;
                case FishingState.Catching:
                    SpringJointSetup();
                    break;
            }
        };

        GameEvents.Cur.onFloatHitWater += () =>
        {
            audioSource.Play();
        };

        GameEvents.Cur.onWaterFloatThrow += (direction, force, angle, position) =>
        {
            // The spring is loosened before the impulse, so the charging setup, which caps
            // distance at 2, does not hold the float back.
            SpringJointSetup();
            ThrowFloat(direction, force, angle, position);
        };

        GameEvents.Cur.onResetState += () =>
        {
            ResetFloat();
        };

        if (oceanManager == null)
        {
            oceanManager = FindObjectOfType<OceanManager>();
        }

        underWater = false;
    }
    
    private void FixedUpdate()
    {
        Physics.Raycast(new Ray(transform.position, Vector3.down), out var hit, 20, waterLayer);

        if (hit.transform != null && hit.transform.gameObject.CompareTag("Water"))
        {
            oceanManager.Ocean = hit.transform;
        }

        // water is only set by OnTriggerEnter, so no buoyancy runs until the float has touched a
        // Water trigger.
        if (water == null)
            return;

        var actuallyUnderWater = ApplyForceAtPoints();

        if (canStart & actuallyUnderWater)
        {
            canStart = false;
            GameEvents.Cur.FloatHitWater();
        }

        if (underWater != actuallyUnderWater)
        {
            underWater = actuallyUnderWater;
            SwitchState(underWater);
        }
    }

    /// <summary>
    /// Returns true when at least one point is submerged; an empty point list returns false.
    /// </summary>
    private bool ApplyForceAtPoints()
    {
        var allPointsAboveWater = true;

        foreach (var point in floatPoints)
        {
            // A negative value means below the wave surface: a point at 0.2 with offset 0 and wave
            // height 0.5 gives -0.3.
            var floatPosition = point.transform.position.y + point.floatOffset - oceanManager.WaveHeightAtPosition(point.transform.position);
            var isUnderWater = floatPosition < 0;

            if (isUnderWater)
            {
                // Lift grows with depth, and applying it at the point lets uneven submersion tilt
                // the float.
                rb.AddForceAtPosition(Vector3.up * force * Mathf.Abs(floatPosition) * Time.fixedDeltaTime, point.transform.position,
                    forceMode);

                allPointsAboveWater = !isUnderWater && allPointsAboveWater;
            }
        }

        return !allPointsAboveWater;
    }

    private void SwitchState(bool isUnderWater)
    {
        if (isUnderWater)
        {
            rb.angularDrag = underWaterAngularDrag;
            rb.drag = underWaterDrag;
            rippleEffectController.Play();
        }
        else
        {
            rb.angularDrag = airAngularDrag;
            rb.drag = airDrag;
            rippleEffectController.Stop();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Water"))
        {
            water = other.gameObject.transform;
        }
    }

    public float SetFloatPosition(float floatPosition)
    {
        return (0);
    }

    /// <summary>
    /// Resets motion, moves the float to the start and zeroes drag, then applies an impulse at the
    /// pull point: direction (0,0,1), force 10 and throwAngle 0.5 give (0,5,10).
    /// </summary>
    private void ThrowFloat(Vector3 direction, float force, float throwAngle, Vector3 startPosition)
    {
        rb.isKinematic = false;
        rb.velocity = Vector3.zero;

        rb.transform.position = startPosition;
        rb.drag = 0;

        floatContainer.SetActive(true);

        rb.AddForceAtPosition(new Vector3(0, throwAngle, 0) * force + direction * (force), pullForcePosition.position,
            ForceMode.Impulse);
    }

    /// <summary>
    /// Snaps the float to the joint's connected body and holds it there with a stiff spring capped
    /// at distance 2 while the throw charges.
    /// </summary>
    private void ChargingThrowFloat()
    {
        rb.isKinematic = false;
        rb.velocity = Vector3.zero;

        rb.transform.position = springJoint.connectedBody.transform.position;
        rb.drag = 1;

        floatContainer.SetActive(true);

        springJoint.spring = 200;
        springJoint.damper = 1;
        springJoint.minDistance = 0;
        springJoint.maxDistance = 2;
    }

    /// <summary>
    /// A weak spring with a distance cap of 10 lets the float travel away during flight and
    /// catching.
    /// </summary>
    private void SpringJointSetup()
    {
        springJoint.spring = 1;
        springJoint.damper = 1;
        springJoint.minDistance = 0;
        springJoint.maxDistance = 10;
    }

    /// <summary>
    /// Hides the float, makes it kinematic and zeroes every spring setting so the joint exerts no
    /// pull.
    /// </summary>
    private void ResetFloat()
    {
        floatContainer.SetActive(false);
        rb.velocity = Vector3.zero;
        rb.isKinematic = true;

        springJoint.spring = 0;
        springJoint.damper = 0;
        springJoint.minDistance = 0;
        springJoint.maxDistance = 0;
    }
}

/// <summary>
/// A buoyancy sample point; floatOffset raises or lowers where that point counts as meeting the
/// surface.
/// </summary>
[System.Serializable]
public class FloatPoint
{
    [SerializeField] public Transform transform;
    [SerializeField] public float floatOffset;
}
