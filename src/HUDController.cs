/*
 * Slides the top HUD panel in when onShowHud fires and back out after a delay. A coroutine moves
 * it along an animation curve in fixed steps. A hidden/visible state plus a moving flag keep shows
 * from overlapping a move; once visible, HideHUD is scheduled with Invoke.
 */
using System.Collections;
using UnityEngine;

public class HUDController : MonoBehaviour
{
    [SerializeField]
    private RectTransform hudTop;
    [SerializeField]
    private Vector2 hudTopTargetPosition;
    [SerializeField]
    private RectTransform hudBottom;
    [SerializeField]
    private float speed;
    [SerializeField]
    private AnimationCurve pacing;
    [SerializeField]
    private float hudFadeDelay;

    // Private
    private Vector2 hudTopDefaultPosition;
    private bool isMoving;
    private HUDStateEnum hudState;

    private void Start()
    {
        hudState = HUDStateEnum.HIDDEN;
        // The hidden position is the current anchored position minus the target. With the panel at
        // (0,0) and a target of (0,120), it starts at (0,-120) and slides up to (0,120).
        hudTopDefaultPosition = hudTop.anchoredPosition - hudTopTargetPosition;
        hudTop.anchoredPosition = hudTopDefaultPosition;

        GameEvents.Cur.onShowHud += () => {
            ShowHUD();
        };
    }

    private void ShowHUD()
    {
        // Ignored while a move is running or while the HUD is already visible.
        if(!isMoving && hudState == HUDStateEnum.HIDDEN)
        {
            StartCoroutine(MoveHUD(hudTopDefaultPosition, hudTopTargetPosition, HUDStateEnum.VISIBLE));
        }
    }

    private void HideHUD()
    {
        // Reached only through the Invoke in MoveHUD after the HUD becomes visible.
        if (hudState == HUDStateEnum.VISIBLE)
        {
            StartCoroutine(MoveHUD(hudTopTargetPosition, hudTopDefaultPosition, HUDStateEnum.HIDDEN));
        }
    }

    private IEnumerator MoveHUD(Vector2 start, Vector2 target, HUDStateEnum newState)
    {
        var elapseTime = 0f;
        var curPosition = start;
        isMoving = true;

        hudTop.gameObject.SetActive(true);

        do
        {
            // Progress grows by fixedDeltaTime * speed per step. With speed 2 and a 0.02 s step it
            // gains 0.04, so the move ends on step 26, when progress is 1.04.
            elapseTime += Time.fixedDeltaTime * speed;
            // LerpUnclamped lets curve values outside 0..1 overshoot the start or target.
            curPosition = Vector2.LerpUnclamped(start, target, pacing.Evaluate(elapseTime));
            hudTop.anchoredPosition = curPosition;
            // The last applied position comes from a curve value just past 1, so the final
            // placement depends on the curve beyond its end.
            if (elapseTime > 1)
            {
                isMoving = false;
                hudState = newState;
                switch (newState)
                {
                    case HUDStateEnum.HIDDEN:
                        hudTop.gameObject.SetActive(false);
                        break;
                    case HUDStateEnum.VISIBLE:
                        Invoke("HideHUD", hudFadeDelay);
                        break;
                }
            }
            yield return new WaitForFixedUpdate();
        } while (isMoving);
    }
}
