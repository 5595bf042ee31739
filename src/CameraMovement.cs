/*
 * Turns stick or mouse input into yaw and pitch for a Cinemachine follow transform, and moves the
 * look point and camera position toward the player model. Update reads input, picks the mouse or
 * stick power and smoothing, and scales or limits power from the current pitch. At the extreme
 * upward pitch it arms an offset mode, in which further vertical input builds cameraOffsetBuildUp
 * instead of rotating. FixedUpdate then applies the rotation, clamps the pitch and recalculates
 * positions. While offset mode is active, CalculateCameraCenterPoint raises the look point by up
 * to maxCameraMovement.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraMovement : MonoBehaviour
{
    [SerializeField]
    private float rotationPower = 3f;

    [SerializeField]
    private float rotationLerp = .5f;

    [SerializeField]
    private float rotationPowerMouse = 1f;
    
    [SerializeField]
    private float rotationLerpMouse = .5f;

    // Values to control the max/min y angles
    [SerializeField]
    private float maxRotationY = 340;

    [SerializeField]
    private float minRotationY = 40;
    
    public Vector2 _look;
    public Vector2 _lookMouse;
    private Vector2 curLook;

    [SerializeField]
    private float rotationPowerBlend;
    
    [SerializeField]
    private PlayerController playerController;
    [SerializeField]
    private CinemachineVirtualCamera virtualCamera;

    [SerializeField]
    private CinemachineBrain brainCamera;
    

    [SerializeField]
    [Range(0, 1)]
    private float minPowerScale;

    [SerializeField]
    private Transform cameraLookPoint;

    [SerializeField]
    private Transform cameraPosition;

    [SerializeField]
    private float maxCameraMovement, dialogCameraHeight, cameraTransitionSpeed, cameraFollowSpeed, cameraLookSpeed;

    [SerializeField]
    private Vector3 cameraLookPointDefaultPosition;
    
    private CinemachineComposer composer;
    
    /// <summary>
    /// Set each Update from the active input device, then scaled by pitch before FixedUpdate uses
    /// it.
    /// </summary>
    private Vector2 curRotationPower;

    private float curRotationLerp; 
    public GameObject followTransform;

    private bool isUsingMouse;

    private Vector3 cameraLookPointTargetPosition;

    private Vector3 cameraLookPointCurrentPosition;

    private bool cameraIsOnOffset;

    /// <summary>
    /// Ranges from 0 to 1 and is the lerp factor that lifts the look point in
    /// CalculateCameraCenterPoint.
    /// </summary>
    private float cameraOffsetBuildUp;

    private PlayerInput.CameraActions controls;
    
    public void Start()
    {
        InputHandler inputHandler = GameObject.FindObjectOfType<InputHandler>();
        PlayerInput playerInput = inputHandler.GetPlayerInput();

        cameraLookPointTargetPosition = cameraLookPointDefaultPosition;
        cameraLookPointTargetPosition.y += maxCameraMovement;

        controls = playerInput.Camera;

        composer = virtualCamera
            .GetCinemachineComponent<CinemachineComposer>();
        
        GameEvents.Cur.onMouseControllerUsed += (bool isUsingMouse) =>
        {
            this.isUsingMouse = isUsingMouse;
        };

        GameEvents.Cur.onResetState += () =>
        {
             Vector3 direction = playerController.transform.position - Camera.main.transform.position;
             // Faces the follow transform toward the player with yaw only, and clears any look
             // point offset.
             followTransform.transform.rotation = Quaternion.Euler(0, RotationUtils.GetYRotationToPosition(direction), 0);
             cameraIsOnOffset = false;
             cameraOffsetBuildUp = 0f;
        };
    }

    private void Update()
    {
        _lookMouse.x = controls.MouseX.ReadValue<float>();
        _lookMouse.y = controls.MouseY.ReadValue<float>();

        _look = controls.Move.ReadValue<Vector2>();

        if (isUsingMouse)
        {
            curRotationPower = new Vector2(rotationPowerMouse, rotationPowerMouse);
            curRotationLerp = rotationLerpMouse;
            curLook = _lookMouse;
        }
        else
        {
            curRotationPower =  new Vector2(rotationPower, rotationPower);
            curRotationLerp = rotationLerp;
            curLook = _look;
        }

        // Euler x is in the range 0 to 360, so upward pitches appear as values above 180.
        float curXRotation = followTransform.transform.localEulerAngles.x;
        float proportion = 0f;
        
        if (cameraIsOnOffset)
        {
            // Downward stick input with negative y adds to the build-up. While it is positive,
            // vertical input is used up here and does not rotate the camera. Once it drops below
            // 0, offset mode ends.
            cameraOffsetBuildUp += Time.deltaTime * curLook.y * -1f * curRotationPower.y;

            if (cameraOffsetBuildUp < 0f)
            {
                cameraIsOnOffset = false;
                cameraOffsetBuildUp = 0f;
            }
            else
            {
                curLook.y = 0f;
            }

            cameraOffsetBuildUp = Mathf.Clamp(cameraOffsetBuildUp, -1f, 1f);
        }

        // Stop power influence on y rotation
        if (curXRotation >= 0f && curXRotation < 280f)
        {
            proportion = MathUtils.GetNormalizedProportion(curXRotation, 80, 0);
            // The horizontal power is reduced by the proportion but never below minPowerScale.
            curRotationPower.x *= Mathf.Clamp(proportion, minPowerScale, 1f);
        } else if (curXRotation > 280f)  {
            // Pitch between 280 and 282 arms offset mode. Exactly 280 matches neither branch, so
            // proportion stays 0.
            if (curXRotation < 282f)
            {
                cameraIsOnOffset = true;
            }
            
            proportion = MathUtils.GetNormalizedProportion(curXRotation, 280, 359);
            curRotationPower.x *= Mathf.Clamp(proportion, minPowerScale, 1f);
        }

        // Also true when proportion stays 0, so vertical input is limited to ±50.
        if (proportion <= minPowerScale)
        {
            curLook.y = Mathf.Clamp(curLook.y, -50f, 50f);
        }
    }

    private void FixedUpdate()
    {
        CalculateCameraPositions();

        // The power is copied before the early return, so positions still update while camera
        // control is locked.
        Vector2 power = curRotationPower;

        if(!playerController.CanMoveCamera())
        {
            return;
        }
        
        // Apply a power scale if the brain is blending 
        if (brainCamera.IsBlending)
        {
            power.x *= rotationPowerBlend;
            power.y *= rotationPowerBlend;
        } 

        // Yaw is applied first and pitch second, both in local space because the rotation is
        // multiplied on the right.
        followTransform.transform.rotation *=
            Quaternion.AngleAxis(curLook.x * power.x,
                Vector3.up);
        
        followTransform.transform.rotation *=
            Quaternion.AngleAxis(curLook.y * power.y, 
                Vector3.right);

        Vector3 angles = followTransform.transform.localEulerAngles;
                
        // Roll is zeroed so the combined yaw and pitch do not tilt the horizon.
        angles.z = 0;

        float yAngles = followTransform.transform.localEulerAngles.x;
        
        // Pitch is clamped to the two bounds. With the defaults, x 300 becomes 340 and x 60
        // becomes 40.
        if (yAngles > 180 && yAngles < maxRotationY)
        {
            angles.x = maxRotationY;
        } else if (yAngles < 180 && yAngles > minRotationY)
        {
            angles.x = minRotationY;
        }
        
        followTransform.transform.localEulerAngles = angles;
    }
        
    private void CalculateCameraPositions()
    {
        Vector3 pos = playerController.PlayerModel.position;

        float speed = cameraLookSpeed;
        
        // During dialog the look point is raised and moves at the transition speed instead of the
        // look speed.
        if (playerController.PlayerState == PlayerState.Talking)
        {
            pos.y += dialogCameraHeight;
            speed = cameraTransitionSpeed;
        }


        Vector3 lookPointPosition = CalculateCameraCenterPoint(pos);
        // The follow position tracks the model without the dialog height.
        Vector3 followPosition = CalculateCameraHalt(cameraPosition.position, cameraFollowSpeed, playerController.PlayerModel.position);
        
        lookPointPosition = CalculateCameraHalt(cameraLookPoint.position, speed, lookPointPosition);

        cameraLookPoint.position = lookPointPosition;
        cameraPosition.position = followPosition;
    }

    /// <summary>
    /// Snaps x and z to the target and eases only y. For example, speed 5 at a 0.02 step lerps 10
    /// percent of the remaining height gap per call.
    /// </summary>
    private Vector3 CalculateCameraHalt(Vector3 position, float speedDelta, Vector3 haltTarget)
    {
        Vector3 pos = position;

        pos.x = haltTarget.x;
        pos.z = haltTarget.z;
        pos.y = Mathf.Lerp(pos.y, haltTarget.y, Time.fixedDeltaTime * speedDelta);

        return pos;
    }
    
    private Vector3 CalculateCameraCenterPoint(Vector3 basePos)
    {
        Vector3 pos = basePos;

        if (playerController.PlayerState != PlayerState.Talking)
        {
            // For example, a build-up of 0.5 with maxCameraMovement 2 raises the point by 1.
            pos.y = Mathf.Lerp(pos.y, pos.y + maxCameraMovement, cameraOffsetBuildUp);
        }

        return pos;
    }
}
