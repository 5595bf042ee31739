/*
 * Handles the main-menu buttons. Continue is enabled and focused only when SaveUtils reports a
 * loadable player. The game buttons raise a load request for the game scene, with true to load the
 * save and false to start fresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private Button continueButton;
    [SerializeField]
    private Button newGameButton;
    [SerializeField]
    private Button exitButton;
    [SerializeField]
    private SceneLoader sceneLoader;

    private void Start()
    {
        continueButton.interactable = SaveUtils.CanLoadPlayer();
        continueButton.Select();
    }

    public void LoadGame()
    {
        GameEvents.Cur.OnTryToLoadScene(true, SceneEnum.GAME);
    }

    public void StartNewGame()
    {
        GameEvents.Cur.OnTryToLoadScene(false, SceneEnum.GAME);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
