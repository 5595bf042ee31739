/*
 * Base text component that swaps its TextMeshPro sprite asset when the input method changes;
 * subclasses overriding Start must call base.Start to keep this.
 */
using TMPro;
using UnityEngine;

public class TextDisplay : MonoBehaviour
{
    [SerializeField] protected TextMeshProUGUI text;
    protected TMP_SpriteAsset curSpriteAsset;

    protected virtual void Start()
    {
        GameEvents.Cur.onInputMethodChanged += (newSpriteAsset) =>
        {
            curSpriteAsset = newSpriteAsset;
            text.spriteAsset = curSpriteAsset;
        };
    }
}
