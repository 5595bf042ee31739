/*
 * Turns fishing events into rumble requests: 0.2 at the fish's full rumbleFeedback when catching
 * begins, and 0.05 at two fifths of that value each time the fish moves.
 */
using UnityEngine;

public class FishingGamepadFeedback : MonoBehaviour
{
    private void Start()
    {
        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties fishProp) => {
            if(newState == FishingState.Catching) {
                GameEvents.Cur.OnAddRumble(.2f, fishProp.rumbleFeedback);
            }
        };

        GameEvents.Cur.onFishMoved += (FishProperties fishProp) => {
            GameEvents.Cur.OnAddRumble(.05f, fishProp.rumbleFeedback / 2.5f);
        };
    }
}
