/*
 * Shows the selected bait's model while a throw is being charged. It remembers the prefab from the
 * latest bait change and instantiates it as a child of this object on ChargingThrow. It destroys
 * that instance on Idle or Catching.
 */
using UnityEngine;

public class BaitDisplayController : MonoBehaviour
{
    private GameObject baitPrefab;
    private GameObject currentModel;

    private void Start()
    {
        GameEvents.Cur.onBaitChanged += (BaitProperties newBaitProp) => {
            baitPrefab = newBaitProp.prefab;
        };
        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties p) =>
        {
            switch (newState)
            {
                case FishingState.Idle:
                    DeleteModel();
                    break;
                case FishingState.ChargingThrow:
                    // With no bait chosen yet, nothing is spawned.
                    if (baitPrefab != null)
                    {
                        currentModel = Instantiate(baitPrefab, transform);
                    }
                    break;
                case FishingState.Catching:
                    DeleteModel();
                    break;
            }
        };
    }

    private void DeleteModel()
    {
        Destroy(currentModel);
    }
}
