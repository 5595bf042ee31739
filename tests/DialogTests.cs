using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Reads the named NPC's current dialog stage index, compared before and after talking.
        /// </summary>
        static int Stage(string npc) => GameWorld.Get<DialogCharacter>(npc).CurDialogStage;
        /// <summary>
        /// Named like its type, so PlayerState.Talking below still reaches the enum member while a
        /// bare PlayerState reads the player's current state.
        /// </summary>
        static PlayerState PlayerState => GameWorld.Get<PlayerController>("Player").PlayerState;

        [Fact]
        public void TalkingShowsTheLinesTypedOutAndANormalStageMovesOn()
        {
            using var world = new GameWorld().NewGame();
            world.Press("<Gamepad>/buttonSouth");
            Assert.False(DialogSystem.Cur.PlayerIsOnDialog);

            // The short wait lets the MissionGiver's first line start typing without finishing it.
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").Do("wait 0.3");
            Assert.Equal(PlayerState.Talking, PlayerState);
            Assert.True(GameWorld.Object("MissionGiver").GetComponentInChildren<Animator>().GetBool("talking"));
            // StartsWith takes the expected prefix first, so together with NotEqual this says the
            // shown text is a proper prefix of the full line.
            string typing = GameWorld.Get<TMPro.TMP_Text>("DialogText").text;
            Assert.StartsWith(typing, "Hello there, young angler!");
            Assert.NotEqual("Hello there, young angler!", typing);
            string screen = world.Press("<Keyboard>/leftShift").Screen();
            Assert.Contains("text Name: Old Tom", screen);
            Assert.Contains("text DialogText: Hello there, young angler!", screen);
            Assert.Contains("image Face: Old Tom neutral face", screen);
            // Confirming moves to the second line, which SkipTyping completes before it is read.
            world.Do("wait 0.3", "click ConfirmButton").SkipTyping();
            Assert.Contains("text DialogText: I might have a job for you.", world.Screen());
            // Confirming the last line of a normal stage ends the talk, returns the player to
            // Walking and the NPC to idle, and raises the stage from 0 to 1.
            world.Do("click ConfirmButton", "wait 0.1");

            Assert.Equal(PlayerState.Walking, PlayerState);
            Assert.True(GameWorld.Object("MissionGiver").GetComponentInChildren<Animator>().GetBool("idle"));
            Assert.Equal(1, Stage("MissionGiver"));
            world.WalkTo(0, 0).Press("<Gamepad>/buttonSouth");
            Assert.False(DialogSystem.Cur.PlayerIsOnDialog);
        }

        [Fact]
        public void ARepeatStageStaysAndABranchComesBackAfterItsOption()
        {
            using var world = new GameWorld().NewGame();
            // Each MissionGiver talk has two lines to confirm; the first talk raises the stage to
            // 1, and the second, played from that repeat stage, leaves it at 1.
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            world.Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Assert.Equal(1, Stage("MissionGiver"));

            world.WalkTo(-8, -2).Press("<Gamepad>/buttonSouth").SkipTyping();
            Assert.Contains("button Option \"Sell fish\" [selected]", world.Screen());
            world.Do("click Option#2", "wait 0.1").SkipTyping();
            Assert.Contains("text DialogText: Take a look at my baits.", world.Screen());
            // After the second option's line and the x press the Shopkeeper is still at stage 0,
            // and talking again offers the options once more.
            world.Do("click ConfirmButton", "wait 0.1").Press("<Keyboard>/x");
            Assert.Equal(0, Stage("Shopkeeper"));
            world.Press("<Gamepad>/buttonSouth").SkipTyping();
            Assert.Contains("button Option \"Buy baits\"", world.Screen());
        }

        [Fact]
        public void AfterOneNpcsBranchAnotherNpcsOptionPlaysItsOwnStageAndCallback()
        {
            using var world = new GameWorld().NewGame();
            // The Shopkeeper's branch is played and confirmed first, so the NPC at (4, -5) is
            // talked to after another NPC's branch.
            world.WalkTo(-8, -2).Press("<Gamepad>/buttonSouth").SkipTyping().Do("click Option#1", "wait 0.1").ConfirmDialog();
            world.WalkTo(4, -5).Press("<Gamepad>/buttonSouth").SkipTyping().Do("click Option#1", "wait 0.1").SkipTyping();
            Assert.Contains("text DialogText: The tournament starts now. Good luck!", world.Screen());
            world.Do("click ConfirmButton", "wait 0.1");
            // The stage's callback sets the tournament's private state to ONGOING, and the branch
            // container's pool holds exactly two items.
            Assert.Equal(TournamentStateEnum.ONGOING, GameWorld.Field<TournamentStateEnum>(GameWorld.Get<TournamentController>("GameSystems"), "tournamentState"));
            Assert.Equal(2, GameWorld.Field<System.Collections.Generic.List<BranchUIItem>>(GameWorld.Get<BranchContainer>("Branches"), "pool").Count);
        }

        [Fact]
        public void AConfirmedStageEndRunsItsCallbackWithGameEventsSelected()
        {
            using var world = new GameWorld().NewGame();
            GameObject selected = null;
            var stage = GameWorld.Get<DialogCharacter>("TutorialGuide").CharacterProperties.dialogStages[0];
            // The listener records the selectedObject it receives; it must be the GameEvents
            // object, while the tutorial sits at START and the guide stays at stage 0.
            stage.dialogEndCallback.AddListener(data => selected = data.selectedObject);
            world.WalkTo(-4, -5).Press("<Gamepad>/buttonSouth").ConfirmDialog();
            Assert.Same(GameEvents.Cur.gameObject, selected);
            Assert.Equal(TutorialStage.START, GameWorld.Field<TutorialStage>(GameWorld.Get<FishingTutorial>("GameSystems"), "curTutorialStage"));
            Assert.Equal(0, Stage("TutorialGuide"));
        }

        [Fact]
        public void TheMissionIsStartedFilledAndCompletedForItsMoney()
        {
            using var world = new GameWorld().NewGame();
            var missions = GameWorld.Get<MissionController>("GameSystems");
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Assert.Equal(1, Stage("MissionGiver"));
            world.Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Assert.Equal(MissionState.Active, missions.ActiveMissions.Single().MissionState);
            Assert.Contains("Mission started", world.Screen());

            world.WalkTo(0, 1).WalkTo(0, 2);
            // At most eight catches are tried, stopping as soon as the mission leaves Active.
            for (int i = 0; i < 8 && missions.ActiveMissions[0].MissionState == MissionState.Active; i++) world.CatchFish();
            Assert.Equal(MissionState.CanBeCompleted, missions.ActiveMissions[0].MissionState);
            Assert.Contains("Mission can be completed", world.Screen());

            Mission mission = missions.ActiveMissions[0];
            // The mission counts exactly one fish; its inventory id is kept to check later reuse
            // of that id.
            int missionFish = mission.InventoryIds.Single();
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Assert.Equal(MissionState.Completed, mission.MissionState);
            Assert.Empty(missions.ActiveMissions);
            Assert.Equal(2, Stage("MissionGiver"));
            Assert.Contains("text Money: 50", world.Screen());
            Assert.Contains("Mission completed", world.Screen());

            // Ids start again at 0 once the fish are sold; a later trout under the mission fish's id,
            // sold in turn, leaves the completed mission as it is.
            var inventory = GameWorld.Get<FishInventory>("GameSystems");
            for (int i = 0; i < 20 && !(inventory.FishItens.TryGetValue(missionFish, out InventoryItem fish) && fish.prop.propName == "Trout"); i++)
            {
                // If another fish holds the id, everything is sold so a later catch can take it;
                // the 20 rounds bound the loop when no trout lands there.
                if (inventory.FishItens.ContainsKey(missionFish)) SellAll(world, inventory);
                world.WalkTo(0, 1).WalkTo(0, 2).CatchFish();
            }
            SellAll(world, inventory);
            Assert.Equal(MissionState.Completed, mission.MissionState);
        }

        static void SellAll(GameWorld world, FishInventory inventory)
        {
            world.WalkTo(-8, -2).Press("<Gamepad>/buttonSouth").SkipTyping().Do("click Option#1", "wait 0.1").ConfirmDialog();
            // Slots 1 up to the fish count are clicked before the sale is confirmed, and the
            // inventory must then be empty.
            for (int slot = 1; slot <= inventory.FishItens.Count; slot++) world.Do($"click InventorySlot(Clone)#{slot}");
            world.Do("click ConfirmStoreButton").SkipTyping().Do("click YesButton", "wait 0.1");
            Assert.Empty(inventory.FishItens);
        }

        [Fact]
        public void OnlyAskedFishOfTheMinimumSizeCountAndTheMissionWaitsForItsCount()
        {
            using var world = new GameWorld().NewGame();
            var missions = GameWorld.Get<MissionController>("GameSystems");
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog()
                .Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Mission mission = missions.ActiveMissions.Single();
            MissionItemProperties asked = mission.RequiredItens.Values.Single().MissionItemPropertie;

            // Talking while the mission is unfilled leaves it Active and the MissionGiver at stage
            // 1.
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Assert.Equal(MissionState.Active, mission.MissionState);
            Assert.Equal(1, Stage("MissionGiver"));

            world.WalkTo(0, 1).WalkTo(0, 2);
            var inventory = GameWorld.Get<FishInventory>("GameSystems");
            // Returns the id of a fish of the asked type that the mission has not counted, or -1
            // when there is none.
            int OtherTrout() => inventory.FishItens.Values.FirstOrDefault(f => f.prop == asked.fishType && !mission.InventoryIds.Contains(f.inventoryId))?.inventoryId ?? -1;
            while (mission.MissionState == MissionState.Active) world.CatchFish();
            // The mission counts a fish exactly when it is of the asked type and at least the
            // minimum size.
            foreach (FishInventoryItem fish in inventory.FishItens.Values.Cast<FishInventoryItem>())
                Assert.Equal(fish.prop == asked.fishType && fish.curSize >= asked.minSize, mission.InventoryIds.Contains(fish.inventoryId));
            while (OtherTrout() < 0) world.CatchFish();

            void Sell(int id)
            {
                world.WalkTo(-8, -2).Press("<Gamepad>/buttonSouth").SkipTyping().Do("click Option#1", "wait 0.1").ConfirmDialog();
                // Slots are numbered from 1 in the order of the inventory's keys, so the id's
                // index plus one is its slot.
                int slot = inventory.FishItens.Keys.ToList().IndexOf(id) + 1;
                world.Do($"click InventorySlot(Clone)#{slot}", "click ConfirmStoreButton").SkipTyping().Do("click YesButton", "wait 0.1");
                Assert.False(inventory.FishItens.ContainsKey(id));
            }
            // Selling an uncounted fish of the asked type keeps the mission completable; selling
            // the counted one empties its ids and sets it back to Active.
            Sell(OtherTrout());
            Assert.Equal(MissionState.CanBeCompleted, mission.MissionState);
            Sell(mission.InventoryIds.Single());
            Assert.Empty(mission.InventoryIds);
            Assert.Equal(MissionState.Active, mission.MissionState);
        }

        [Fact]
        public void NotificationsHideAfterTheirDurationAndTheirObjectsAreReused()
        {
            using var world = new GameWorld().NewGame();
            GameEvents.Cur.OnNewNotification("First", "one");
            Assert.Contains("text Title: First", world.Screen());
            world.Do("wait 3.1");
            Assert.DoesNotContain("text Title: First", world.Screen());
            GameEvents.Cur.OnNewNotification("Second", "two");
            Assert.Contains("text Content: two", world.Screen());
            // Only one Notification(Clone) exists after two notifications, so the first one's
            // object was reused.
            Assert.Single(Engine.GameObjects, g => g.name == "Notification(Clone)");
        }
    }
}
