using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the input package generates them from the actions asset: three
/// maps, each action bound to its keyboard or mouse control and to its gamepad control.
/// </summary>
public class PlayerInput
{
    private readonly InputAction[] actions;

    public CharacterControlsActions CharacterControls { get; }
    public CameraActions Camera { get; }
    public InterfaceActions Interface { get; }

    public PlayerInput()
    {
        CharacterControls = new CharacterControlsActions(
            new InputAction("Move", InputActionType.Value, "<Gamepad>/leftStick").AddComposite("<Keyboard>/w", "<Keyboard>/s", "<Keyboard>/a", "<Keyboard>/d"),
            new InputAction("Fire", InputActionType.Button, "<Mouse>/leftButton", "<Gamepad>/rightTrigger"),
            new InputAction("Interact", InputActionType.Button, "<Keyboard>/e", "<Gamepad>/buttonSouth"),
            new InputAction("Pause", InputActionType.Button, "<Keyboard>/escape", "<Gamepad>/start"),
            new InputAction("OpenInventory", InputActionType.Button, "<Keyboard>/i", "<Gamepad>/buttonNorth"),
            new InputAction("OnTabChange", InputActionType.Value).AddComposite(null, null, "<Keyboard>/q", "<Keyboard>/r").AddComposite(null, null, "<Gamepad>/leftShoulder", "<Gamepad>/rightShoulder"),
            new InputAction("Run", InputActionType.Button, "<Keyboard>/leftShift", "<Gamepad>/buttonEast"),
            new InputAction("Mouse", InputActionType.PassThrough, "<Mouse>/position"));
        Camera = new CameraActions(
            new InputAction("Move", InputActionType.Value, "<Gamepad>/rightStick"),
            new InputAction("MouseX", InputActionType.Value, "<Mouse>/delta/x"),
            new InputAction("MouseY", InputActionType.Value, "<Mouse>/delta/y"));
        Interface = new InterfaceActions(
            new InputAction("ShowHUD", InputActionType.Button, "<Keyboard>/h", "<Gamepad>/select"),
            new InputAction("ConfirmSelection", InputActionType.Button, "<Keyboard>/f", "<Gamepad>/buttonWest"),
            new InputAction("CancelSelection", InputActionType.Button, "<Keyboard>/x", "<Gamepad>/buttonEast"));

        actions = new[]
        {
            CharacterControls.Move, CharacterControls.Fire, CharacterControls.Interact, CharacterControls.Pause,
            CharacterControls.OpenInventory, CharacterControls.OnTabChange, CharacterControls.Run, CharacterControls.Mouse,
            Camera.Move, Camera.MouseX, Camera.MouseY,
            Interface.ShowHUD, Interface.ConfirmSelection, Interface.CancelSelection
        };
    }

    public void Enable()
    {
        foreach (var action in actions)
        {
            action.Enable();
        }
    }

    public void Disable()
    {
        foreach (var action in actions)
        {
            action.Disable();
        }
    }

    public struct CharacterControlsActions
    {
        public InputAction Move { get; }
        public InputAction Fire { get; }
        public InputAction Interact { get; }
        public InputAction Pause { get; }
        public InputAction OpenInventory { get; }
        public InputAction OnTabChange { get; }
        public InputAction Run { get; }
        public InputAction Mouse { get; }

        public CharacterControlsActions(InputAction move, InputAction fire, InputAction interact, InputAction pause, InputAction openInventory, InputAction onTabChange, InputAction run, InputAction mouse)
        {
            Move = move;
            Fire = fire;
            Interact = interact;
            Pause = pause;
            OpenInventory = openInventory;
            OnTabChange = onTabChange;
            Run = run;
            Mouse = mouse;
        }
    }

    public struct CameraActions
    {
        public InputAction Move { get; }
        public InputAction MouseX { get; }
        public InputAction MouseY { get; }

        public CameraActions(InputAction move, InputAction mouseX, InputAction mouseY)
        {
            Move = move;
            MouseX = mouseX;
            MouseY = mouseY;
        }
    }

    public struct InterfaceActions
    {
        public InputAction ShowHUD { get; }
        public InputAction ConfirmSelection { get; }
        public InputAction CancelSelection { get; }

        public InterfaceActions(InputAction showHud, InputAction confirmSelection, InputAction cancelSelection)
        {
            ShowHUD = showHud;
            ConfirmSelection = confirmSelection;
            CancelSelection = cancelSelection;
        }
    }
}
