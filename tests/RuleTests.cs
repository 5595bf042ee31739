/*
 * Checks mission and clock rules directly on game types, with no walking or input. Missions are
 * built from `MissionProperties` whose required items are looked up by their `propId`.
 * `AddInventoryId` and `RemoveInventoryId` drive each item's count, and
 * `MissionController.CheckMissionCanBeCompleted` turns those counts into a state.
 * `ClockController` converts a `MeridiemTime` to minutes since midnight and subtracts two
 * timestamps.
 */
using System.Collections.Generic;
using DistantLands.Cozy;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Rules the jobs rest on that need no scene.</summary>
    public class RuleTests
    {
        [Fact]
        public void AMissionItemCountsTheIdsItIsGivenAndTakesThemBack()
        {
            // `FishProperties` is a `ScriptableObject`, so it must come from `CreateInstance`;
            // here it only fills the `fishType` slot.
            var fish = ScriptableObject.CreateInstance<FishProperties>();
            var mission = new Mission(new MissionProperties { requiredItens = new[] { new MissionItemProperties { propId = 1, fishType = fish, quantity = 2 } } });
            // Index 1 is the `propId`, not a position: the mission has one required item, so a
            // zero-based list would have no index 1.
            MissionItem item = mission.RequiredItens[1];
            mission.AddInventoryId(4, item);
            mission.AddInventoryId(7, item);
            // Each id added to the same item raises its count by one (0 + 1 + 1 = 2), and the ids
            // keep the order they were added in.
            Assert.Equal(2, item.CurQuantity);
            Assert.Equal(new List<int> { 4, 7 }, mission.InventoryIds);
            // Only the id is passed, so the mission itself must find the item that holds 4 and
            // bring its count back to 1.
            mission.RemoveInventoryId(4);
            Assert.Equal(1, item.CurQuantity);
            Assert.Equal(new List<int> { 7 }, mission.InventoryIds);
        }

        [Fact]
        public void AMissionCanBeCompletedOnlyOnceEveryRequiredItemIsFilled()
        {
            using var world = new GameWorld();
            var fish = ScriptableObject.CreateInstance<FishProperties>();
            var mission = new Mission(new MissionProperties { requiredItens = new[] {
                new MissionItemProperties { propId = 1, fishType = fish, quantity = 1 },
                new MissionItemProperties { propId = 2, fishType = fish, quantity = 1 } } });
            var missions = new GameObject("Missions").AddComponent<MissionController>();
            // Item 1 reaches its quantity of 1, but item 2 is still empty, so the check leaves the
            // state at `Inactive`.
            mission.AddInventoryId(0, mission.RequiredItens[1]);
            missions.CheckMissionCanBeCompleted(mission, mission.RequiredItens[1]);
            Assert.Equal(MissionState.Inactive, mission.MissionState);
            // With item 2 also at its quantity of 1, every required item is full and the next
            // check moves the mission to `CanBeCompleted`.
            mission.AddInventoryId(1, mission.RequiredItens[2]);
            missions.CheckMissionCanBeCompleted(mission, mission.RequiredItens[2]);
            Assert.Equal(MissionState.CanBeCompleted, mission.MissionState);
        }

        [Fact]
        public void ClockMinutesCountPmHoursFromNoon()
        {
            var clock = new GameObject("Clock").AddComponent<ClockController>();
            var morning = new MeridiemTime { hours = 9, minutes = 30, meridiem = MeridiemTime.Meridiem.AM };
            var afternoon = new MeridiemTime { hours = 3, minutes = 15, meridiem = MeridiemTime.Meridiem.PM };
            // 9 AM, 30 minutes: 9 × 60 + 30 = 570.
            Assert.Equal(570, clock.getTimeInMinutes(morning));
            // PM adds twelve hours: (3 + 12) × 60 + 15 = 915.
            Assert.Equal(915, clock.getTimeInMinutes(afternoon));
            // The difference runs from the first timestamp to the second: 915 − 570 = 345.
            Assert.Equal(345, clock.getDiffInMinutes(new ClockTimestamp(morning), new ClockTimestamp(afternoon)));
        }
    }
}
