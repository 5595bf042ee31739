/*
 * Scrolls the inventory list so the selected slot stays inside the visible viewport during
 * non-mouse navigation. FixedUpdate measures how far the target slot sticks out above or below the
 * viewport and stores that as targetScrollValue. Update nudges the scroll position by that amount
 * every frame. A newly selected slot becomes the target only when it is out of view; otherwise the
 * current target keeps driving the scroll until its offset reaches zero. Mouse use suspends the
 * automatic scrolling.
 */
using UnityEngine;
using UnityEngine.UI;

using static GameEvents;

public class InventoryItemContainer : MonoBehaviour
{
    [SerializeField] RectTransform rectTransform;
    [SerializeField] ScrollRect scrollRect;

    [SerializeField] float scrollSpeed;

    Vector2 defaultSize;
    float targetScrollValue;
    /// <summary>
    /// Screen height relative to 1080, used to scale rect heights to screen units.
    /// </summary>
    float heightProportion;
    bool isUsingMouse;
    RectTransform scrollRectTransform;
    RectTransform curTargetRect;
    RectTransform newTargetRect;

    void Start()
    {
        defaultSize = rectTransform.sizeDelta;
        GetScreenProportion();
        scrollRectTransform = scrollRect.GetComponent<RectTransform>();

        GameEvents.Cur.onInventoryUIMounted += () =>
        {
            rectTransform.sizeDelta = defaultSize;
        };

        GameEvents.Cur.onInventoryUIItemSelected += (RectTransform rectTransform, InventoryItemUI q) =>
        {
            newTargetRect = rectTransform;

            // The first selection becomes the target at once.
            if (curTargetRect == null) curTargetRect = newTargetRect;
        };

        GameEvents.Cur.onMouseControllerUsed += (bool isUsingMouse) => {

            this.isUsingMouse = isUsingMouse;
        };
    }

    void GetScreenProportion()
    {
        heightProportion = Screen.height / 1080f;

    }

    void FixedUpdate()
    {
        GetScreenProportion();

        float scrollValueCurTarget = 0;
        float scrollValueNextinCurTarget = CalculateNextScrollPosition(curTargetRect);

        if (newTargetRect != curTargetRect)
        {
            scrollValueCurTarget = CalculateNextScrollPosition(newTargetRect);
        }

        // A zero offset means the new slot is already visible, so the old target keeps control.
        if (scrollValueCurTarget != 0)
        {
            curTargetRect = newTargetRect;
            targetScrollValue = scrollValueCurTarget;
        }
        else
        {
            targetScrollValue = scrollValueNextinCurTarget;
        }

        // Resets the pending target so that a new selection event is needed before another switch.
        newTargetRect = curTargetRect;
    }

    private void OnEnable()
    {
        // Clears any scroll left over from before the list was hidden.
        targetScrollValue = 0;
    }

    void Update()
    {
        if (targetScrollValue != 0 && !isUsingMouse)
        {
            float height = scrollRect.content.sizeDelta.y;
            float smoothedValue = (scrollSpeed * targetScrollValue) * Time.deltaTime;
            // Dividing by the content height converts the offset into the 0–1 normalized range;
            // positive values scroll upward.
            scrollRect.verticalNormalizedPosition += smoothedValue / height;
        }
    }

    float CalculateNextScrollPosition(RectTransform targetRect)
    {
        float scrollOffset = 0;

        if (targetRect == null) return 0;

        float targetHeightProportion = (targetRect.rect.height * heightProportion) / 2;
        float curMaxYHeight = scrollRectTransform.position.y + (scrollRectTransform.rect.height * heightProportion) / 2;
        float curMinYHeight = scrollRectTransform.position.y - (scrollRectTransform.rect.height * heightProportion) / 2;

        // Negative upDif means the slot's top is above the viewport's top. For example, a top edge
        // at 500 and a slot centre at 480 with half-height 40 give 500 − 520 = −20, an offset of
        // 20.
        float upDif = curMaxYHeight - (targetRect.position.y + targetHeightProportion);
        // Negative downDif means the slot's bottom is below the viewport's bottom, and the
        // negative value is kept so that the list scrolls down.
        float downDif = targetRect.position.y - (curMinYHeight + targetHeightProportion);

        if(upDif < 0)
        {
            scrollOffset = Mathf.Abs(upDif);
        }
        else if(downDif < 0)
        {
            scrollOffset = downDif;
        }


        return scrollOffset;
    }
}
