/*
 * Simulates a tournament for a fixed set of computer contestants over several days. Starting a
 * tournament records the clock time, switches to ongoing and at once fills each contestant's catch
 * with randomly chosen, freshly sized fish. Update moves the state to ending once the in-game
 * clock has passed the set duration since the start. The end event sets it back to idle, folds
 * each contestant's daily points and fish count into their totals and advances the day. Every
 * state change is broadcast through an event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Daily and running tallies for one contestant; the daily values start over on each NewDay.
/// </summary>
[System.Serializable]
public class TournamentContestant
{
    public CharacterProperties characterProperties;
    public List<FishInventoryItem> fishInventoryItems;
    public int dailyPoints;
    public int fishCount;
    public int totalPoints;
    public int totalFishCount;

    public TournamentContestant(CharacterProperties characterProperties)
    {
        this.characterProperties = characterProperties;
        this.fishInventoryItems = new List<FishInventoryItem>();
        this.dailyPoints = 0;
    }

    /// <summary>
    /// A new size is rolled on the given properties object and then read back, so the item records
    /// that roll; its point value goes into the daily points.
    /// </summary>
    public void AddFish(FishProperties fishProp)
    {
        fishProp.GetNewSize();
        FishInventoryItem fishItem = new FishInventoryItem(fishProp, 0, fishProp.CurSize, false);

        fishInventoryItems.Add(fishItem);
        dailyPoints += fishItem.GetPointValue();
        fishCount++;
    }

    /// <summary>
    /// Adds the day's points and fish count to the totals, then starts an empty catch list and
    /// zeroed daily values.
    /// </summary>
    public void NewDay()
    {
        totalPoints += dailyPoints;
        totalFishCount += fishCount;
        this.fishInventoryItems = new List<FishInventoryItem>();
        this.dailyPoints = 0;
        this.fishCount = 0;
    }
}

public class TournamentController : MonoBehaviour
{
    [SerializeField] private float tournamentDurationMinutes;
    [SerializeField] private int tournamentDays;

    [SerializeField] private ClockController clockController;
    [SerializeField] private CharacterProperties[] contestants;

    private List<TournamentContestant> tournamentContestants;
    private TournamentStateEnum tournamentState;

    private float curTournamentDurationMinutes;
    private int curTournamentDay;

    private ClockTimestamp startTime;
    
    // Start is called before the first frame update
    void Start()
    {
        curTournamentDurationMinutes = tournamentDurationMinutes;
        tournamentContestants = new List<TournamentContestant>();
        curTournamentDay = 1;

        foreach(var contestant in contestants)
        {
            tournamentContestants.Add(new TournamentContestant(contestant));
        }

        ChangeState(TournamentStateEnum.IDLE);

        GameEvents.onTournamentStart += () =>
        {
            startTime = clockController.GetTimestamp();
            ChangeState(TournamentStateEnum.ONGOING);
            GenerateTournamentResults();
        };

        GameEvents.Cur.onTournamentEnd += () =>
        {
            ChangeState(TournamentStateEnum.IDLE);

            foreach (var contestant in tournamentContestants)
                contestant.NewDay();

            curTournamentDay++;
        };
    }

    void Update()
    {
        // The state only moves on once the elapsed minutes are strictly greater than the duration.
        if (tournamentState == TournamentStateEnum.ONGOING  && clockController.getDiffInMinutes(startTime) > curTournamentDurationMinutes)
         {
            ChangeState(TournamentStateEnum.ENDING);
        }
    }

    void ChangeState(TournamentStateEnum tournamentState)
    {
        this.tournamentState = tournamentState;
        GameEvents.Cur.OnTournamentStateChanged(tournamentState);
    }

    void GenerateTournamentResults()
    {
        int fishCount = 0;

        foreach (var contestant in tournamentContestants)
        {
            var charProp = contestant.characterProperties;
            // The integer Random.Range excludes its maximum, so a min of 2 and a max of 5 gives 2,
            // 3 or 4 fish.
            fishCount = Random.Range(charProp.minFishCount, charProp.maxFishCount);

            for(int i = 0; i < fishCount; i++)
            {
                // Each list entry is equally likely, so listing a rarity twice doubles its chance.
                RarityEnum rarity = charProp.rarities[Random.Range(0, charProp.rarities.Count())];
                contestant.AddFish(FishPool.cur.GetRandomByRarity(rarity).fishProperties);
            }
        }
    }
}
