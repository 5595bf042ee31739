/*
 * Builds the main menu scene in code. A Managers object carries GameEvents and a SceneLoader that
 * owns a loading canvas parented to Managers, so the canvas goes wherever Managers goes. An
 * EventSystem gets keyboard and gamepad actions for submitting and moving between buttons. The
 * menu's controller is created before its buttons so each button can point at a controller method,
 * and is then handed the buttons and the SceneLoader.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using static Example.SceneTools;

namespace Example
{
    /// <summary>
    /// Builds the MAIN_MENU scene in code: the menu's three buttons, and the object that persists
    /// across loads with GameEvents, SceneLoader and its loading canvas.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            GameObject managers = Obj("Managers");
            managers.AddComponent<DontDestroyOnLoad>();
            managers.AddComponent<GameEvents>();
            GameObject loadingCanvas = UI("LoadingCanvas", managers.transform, null, false);
            Text("LoadingText", loadingCanvas.transform, "Loading...");
            var sceneLoader = managers.AddComponent<SceneLoader>().Set("loadingCanvas", loadingCanvas).Set("timeOut", 0.5f);

            GameObject eventSystem = Obj("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            var module = eventSystem.AddComponent<InputSystemUIInputModule>();
            // Submit fires on Enter or the gamepad's south button; Navigate reads the D-pad or an
            // arrow-key composite.
            var submit = new InputAction("UI/Submit", InputActionType.Button, "<Keyboard>/enter", "<Gamepad>/buttonSouth");
            var navigate = new InputAction("UI/Navigate", InputActionType.Value, "<Gamepad>/dpad")
                .AddComposite("<Keyboard>/upArrow", "<Keyboard>/downArrow", "<Keyboard>/leftArrow", "<Keyboard>/rightArrow");
            // Both actions are enabled before the module uses them, since a disabled action
            // produces no input.
            submit.Enable();
            navigate.Enable();
            module.submit = InputActionReference.Create(submit);
            module.move = InputActionReference.Create(navigate);

            GameObject menu = UI("MainMenu");
            Text("Title", menu.transform, "Fishing Game");
            var controller = menu.AddComponent<MainMenuController>();
            var continueButton = Button("ContinueButton", menu.transform, "Continue", controller.LoadGame);
            var newGameButton = Button("NewGameButton", menu.transform, "New Game", controller.StartNewGame);
            var exitButton = Button("ExitButton", menu.transform, "Exit", controller.ExitGame);
            // The links form one vertical chain with no wrap: Continue at the top, Exit at the
            // bottom.
            continueButton.navigation = new UnityEngine.UI.Navigation { selectOnDown = newGameButton };
            newGameButton.navigation = new UnityEngine.UI.Navigation { selectOnUp = continueButton, selectOnDown = exitButton };
            exitButton.navigation = new UnityEngine.UI.Navigation { selectOnUp = newGameButton };
            controller.Set("continueButton", continueButton).Set("newGameButton", newGameButton).Set("exitButton", exitButton).Set("sceneLoader", sceneLoader);

            GameObject ambience = Obj("Ambience");
            ambience.AddComponent<AudioSource>().clip = new AudioClip { name = "menu theme" };
            ambience.AddComponent<SingleInstance>();
            // The menu theme goes as a game is loaded; the GAME scene's ambience then persists.
            ambience.AddComponent<DestroyOnLoad>();
        }
    }
}
