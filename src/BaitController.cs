/*
 * Keeps per-bait counts and the selected bait, and answers fishing requests through GameEvents. A
 * start-fishing attempt is turned into a use-bait request for the current bait, and the result is
 * relayed as the start-fishing result. Counts are rebuilt in Start from baitPropertyList and may
 * then be overwritten by saved player data.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaitController : MonoBehaviour
{
    [SerializeField]
    private Dictionary<BaitProperties, int> baits;
    [SerializeField]
    private List<BaitProperties> baitPropertyList;
    [SerializeField]
    private BaitProperties defaultBait;

    private BaitProperties curBait;

    public void Start()
    {
        GameEvents.Cur.onBaitTryToChange += (BaitProperties bait) => {
            curBait = bait;
            GameEvents.Cur.OnBaitChanged(bait);
        };

        GameEvents.Cur.onTryToStartFishing += () => {
            GameEvents.Cur.OnTryToUseBait(curBait);
        };

        GameEvents.Cur.onTryToUseBaitResult += (bool result) =>
        {
            GameEvents.Cur.OnTryToStartFishingResult(result);
        };
        // Subscribed through the static event rather than GameEvents.Cur. It grants 10 of the
        // default bait and selects it.
        GameEvents.onFishingTutorialStart += () =>
        {
            AddBait(defaultBait, 10);
            curBait = defaultBait;
            GameEvents.Cur.OnBaitChanged(curBait);
        };

        // The dictionary is built before the player-data handler below is attached, so LoadBaits
        // always writes into a populated table.
        baits = new Dictionary<BaitProperties, int>();
        Debug.Log("Loading baits");
        foreach (var item in baitPropertyList)
        {
            if (item.infinite)
            {
                // Infinite baits get a large fixed stock of 10000; every other listed bait starts
                // with 1.
                baits.Add(item, 10000);
            }
            else
            {
                baits.Add(item, 1);
            }
            Debug.Log("Bait loaded: " + item.baitName);
        }
        // Broadcasts the initial counts and selection one second later. If player data loads, they
        // are broadcast again straight away.
        Invoke("LoadedBaits", 1f);
        curBait = defaultBait;

        GameEvents.Cur.onPlayerDataLoaded += (data) =>
        {
            LoadBaits(data);
            LoadedBaits();
        };
    }

    private void LoadBaits(PlayerSaveData data)
    {
        if (data.baitItens == null)
        {
            return;
        }

        foreach (var baitItem in data.baitItens)
        {
            BaitProperties prop = baitPropertyList.Find((q) => { return q.propId == baitItem.Key; });
            if(prop == null)
            {
                // An unknown id is skipped; the remaining saved entries are still applied.
                continue;
            }

            // The saved count replaces the default stock and is cast down to int.
            baits[prop] = (int) baitItem.Value;
        }
    }

    private void LoadedBaits()
    {
        GameEvents.Cur.OnBaitsLoaded(baits);
        GameEvents.Cur.OnBaitChanged(curBait);
    }

    public void AddBait(BaitProperties baitProperties, int qnt = 1)
    {
        // The bait must already be a key: += on a missing dictionary key throws
        // KeyNotFoundException.
        baits[baitProperties] += qnt;
        GameEvents.Cur.OnBaitAdded(baitProperties, qnt);
    }

    public void UseBait(BaitProperties baitProperties)
    {
        // A null bait, an unknown bait, or a count of zero refuses the start without changing any
        // count.
        if(baitProperties == null || !baits.ContainsKey(baitProperties) || baits[baitProperties] == 0)
        {
            GameEvents.Cur.OnTryToStartFishingResult(false);
            return;
        }
        baits[baitProperties]--;

        GameEvents.Cur.OnTryToStartFishingResult(true);
    }
}
