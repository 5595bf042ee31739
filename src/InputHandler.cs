/*
 * Drives gamepad rumble and reports which kind of device is in use. Rumble requests arrive through
 * the hub's onAddRumble event; the strongest active request sets the motors, and Update stops them
 * once its duration has passed. Every raw input event is reported to the hub.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;


public class InputHandler : MonoBehaviour
{

    PlayerInput curInput;
    void Start()
    {
        currentForce = 0;
        rumbleIsActive = false;
        // Subscribes through Cur, so GameEvents must have woken first; the hub drops it once this
        // handler is destroyed.
        GameEvents.Cur.onAddRumble += AddRumble;
        // Runs for every input event from any device; mouse or keyboard devices report true, all
        // others (gamepads) report false. OnDestroy removes it.
        onInputEvent =
        (eventPtr, device) =>

        GameEvents.Cur.OnMouseControllerUsed(string.Compare(device.description.deviceClass, "Mouse") == 0 || string.Compare(device.description.deviceClass, "Keyboard") == 0);
        InputSystem.onEvent += onInputEvent;

    }
    System.Action<InputEventPtr, InputDevice> onInputEvent;

    private void OnDestroy()
    {
        InputSystem.onEvent -= onInputEvent;
    }
    float currentForce;
    float stopRumbleBuildUp;
    float currentRumbleDuration;
    bool rumbleIsActive = false;
    private void Update()
    {
        if (rumbleIsActive)
        {
            // Counts scaled frame time since the last accepted request.
            stopRumbleBuildUp += Time.deltaTime;
            if (stopRumbleBuildUp >= currentRumbleDuration)
            {
                stopRumbleBuildUp = 0;
                StopRumble();
            }
        }
    }

    public void AddRumble(float duration, float force)
    {

        if (Gamepad.current == null)
            return;

        // A weaker request than the one playing is dropped; an equal or stronger one restarts the
        // timer with its own duration.
        if (currentForce > force)
            return;

        stopRumbleBuildUp = 0;
        currentRumbleDuration = duration;
        // The low-frequency motor gets a third of the force: force 0.9 gives 0.3 and 0.9.
        Gamepad.current.SetMotorSpeeds(force / 3, force);
        currentForce = force;
        rumbleIsActive = true;
    }

    private void StopRumble()
    {
        if (Gamepad.current == null)
            return;

        currentForce = 0;
        Gamepad.current.SetMotorSpeeds(0, 0);
        rumbleIsActive = false;
    }

    public PlayerInput GetPlayerInput()
    {
        if (curInput == null)
        {
            // Created lazily, so OnEnable, which may run before Start, and later callers share one
            // instance.
            curInput = new PlayerInput();
        }

        return curInput;
    }

    public static E GetInput<E>(InputAction.CallbackContext ctx) where E : struct
    {
        return ctx.ReadValue<E>();
    }

    void OnEnable()
    {
        GetPlayerInput().Enable();
    }

    void OnDisable()
    {
        curInput?.Disable();
    }
}
