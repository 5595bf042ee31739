/*
 * Moves the player's CharacterController every physics step from PlayerController input, using run
 * speed while the running-state event says so. Horizontal movement comes from camera-relative
 * input directions; vertical movement comes from a slope probe and a gravity step. CheckSlope must
 * run before the y choice because both branches read its slopePrepNormalized field. Hits made by
 * the controller are reported through GameEvents with the horizontal movement.
 */
using Cinemachine;
using UnityEngine;

public class Movement3D : MonoBehaviour
{
    [SerializeField] CharacterController characterController;
    [SerializeField] PlayerController playerController;
    [SerializeField] float speed;
    [SerializeField] float runningSpeed;
    [SerializeField] float gravity;
    [SerializeField] private LayerMask groundLayer;

    Vector3 currentMovement = Vector3.zero;

    bool isRunning;

    private void OnDrawGizmos()
    {
        // Editor lines three units long: raw input in white, camera-forward in green, model
        // direction in red.
        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, transform.position + new Vector3(playerController.CurrentInput.x, 0, playerController.CurrentInput.y) * 3f);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.position + playerController.InputDirectionForward * 3f);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + playerController.ModelInputDirection * 3f);
    }

    private void OnDrawGizmosSelected()
    {
        // Runs the slope probe in the editor so its debug rays show while the object is selected.
        CheckSlope();
    }

    void Start()
    {
        if (!characterController) characterController = GetComponent<CharacterController>();
        if (!playerController) playerController = GetComponent<PlayerController>();

        GameEvents.Cur.onRunningStateChanged += (isRunning, curSpeed) =>
        {
            // Only the running flag is kept; the reported speed is ignored in favor of the
            // inspector speeds.
            this.isRunning = isRunning;
        };
    }

    void FixedUpdate()
    {
        CalculateMovement();
    }

    void CalculateMovement()
    {
        // Without input, or when walking is not allowed, horizontal movement is zeroed but the
        // vertical part still runs, so the player keeps falling.
        if (playerController.CurrentInput != Vector2.zero && playerController.CanWalk())
        {
            CalculateMovementInput();
        }
        else
        {
            currentMovement.x = 0;
            currentMovement.z = 0;
        }

        CheckSlope();

        // Grounded with the slope vector dipping below -0.1, y is forced to -10 to keep the
        // controller down on a descending surface.
        if (characterController.isGrounded && slopePrepNormalized.y < -0.1f)
        {
            currentMovement.y = -10f;
        }
        else
        {
            currentMovement.y = CalculateGravity(currentMovement);
        }

        // The speed multiplies the whole vector, y included, so falling and slope snapping also
        // scale with walk or run speed.
        float curSpeed = isRunning ? runningSpeed : speed;
        if (characterController.enabled)
        {
            characterController.Move(currentMovement * curSpeed * Time.fixedDeltaTime);
        }
    }

    void CalculateMovementInput()
    {
        Vector3 _input = playerController.CurrentInput;

        // Only the size of the horizontal input is used, through Mathf.Abs, along the camera right
        // axis.
        Vector3 rightRelativeVerticalMovment = playerController.InputDirectionRight.normalized * Mathf.Abs(_input.x);
        // Adds the right-axis part to forward motion with its x and z swapped.
        Vector3 verticalRelativemovement = playerController.InputDirectionForward.normalized * Mathf.Abs(_input.y) + new Vector3(rightRelativeVerticalMovment.z, 0f, rightRelativeVerticalMovment.x);
        float diference, sum = 0f;
        Vector3 calculatedMovemnent = verticalRelativemovement;
        sum = Mathf.Abs(verticalRelativemovement.x) + Mathf.Abs(verticalRelativemovement.z);
        // Each component is reduced by its share of the excess over 1, which brings the magnitude
        // to 1. For (1,0,1), magnitude 1.414 and excess 0.414 give (0.707,0,0.707).
        if (verticalRelativemovement.magnitude > 1)
        {
            diference = verticalRelativemovement.magnitude - 1;
            calculatedMovemnent.x = verticalRelativemovement.x - verticalRelativemovement.x * diference / verticalRelativemovement.magnitude;
            calculatedMovemnent.z = verticalRelativemovement.z - verticalRelativemovement.z * diference / verticalRelativemovement.magnitude;
        }
        currentMovement.x = calculatedMovemnent.x;
        currentMovement.z = calculatedMovemnent.z;
    }

    /// <summary>
    /// Written by CheckSlope and read by CalculateMovement and CalculateGravity; CheckSlope's
    /// return value plays no part in this.
    /// </summary>
    Vector3 slopePrepNormalized = Vector3.zero;
    public Vector3 CheckSlope()
    {
        // Cast a ray straight down.
        RaycastHit hit;
        // The ray reaches 0.66 of the controller height below the transform, on ground layers
        // only; on a miss, hit keeps a zero normal, so the slope vector becomes zero and neither
        // slope branch applies.
        Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, characterController.height * 0.66f, groundLayer.value);

        Debug.DrawRay(hit.point, hit.normal, Color.green);

        // Turns the ground normal 90 degrees about the model's right axis, giving a direction
        // along the ground whose y is 0 on flat ground.
        Vector3 adjacentVector = Quaternion.AngleAxis(90, playerController.PlayerModel.right) * hit.normal;

        slopePrepNormalized.x = adjacentVector.normalized.x;
        slopePrepNormalized.y = adjacentVector.normalized.y;
        slopePrepNormalized.z = adjacentVector.normalized.z;

        Debug.DrawRay(hit.point, slopePrepNormalized, Color.black);
        return Vector3.zero;
    }

    float CalculateGravity(Vector3 currentMovement)
    {
        // Grounded keeps a small -0.05 push; airborne over a dipping slope vector drops hard at
        // -200; otherwise y advances by gravity and the average of old and new velocity is used.
        float finalGravity = 0f;
        if (characterController.isGrounded == true)
        {
            finalGravity = -0.05f;
        }
        else if (slopePrepNormalized.y < 0f)
        {
            finalGravity = -200f;
        }
        else
        {
            float previousYVelocity = currentMovement.y;
            float newYVelocity = currentMovement.y + gravity * Time.deltaTime;
            // Inside FixedUpdate Time.deltaTime equals the fixed step; with y 0, gravity -9.81 and
            // step 0.02, the new y is -0.1962 and the result -0.0981.
            finalGravity = (previousYVelocity + newYVelocity) * .5f;
        }
        return finalGravity;
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Reports the hit object with the horizontal movement only, y dropped.
        GameEvents.Cur.OnPlayerHitSomething(hit.gameObject, new Vector3(currentMovement.x, 0, currentMovement.z));
    }
}
