/*
 * Lets the mouse steer while a fish is being caught, in the Catching or FinishAnimation fishing
 * states. Holding Fire fixes an anchor, and the offset of the mouse from that anchor becomes a
 * normalized inputDirection. PlayerController reads it through CanUseMouse. Pause, inventory and
 * reset events switch the system cursor between confined and locked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MouseFishingController : MonoBehaviour
{
    [SerializeField]
    private float radius;
    [SerializeField]
    private Texture2D crosshairTexture;
    [SerializeField]
    private Image cursor;
    [SerializeField]
    private Transform offSet;

    private Fishing fishingController;
    public bool CanUseMouse => canUseMouse;
    /// <summary>
    /// Holds the last value of the mouse-controller-used event. Update copies it into canUseMouse
    /// only in the two catching states.
    /// </summary>
    private bool isMouseUsed;

    private Vector2 mousePosition;
    private Vector2 mouseAnchorPosition;
    public Vector2 inputDirection;

    private PlayerInput.CharacterControlsActions controls;

    private bool interactInput;
    private bool canUseMouse;

    public void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        fishingController = FindObjectOfType<Fishing>();

        controls = FindObjectOfType<InputHandler>().GetPlayerInput().CharacterControls;
        
        controls.Fire.performed += context => 
        {
            interactInput = context.ReadValueAsButton();
        };

        controls.Fire.canceled += context =>
        {
            interactInput = false;
        };

        inputDirection = default;

        GameEvents.Cur.onMouseControllerUsed += (bool isMouseUsed) => { this.isMouseUsed = isMouseUsed; };
        GameEvents.Cur.onResetState += () =>
        {
            DisableMouse();
        };

        GameEvents.Cur.onGamePaused += () => { EnableMouse(true); };
        GameEvents.Cur.onPlayerResumed += (bool canSeeMouse) => 
        { 
            if(!canSeeMouse)
            {
                DisableMouse();
            }
        };

        GameEvents.Cur.onInventoryOpened += (Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> q, InventoryTypeEnum c, InventoryStateEnum d, int e) => { EnableMouse(true); };
        GameEvents.Cur.onInventoryClosed += () => { DisableMouse(); };
    }

    public void EnableMouse(bool canSeeCursor)
    {
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = canSeeCursor;
        GameEvents.Cur.OnMouseStateChange(true);
    }

    public void DisableMouse()
    {
        mouseAnchorPosition = mousePosition;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        GameEvents.Cur.OnMouseStateChange(false);
    }

    public void Update()
    {
        // Outside catching, CanUseMouse is false and both UI images are hidden. inputDirection
        // keeps its last value.
        if(fishingController.FishingState != FishingState.Catching && fishingController.FishingState != FishingState.FinishAnimation)
        {
            canUseMouse = false;
            cursor.gameObject.SetActive(false);
            offSet.gameObject.SetActive(false);
            return;
        }
        canUseMouse = isMouseUsed;

        cursor.gameObject.SetActive(interactInput && canUseMouse);
        offSet.gameObject.SetActive(interactInput && canUseMouse);

        mousePosition = controls.Mouse.ReadValue<Vector2>();

        // While Fire is up, the anchor follows the mouse. Example: pressing at (100,100) and
        // moving to (130,140) gives an offset of (30,40) and an inputDirection of (0.6,0.8).
        if(!interactInput)
        {
            mouseAnchorPosition = mousePosition;
            Cursor.lockState = CursorLockMode.Locked;
        }else
        {
            Cursor.lockState = CursorLockMode.Confined;
        }

        if(!canUseMouse)
        {
            return;
        }

        inputDirection = (mousePosition - mouseAnchorPosition).normalized;
        if(cursor.gameObject.activeInHierarchy)
        {
            // The cursor goes radius units from the anchor along the direction. The clamps below
            // keep it no farther out than the mouse itself, so with radius 50 and the mouse 30
            // away, the cursor sits at the mouse.
            Vector2 cursorPosition = radius * inputDirection + mouseAnchorPosition;

            cursorPosition.x = ClampMousePosition(cursorPosition.x, mousePosition.x, mouseAnchorPosition.x, inputDirection.x);

            cursorPosition.y = ClampMousePosition(cursorPosition.y, mousePosition.y, mouseAnchorPosition.y, inputDirection.y);

            // Adds offSet's position minus the anchor, so the cursor is drawn around the offSet
            // object.
            Vector3 finalOffset = mouseAnchorPosition;

            finalOffset = offSet.position - finalOffset;
            cursorPosition.x += finalOffset.x;
            cursorPosition.y += finalOffset.y;

            cursor.transform.position = cursorPosition;
        }
    }

    /// <summary>
    /// Clamps one mouse axis between the anchor and the radius point, ordering the bounds by the
    /// sign of the direction. Example: anchor 100, radius point 150 and mouse 170 give 150.
    /// </summary>
    private float ClampMousePosition(float inputMouseAxis, float mouseAxis, float mouseAnchorAxis, float inputDirectionAxis)
    {
        float result = 0;
        if (inputDirectionAxis < 0)
        {
            result = Mathf.Clamp(mouseAxis, inputMouseAxis, mouseAnchorAxis);
        }
        else
        {
            result = Mathf.Clamp(mouseAxis, mouseAnchorAxis, inputMouseAxis);
        }
        return result;
    }
}
