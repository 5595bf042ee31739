/*
 * Picks a random fish for the current bait in two steps: first a rarity is chosen by weighted
 * roll, then a fish of that rarity is chosen uniformly. The weights are copied from the bait into
 * a dictionary that GetRandom changes on each draw. Lower rarities give points to the bait's
 * favoured rarity until that rarity is drawn, and then the table is rebuilt from the bait.
 * Changing the bait through the game event rebuilds the table. An optional test logs the counts
 * from 1000 draws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtils;

public class FishPool : MonoBehaviour
{
    public static FishPool cur;

    [SerializeField] List<FishPoolItem> fishes;
    public List<FishPoolItem> Fishes => fishes;

    [SerializeField] BaitProperties baitProperties;

    Dictionary<RarityEnum, int> rarities;

    [SerializeField] bool runTest;

    int increasedValue = 0;

    void Start(){
        GameEvents.Cur.onBaitChanged += (BaitProperties newBait) => {
            baitProperties = newBait;

            SetBait(newBait);
        };


        cur = this;

        // The list is sorted by rarity. The test and FindFishById go by this sorted order.
        fishes.Sort((q,p) => q.rarity.CompareTo(p.rarity));

        increasedValue = 0;

        SetBait(baitProperties);

        if(runTest){

            Dictionary<int, int> representation = new Dictionary<int, int>();

            for (int i = 0; i < fishes.Count; i++)
            {
                representation.Add(i, 0);
            }

            // These test draws go through GetRandom, so they also shift the weights before real
            // play.
            for (int i = 0; i < 1000; i++)
            {
                FishPoolItem randomFish = GetRandomFishItem();

                representation[fishes.IndexOf(randomFish)] += 1;
            }

            for (int i = 0; i < fishes.Count; i++)
            {
                Debug.Log( fishes[i].fishProperties.propName + " " +   representation[i] + " ");
            }

        }

    }

    public FishProperties FindFishById(int propId){
        FishPoolItem poolItem = fishes.Find(q => {

            Debug.Log(q.fishProperties.propId + " " + propId);

            return q.fishProperties.propId == propId;
        });

        FishProperties fishtoreturn = null;
        if(poolItem != null){
            fishtoreturn = poolItem.fishProperties;
        }

        return fishtoreturn;
    }

    public void SetBait(BaitProperties baitProperties){
        this.baitProperties = baitProperties;

        rarities = new Dictionary<RarityEnum, int>();

        foreach (DictionaryEditorInput<RarityEnum, int> dictItem in baitProperties.rarities)
        {
            rarities.Add(dictItem.key, dictItem.value);
        }
    }

    public FishProperties GetRandomFish(){
        return GetRandom().fishProperties;
    }

    public FishPoolItem GetRandomFishItem(){
        return GetRandom();
    }

    FishPoolItem GetRandom(){
        // The roll is an integer from 0 to 100 inclusive. It is compared against running totals of
        // the weights: with common 60, rare 30 and epic 10, a roll of 75 fails 60, passes 90 and
        // picks rare. A roll above the total of all weights stays common.
        int randomChances = Random.Range(0,101);

        RarityEnum rarityEnum = RarityEnum.common;

        int newChance = 0;

        foreach (RarityEnum rarity in rarities.Keys)
        {
            if(randomChances <= rarities[rarity] + newChance){
                rarityEnum = rarity;
                break;
            }else{
                newChance += rarities[rarity];
            }
        }

        // Drawing the favoured rarity rebuilds the weights from the bait, which undoes every point
        // moved so far.
        if(rarityEnum == baitProperties.chanceIncreases){
            SetBait(baitProperties);
            increasedValue = 0;
        }
        
        // Enum values are compared by their underlying numbers. A weight only gives up points
        // while it would stay above zero: a weight of 5 with a step of 5 stays at 5.
        if((rarityEnum < baitProperties.chanceIncreases) && rarities[rarityEnum] - baitProperties.increaseStep > 0){

            increasedValue += baitProperties.increaseStep;

            rarities[rarityEnum] -= baitProperties.increaseStep;
            rarities[baitProperties.chanceIncreases] += baitProperties.increaseStep;
        }

        return GetRandomByRarity(rarityEnum);
    }

    public FishPoolItem GetRandomByRarity(RarityEnum selectedRarity){
        List<FishPoolItem> fpList = fishes.FindAll(q => q.rarity == selectedRarity);
        // If no fish has the chosen rarity, the list is empty and indexing it throws.
        return fpList[Random.Range(0,fpList.Count)];
    }

}

[System.Serializable]
public class FishPoolItem{
    public FishProperties fishProperties;
    public RarityEnum rarity;
}
