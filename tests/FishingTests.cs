/*
 * xUnit tests that play the fishing loop through gamepad and mouse input: charging and casting,
 * bait use, the bite and its timeout, the hooking fight with its build-up and rhythm meters and
 * stages, the final bucket aim, the fish pool's rarity weights, rumble, the line and the meter
 * rings. Each test except the pool one starts a fresh GameWorld with NewGame. Private fields are
 * read by name through GameWorld.Field, and timings are checked by waiting simulated seconds or by
 * WaitUntil on a state.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleAudioManager;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Example;
using Xunit;

namespace Tests
{
    public class FishingTests
    {
        static Fishing Fishing => GameWorld.Fishing;
        static FishInventory Inventory => GameWorld.Get<FishInventory>("GameSystems");
        /// <summary>
        /// Reads the count left in bait entry id; the tests use entries 10 and 11.
        /// </summary>
        static float Bait(int id) => Inventory.BaitItens[id].value;
        static int Stage => GameWorld.Field<int>(Fishing, "curCatchingStage");

        [Fact]
        public void ChargingAndReleasingSpendsABaitAndThrowsTheFloatIntoTheWater()
        {
            using var world = new GameWorld().NewGame();
            float worms = Bait(10);
            var fill = GameWorld.Get<Image>("ThrowFill");
            // Half a second of held trigger puts the fill between 0.3 and 0.7 while the float
            // model stays hidden.
            world.Do("press <Gamepad>/rightTrigger", "wait 0.5");
            Assert.Equal(FishingState.ChargingThrow, Fishing.FishingState);
            Assert.InRange(fill.fillAmount, 0.3f, 0.7f);
            Assert.False(GameWorld.Object("FloatModel").activeSelf);
            // Release spends one of bait 10 and starts the throw; later the float lands past z 4.5
            // and below y 0.5 with light, sound and splash.
            world.Do("release <Gamepad>/rightTrigger", "wait 0.1");
            Assert.Equal(worms - 1, Bait(10));
            Assert.Equal(FishingState.Throw, Fishing.FishingState);
            Assert.True(GameWorld.Object("ThrowCamera").activeSelf);
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Baiting));
            Transform waterFloat = GameWorld.Object("WaterFloat").transform;
            Assert.True(waterFloat.position.z > 4.5f && waterFloat.position.y < 0.5f);
            Assert.True(GameWorld.Get<FishingManagedLight>("FishingLantern").targetIntencity > 0);
            Assert.True(GameWorld.Get<AudioSource>("WaterFloat").playCount > 0);
            Assert.True(GameWorld.Get<ParticleSystem>("Splash").isPlaying);
        }

        [Fact]
        public void EveryChargeShowsTheCurrentBaitsModel()
        {
            using var world = new GameWorld().NewGame();
            var display = GameWorld.Get<BaitDisplayController>("BaitHolder");
            // Each cast must show the bait's model; between casts the test waits for a bite and
            // for the unhooked fish to leave, back to Idle.
            for (int cast = 0; cast < 2; cast++)
            {
                world.Do("press <Gamepad>/rightTrigger", "wait 0.3");
                var model = GameWorld.Field<GameObject>(display, "currentModel");
                Assert.True(model != null && model.name == "WormModel(Clone)", $"cast {cast + 1}");
                world.Do("release <Gamepad>/rightTrigger");
                Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Catchable));
                Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Idle));
            }
        }

        [Fact]
        public void ACastWithNoBaitLeftIsRefused()
        {
            using var world = new GameWorld().NewGame();
            // After these inventory steps the cast leaves bait entry 11 at zero.
            world.Do("wait 1").Press("<Keyboard>/i").Press("<Keyboard>/r").Do("click InventorySlot(Clone)#2").Press("<Keyboard>/i");
            world.Cast();
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Baiting));
            Assert.Equal(0f, Bait(11));
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Idle));

            // With none left a charge still starts, but release goes straight back to Idle without
            // spending bait or showing the float.
            world.Do("press <Gamepad>/rightTrigger", "wait 0.3");
            Assert.Equal(FishingState.ChargingThrow, Fishing.FishingState);
            world.Do("release <Gamepad>/rightTrigger", "wait 0.1");
            Assert.Equal(FishingState.Idle, Fishing.FishingState);
            Assert.Equal(0f, Bait(11));
            Assert.False(GameWorld.Object("FloatContainer").activeSelf);
        }

        [Fact]
        public void InteractWhileChargingCancelsTheCharge()
        {
            using var world = new GameWorld().NewGame();
            float worms = Bait(10);
            // The interact press during the charge means the release neither throws nor spends
            // bait.
            world.Do("press <Gamepad>/rightTrigger", "wait 0.3").Press("<Gamepad>/buttonSouth").Do("release <Gamepad>/rightTrigger", "wait 0.5");
            Assert.Equal(FishingState.Idle, Fishing.FishingState);
            Assert.Equal(worms, Bait(10));
        }

        [Fact]
        public void AFishBitesAfterTheBaitTimeAndGetsAwayIfNotHooked()
        {
            using var world = new GameWorld().NewGame();
            world.Cast();
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Baiting));
            float landed = Time.time;
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Catchable));
            var fish = GameWorld.Field<FishProperties>(Fishing, "fishProperties");
            // The bite must come between the fish's min and max bait times; the 0.1 allows for
            // frame steps.
            Assert.InRange(Time.time - landed, fish.minBaitTime, fish.maxBaitTime + 0.1f);
            Assert.True(GameWorld.Get<Rigidbody>("WaterFloat").velocity.y < 0);
            float bite = Time.time;
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Idle));
            // Left unhooked, the fish leaves after its catchGap, within 0.2 s, and nothing is
            // stored.
            Assert.InRange(Time.time - bite, fish.catchGap, fish.catchGap + 0.2f);
            Assert.Empty(Inventory.FishItens);
        }

        [Fact]
        public void HookingAndPullingAtThePeakWinsTheStagesWithFeedback()
        {
            using var world = new GameWorld().NewGame();
            world.Cast();
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Catchable));
            world.Press("<Gamepad>/buttonSouth");
            Assert.Equal(FishingState.Catching, Fishing.FishingState);
            Assert.True(GameWorld.Object("ReactionContainer").activeSelf);
            Assert.Equal(1f, GameWorld.Get<Manager>("Music").currentIntensity);
            Assert.True(Gamepad.current.highFrequencyMotor > 0);
            // Holding the stick down fills the build-up to 1 within 3 s, which allows pulling and
            // sets the fish's speed to speed times speedBeingPulled.
            world.Do("press <Gamepad>/leftStick 0 -1");
            Assert.True(world.WaitUntil(() => Fishing.CatchBuildUp == 1f, 3));
            Assert.Equal(CatchingStateEnum.CanPull, GameWorld.Field<CatchingStateEnum>(Fishing, "catchingState"));
            var fish = GameWorld.Field<FishProperties>(Fishing, "fishProperties");
            Assert.Equal(fish.speed * fish.speedBeingPulled, GameWorld.Field<float>(GameWorld.Field<FishMovement>(Fishing, "fishMovement"), "speedToApply"));
            // A press while the rhythm meter is above 0.85 wins stage 1, resets the build-up below
            // 0.1 and plays the success cue.
            Assert.True(world.WaitUntil(() => Fishing.CatchRythmBuildUp > 0.85f, 3));
            world.Press("<Gamepad>/buttonSouth");
            Assert.Equal(1, Stage);
            Assert.True(Fishing.CatchBuildUp < 0.1f);
            Assert.Equal("success cue", GameWorld.Get<AudioSource>("FishingCues").lastPlayedClip.name);
        }

        [Fact]
        public void AFishWithFewerStagesHooksCleanlyAfterALargerOneWasLanded()
        {
            using var world = new GameWorld().NewGame();
            while (Inventory.FishItens.Count == 0 || Inventory.FishItens.Values.Last().prop.propName != "Golden Carp") world.CatchFish();
            FishProperties fish;
            do
            {
                world.Cast();
                Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Catchable));
                fish = GameWorld.Field<FishProperties>(Fishing, "fishProperties");
                // For a fish with fewer than three stages this returns at once, still Catchable;
                // otherwise it waits until the fish leaves, and the loop casts again.
                Assert.True(world.WaitUntil(() => fish.catchingStages_1.Length < 3 || Fishing.FishingState == FishingState.Idle));
            } while (Fishing.FishingState == FishingState.Idle);
            world.Press("<Gamepad>/buttonSouth");
            Assert.Equal(FishingState.Catching, Fishing.FishingState);
            Assert.Equal(1f, GameWorld.Get<Manager>("Music").currentIntensity);
        }

        [Fact]
        public void AMistimedPressOrFleeingLosesAStageAndAtStageZeroTheFish()
        {
            using var world = new GameWorld().NewGame();
            world.Cast();
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Catchable));
            world.Press("<Gamepad>/buttonSouth").Do("press <Gamepad>/leftStick 0 -1");
            Assert.True(world.WaitUntil(() => Fishing.CatchRythmBuildUp > 0.85f, 3));
            world.Press("<Gamepad>/buttonSouth");
            Assert.Equal(1, Stage);

            Assert.True(world.WaitUntil(() => Fishing.CatchBuildUp == 1f, 3));
            // Pressing 0.1 s after the build-up filled, not at the rhythm peak, drops the stage to
            // 0 with the fail cue and a red ring, its green channel checked to one decimal.
            world.Do("wait 0.1").Press("<Gamepad>/buttonSouth");
            Assert.Equal(0, Stage);
            Assert.Equal("fail cue", GameWorld.Get<AudioSource>("FishingCues").lastPlayedClip.name);
            Assert.Equal(Color.red.g, GameWorld.Get<Image>("RhythmRing").color.g, 1);

            Assert.True(world.WaitUntil(() => Fishing.CatchRythmBuildUp > 0.85f, 3));
            world.Press("<Gamepad>/buttonSouth");
            Assert.Equal(1, Stage);
            world.Do("release <Gamepad>/leftStick");
            var fish = GameWorld.Field<FishProperties>(Fishing, "fishProperties");
            // With the stick released the fish flees: after fleaTime plus 0.1 the stage falls to 0
            // but the fight goes on, and after another fleaTime the fish is lost.
            world.Do($"wait {fish.fleaTime + 0.1f}");
            Assert.Equal(0, Stage);
            Assert.Equal(FishingState.Catching, Fishing.FishingState);
            world.Do($"wait {fish.fleaTime}");
            Assert.Equal(FishingState.Idle, Fishing.FishingState);
            Assert.Empty(Inventory.FishItens);
        }

        [Fact]
        public void AfterTheLastStageTheFishLeapsAndTheBucketAimDecidesTheCatch()
        {
            using var world = new GameWorld().NewGame();
            world.Cast().FightToTheLastStage();
            Assert.Equal(FishingState.FinishAnimation, Fishing.FishingState);
            Assert.True(GameWorld.Object("Bucket").activeSelf);
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Finish));
            // Releasing the stick only after Finish lands the fish: its description's first line
            // shows, one fish is stored and a notification appears.
            world.Do("release <Gamepad>/leftStick", "wait 2");
            var fish = GameWorld.Field<FishProperties>(Fishing, "fishProperties");
            Assert.Contains(fish.GetDescription().Split('\n')[0], world.Screen());
            world.ConfirmDialog();
            Assert.Single(Inventory.FishItens);
            Assert.Contains("text Title: Fish caught", world.Screen());

            // Releasing before Finish makes the fish flee, and the inventory keeps its single
            // fish.
            world.Cast().FightToTheLastStage().Do("release <Gamepad>/leftStick");
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Finish));
            Assert.Contains("text DialogText: Fish fleed", world.Do("wait 2").Screen());
            world.ConfirmDialog();
            Assert.Single(Inventory.FishItens);
            Assert.Equal(FishingState.Idle, Fishing.FishingState);
        }

        [Fact]
        public void ThePoolShiftsWeightToTheFavouredRarityOnEachMissAndLogsATestRun()
        {
            // Built by hand instead of NewGame: cleared statics, a reset engine, an events object
            // and a pool whose fields are set by name.
            GameWorld.ClearGameStatics();
            Engine.Reset();
            var lines = new List<string>();
            Debug.logged += lines.Add;
            try
            {
                var data = new Example.GameData(new Example.Prefabs());
                new GameObject("Events").AddComponent<GameEvents>();
                var pool = new GameObject("Pool").AddComponent<FishPool>().Set("fishes", data.pool).Set("baitProperties", data.worm).Set("runTest", true);
                Engine.Frame();
                // With runTest set, one frame logs one line for each of the three species.
                Assert.Equal(3, lines.Count(l => l.StartsWith("Trout ") || l.StartsWith("Perch ") || l.StartsWith("Golden Carp ")));

                pool.SetBait(data.worm);
                Dictionary<RarityEnum, int> rarities = null;
                // A fixed seed makes the 200 picks repeatable.
                UnityEngine.Random.InitState(1);
                for (int i = 0; i < 200; i++)
                {
                    int common = GameWorld.Field<Dictionary<RarityEnum, int>>(pool, "rarities")[RarityEnum.common];
                    RarityEnum picked = pool.GetRandomFishItem().rarity;
                    rarities = GameWorld.Field<Dictionary<RarityEnum, int>>(pool, "rarities");
                    // A rare pick resets the common weight to 80; any other lowers it by
                    // increaseStep while that stays above 0, so a step of 5 would turn 80 into 75.
                    if (picked == RarityEnum.rare) Assert.Equal(80, rarities[RarityEnum.common]);
                    else if (common - data.worm.increaseStep > 0) Assert.Equal(common - data.worm.increaseStep, rarities[RarityEnum.common]);
                    Assert.Equal(100, rarities.Values.Sum());
                }
            }
            finally
            {
                // Unsubscribing in finally keeps the handler from outliving the test when an
                // assertion fails.
                Debug.logged -= lines.Add;
            }
        }

        [Fact]
        public void WithTheMouseInUseDraggingWithFireHeldAims()
        {
            using var world = new GameWorld().NewGame();
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.False(Cursor.visible);
            world.Cast();
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Catchable));
            // Holding the left button while moving from y 500 to 300 gives the aim direction (0,
            // -1), shows the aim cursor and confines the cursor.
            world.Press("<Gamepad>/buttonSouth").Do("press <Mouse>/position 500 500", "wait 0.1", "press <Mouse>/leftButton", "wait 0.1", "press <Mouse>/position 500 300", "wait 0.1");
            var mouse = GameWorld.Get<MouseFishingController>("MouseAim");
            Assert.True(mouse.CanUseMouse);
            Assert.Equal(new Vector2(0, -1), mouse.inputDirection);
            Assert.True(GameWorld.Object("AimCursor").activeSelf);
            Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
            Assert.True(world.WaitUntil(() => Fishing.CatchBuildUp == 1f, 3));
        }

        [Fact]
        public void AWeakerRumbleDoesNotCutAStrongerOneAndMotorsStopAfterIt()
        {
            using var world = new GameWorld().NewGame();
            world.Press("<Gamepad>/select");
            var input = GameWorld.Get<InputHandler>("GameSystems");
            input.AddRumble(0.5f, 0.9f);
            input.AddRumble(0.1f, 0.3f);
            // The weaker call must not lower the 0.9 level; the waits at 0.3 and 0.6 s fall either
            // side of 0.5, when the motor reads 0.9 and then 0.
            Assert.Equal(0.9f, Gamepad.current.highFrequencyMotor);
            world.Do("wait 0.3");
            Assert.Equal(0.9f, Gamepad.current.highFrequencyMotor);
            world.Do("wait 0.3");
            Assert.Equal(0f, Gamepad.current.highFrequencyMotor);
        }

        [Fact]
        public void TheLineHangsBetweenTheRodTipAndTheFloat()
        {
            using var world = new GameWorld().NewGame();
            var line = GameWorld.Get<LineRenderer>("FishingLine");
            Transform tip = GameWorld.Object("RodTip").transform, waterFloat = GameWorld.Object("WaterFloat").transform;
            world.Cast();
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Baiting));
            world.Do("wait 1");
            // Nine points run from the rod tip to the float, the middle one within 1 of the
            // straight midpoint, with z rising along the line.
            Assert.Equal(9, line.positionCount);
            Assert.True(Vector3.Distance(line.GetPosition(0), tip.position) < 0.1f);
            Assert.True(Vector3.Distance(line.GetPosition(8), waterFloat.position) < 0.1f);
            Vector3 middle = (line.GetPosition(0) + line.GetPosition(8)) / 2;
            Assert.True(Vector3.Distance(line.GetPosition(4), middle) < 1f);
            for (int i = 1; i < 9; i++) Assert.True(line.GetPosition(i).z > line.GetPosition(i - 1).z);
        }

        [Fact]
        public void TheCatchAndRhythmRingsScaleWithTheirMeters()
        {
            using var world = new GameWorld().NewGame();
            Transform catchRing = GameWorld.Object("CatchRing").transform, rhythmRing = GameWorld.Object("RhythmRing").transform;
            Assert.Equal(0.5f, catchRing.localScale.x, 2);
            world.Cast();
            Assert.True(world.WaitUntil(() => Fishing.FishingState == FishingState.Catchable));
            world.Press("<Gamepad>/buttonSouth").Do("press <Gamepad>/leftStick 0 -1");
            Assert.True(world.WaitUntil(() => Fishing.CatchRythmBuildUp > 0.5f, 3));
            Assert.Equal(1.5f, catchRing.localScale.x, 2);
            // The rhythm ring follows Lerp(0.5, 1.5, rhythm): a rhythm of 0.6 gives 1.1, checked
            // to one decimal.
            Assert.Equal(Mathf.Lerp(0.5f, 1.5f, Fishing.CatchRythmBuildUp), rhythmRing.localScale.x, 1);
        }
    }
}
