/*
 * Chooses the sprite set used for input prompts: it announces the gamepad set at start and then
 * switches between the mouse and gamepad sets whenever mouse use is reported.
 */
using TMPro;
using UnityEngine;

public class TextController : MonoBehaviour
{
    [SerializeField] private TMP_SpriteAsset mouseInputAsset;
    [SerializeField] private TMP_SpriteAsset gamepadInputAsset;

    private void Start()
    {
        GameEvents.Cur.OnInputMethodChanged(gamepadInputAsset);
        GameEvents.Cur.onMouseControllerUsed += (isMouseUsed) =>
        {
            if (isMouseUsed)
                GameEvents.Cur.OnInputMethodChanged(mouseInputAsset);
            else
                GameEvents.Cur.OnInputMethodChanged(gamepadInputAsset);
        };
    }
}
