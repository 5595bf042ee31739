/*
 * Plays one tournament day through the host at (4, −5): dialog option 1 starts it and option 2
 * ends it. While it runs, each contestant's count and points must match its fish, and a catch is
 * marked as coming from the tournament. The test then waits for ENDING, checking each step that it
 * never leaves ONGOING before 60 clock minutes have passed since `startTime`. Ending the day moves
 * daily points into totals, zeroes the daily points and advances the day to 2. Private controller
 * fields are read by name through `GameWorld.Field`.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TournamentTests
    {
        /// <summary>
        /// The state is read again on every use, so the `WaitUntil` predicate below sees each
        /// change.
        /// </summary>
        static TournamentStateEnum State => GameWorld.Field<TournamentStateEnum>(GameWorld.Get<TournamentController>("GameSystems"), "tournamentState");

        static GameWorld ChooseHostOption(GameWorld world, int option) =>
            world.Press("<Gamepad>/buttonSouth").SkipTyping().Do($"click Option#{option}", "wait 0.1").ConfirmDialog();

        [Fact]
        public void TheHostStartsTheTournamentCatchesCountAndTheHostEndsIt()
        {
            using var world = new GameWorld().NewGame();
            var tournament = GameWorld.Get<TournamentController>("GameSystems");
            ChooseHostOption(world.WalkTo(4, -5), 1);
            Assert.Equal(TournamentStateEnum.ONGOING, State);
            var contestants = GameWorld.Field<System.Collections.Generic.List<TournamentContestant>>(tournament, "tournamentContestants");
            // Each contestant's `fishCount` must equal its list length, and its `dailyPoints` the
            // sum of `GetPointValue` over that list.
            Assert.All(contestants, c => Assert.Equal(c.fishCount, c.fishInventoryItems.Count));
            Assert.All(contestants, c => Assert.Equal(c.fishInventoryItems.Sum(f => f.GetPointValue()), c.dailyPoints));

            world.WalkTo(0, 1).WalkTo(0, 2).CatchFish();
            // `Single()` also asserts that the player holds just this one fish.
            Assert.True(GameWorld.Get<FishInventory>("GameSystems").FishItens.Values.Single().isFromTournament);

            var clock = GameWorld.Get<ClockController>("GameSystems");
            var start = GameWorld.Field<ClockTimestamp>(tournament, "startTime");
            Assert.True(world.WaitUntil(() =>
            {
                // A state other than ONGOING is only allowed once more than 60 minutes have passed
                // on the clock since `startTime`.
                Assert.True(State == TournamentStateEnum.ONGOING || clock.getDiffInMinutes(start) > 60);
                return State == TournamentStateEnum.ENDING;
            }, 40));
            // Daily points are copied before ending, since the end resets them to 0.
            int[] daily = contestants.Select(c => c.dailyPoints).ToArray();
            ChooseHostOption(world.WalkTo(4, -5), 2);
            Assert.Equal(TournamentStateEnum.IDLE, State);
            Assert.Equal(daily, contestants.Select(c => c.totalPoints).ToArray());
            Assert.All(contestants, c => Assert.Equal(0, c.dailyPoints));
            Assert.Equal(2, GameWorld.Field<int>(tournament, "curTournamentDay"));
        }
    }
}
