/*
 * Plays a new game through `GameWorld`'s input helpers, saves from the pause menu, then opens a
 * second `GameWorld` on the same data folder and presses Continue. The first test checks that the
 * player's position, fish sizes keyed by inventory id, the giver's dialog stage and a ready
 * mission all survive the reload. It then checks that the mission can still be turned in. The
 * second test rewrites `player.save` with `BinaryFormatter` so the bait dictionary holds an id the
 * game lacks, then checks that a later bait still gets its count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Both properties call `GameWorld.Get` on every read rather than holding a component, so
        /// after the second world loads they are looked up again.
        /// </summary>
        static FishInventory Inventory => GameWorld.Get<FishInventory>("GameSystems");
        static MissionController Missions => GameWorld.Get<MissionController>("GameSystems");

        [Fact]
        public void ContinueRestoresTheSavedGameAndTheMissionCanStillBeCompleted()
        {
            using var first = new GameWorld().NewGame();
            // Later catches happen at (0, 2); the loop below keeps catching while every fish held
            // is a trout, so it ends with at least one other kind.
            first.WalkTo(0, 2);
            while (Inventory.FishItens.Values.All(f => f.prop.propName == "Trout")) first.CatchFish();
            // At (8, −2) the giver is spoken to twice, each time with two dialog confirms; after
            // this, `ActiveMissions[0]` is read as the mission.
            first.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog()
                .Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            // `Single()` also asserts that the ready mission holds exactly one inventory id.
            first.WalkTo(0, 1).WalkTo(0, 2);
            while (Missions.ActiveMissions[0].MissionState != MissionState.CanBeCompleted) first.CatchFish();
            int missionFish = Missions.ActiveMissions[0].InventoryIds.Single();

            // Sell the first fish that is not a trout, so the saved ids have a hole before the mission's fish.
            int slot = Inventory.FishItens.Values.ToList().FindIndex(f => f.prop.propName != "Trout") + 1;
            // `FindIndex` is zero-based, and the +1 above turns it into the `#n` number the slot
            // click uses; if the fish is second in `FishItens`, the click targets
            // `InventorySlot(Clone)#2`.
            first.WalkTo(-8, -2).Press("<Gamepad>/buttonSouth").SkipTyping().Do("click Option#1", "wait 0.1").ConfirmDialog()
                .Do($"click InventorySlot(Clone)#{slot}", "click ConfirmStoreButton").SkipTyping().Do("click YesButton", "wait 0.1");
            // The snapshot is taken after the sale, so the hole in the ids is part of what the
            // reload must reproduce.
            var saved = Inventory.FishItens.ToDictionary(kv => kv.Key, kv => ((FishInventoryItem)kv.Value).curSize);
            Vector3 position = GameWorld.Get<PlayerController>("Player").PlayerModel.position;
            first.Press("<Keyboard>/escape").Do("click SaveButton", "wait 0.1");
            // The screen text is the assertion message, so a failed save shows what the menu
            // displayed.
            Assert.True(File.Exists(Path.Combine(first.DataPath, "player.save")), first.Screen());

            // Passing the first world's `DataPath` lets the second world find the `player.save`
            // just written.
            using var second = new GameWorld(first.DataPath);
            // Continue is clicked next, so the menu must show nothing marked not interactable.
            Assert.DoesNotContain("(not interactable)", second.Screen());
            second.Do("click ContinueButton", "wait 2");

            Assert.Equal(position, GameWorld.Get<PlayerController>("Player").PlayerModel.position);
            Assert.Equal(saved, Inventory.FishItens.ToDictionary(kv => kv.Key, kv => ((FishInventoryItem)kv.Value).curSize));
            Assert.Equal(1, GameWorld.Get<DialogCharacter>("MissionGiver").CurDialogStage);
            Assert.Equal(MissionState.CanBeCompleted, Missions.ActiveMissions.Single().MissionState);
            Assert.Equal(missionFish, Missions.ActiveMissions[0].InventoryIds.Single());

            // The mission is kept in a local, so its state can still be read after turning it in.
            Mission mission = Missions.ActiveMissions[0];
            second.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Assert.Equal(MissionState.Completed, mission.MissionState);
            Assert.False(Inventory.FishItens.ContainsKey(missionFish));
            // Turning in the mission consumes its fish and shows 50 money.
            Assert.Contains("text Money: 50", second.Screen());
        }

        [Fact]
        public void ContinueAppliesTheSavedBaitCountsPastABaitTheGameNoLongerHas()
        {
            using var first = new GameWorld().NewGame();
            // The save is made right after a new game, so the file holds a full `PlayerSaveData`
            // to edit.
            first.Press("<Keyboard>/escape").Do("click SaveButton");
            string path = Path.Combine(first.DataPath, "player.save");
            PlayerSaveData data;
            using (var stream = File.OpenRead(path)) data = (PlayerSaveData)new BinaryFormatter().Deserialize(stream);
            // An older save: it lists a bait (id 99) that the game no longer has, before the shrimp.
            data.baitItens = new Dictionary<int, float> { { 99, 4 }, { 10, 10000 }, { 11, 3 } };
            using (var stream = File.Create(path)) new BinaryFormatter().Serialize(stream, data);

            using var second = new GameWorld(first.DataPath);
            // A loading screen that outlasts the baits' first announcement, one second after the load.
            GameWorld.Get<SceneLoader>("Managers").Set("timeOut", 1f);
            // The wait of 3 seconds covers the one-second loading time-out, with time to spare.
            second.Do("click ContinueButton", "wait 3");
            // Id 11 still gets its saved 3, so loading continued past the unknown id 99.
            Assert.Equal(3, Inventory.BaitItens[11].value);
        }
    }
}
