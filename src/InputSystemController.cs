/*
 * Swaps the UI input module's submit action between two action references whenever GameEvents
 * reports a change in whether the mouse can be used.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class InputSystemController : MonoBehaviour
{
    [SerializeField]
    private InputActionAsset inputActions;
    [SerializeField]
    private InputActionReference inputReferenceWithMouseEnabled;
    [SerializeField]
    private InputActionReference inputReferenceWithMouseDisabled;
    [SerializeField]
    private InputSystemUIInputModule inputUIModule;

    private void Start()
    {
        // With no GameEvents instance at Start, no handler is attached and the submit action stays
        // as configured.
        if(GameEvents.Cur == null)
        {
            return;
        }

        GameEvents.Cur.onMouseStateChange += (bool canUseMouse) => {
            // Each mouse state uses the reference named for it.
            if (!canUseMouse)
            {
                inputUIModule.submit = inputReferenceWithMouseDisabled;
            }
            else
            {
                inputUIModule.submit = inputReferenceWithMouseEnabled;
            }
        };
    }
}
