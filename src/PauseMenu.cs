/*
 * Toggles the pause menu from the Pause input action while pausing is allowed. Pausing is blocked
 * when a dialog starts or a store opens, and allowed again when a dialog ends or a sell is
 * canceled. The last reported player state decides what Pause does: while checking the inventory
 * it closes the inventory instead of opening the menu. Pausing and resuming raise GameEvents calls
 * and show or hide the menu canvases.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] GameObject pauseMenuCanvas;
    [SerializeField] GameObject settingsCanvas;
    [SerializeField] Button ResumeButton;

    bool isPaused;
    bool canBePaused;
    PlayerState curPlayerState;

    void Start()
    {
        canBePaused = true;

        PlayerInput playerInput = FindObjectOfType<InputHandler>().GetPlayerInput();

        playerInput.CharacterControls.Pause.performed += (_) =>
        {
            if (!canBePaused) return;
            if (isPaused) { ResumeGame(); }
            else { PauseGame(); }
        };
        GameEvents.Cur.onDialogStarted += (q) => { canBePaused = false; };
        // These two store events are static on GameEvents, unlike the others, which are reached
        // through GameEvents.Cur.
        GameEvents.onTryToOpenStoreSell += () => { canBePaused = false; };
        GameEvents.onTryToOpenStoreBuy += () => { canBePaused = false; };
        GameEvents.Cur.onDialogEnd += (q, p, t) => { canBePaused = true; };
        GameEvents.Cur.onSellCanceled += () => { canBePaused = true; };
        GameEvents.Cur.onPlayerStateChanged += (playerState, playerStateAnimation) => { curPlayerState = playerState; };
    }

    public void PauseGame()
    {
        if (curPlayerState == PlayerState.CheckingInventory)
        {
            GameEvents.Cur.OnInventoryClosed();
        }
        else
        {
            isPaused = true;
            GameEvents.Cur.OnGamePaused();
            settingsCanvas.SetActive(false);
            pauseMenuCanvas.SetActive(true);
            // Selecting the resume button gives keyboard and controller navigation a starting
            // point.
            ResumeButton.Select();
        }
    }

    public void ResumeGame()
    {
        isPaused = false;
        GameEvents.Cur.OnGameResumed();
        pauseMenuCanvas.SetActive(false);
        settingsCanvas.SetActive(false);
    }

    public void MainMenu()
    {
        GameEvents.Cur.OnTryToLoadScene(false, SceneEnum.MAIN_MENU);
        // Resuming after the scene request clears the paused flag, hides both canvases and raises
        // the resume event.
        ResumeGame();
    }

    public void SaveGame()
    {
        GameEvents.Cur.OnTryToSave();
    }

    public void ToggleSettings()
    {
        settingsCanvas.SetActive(!settingsCanvas.activeSelf);
    }
}
