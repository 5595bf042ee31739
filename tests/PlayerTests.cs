using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        static PlayerController Player => GameWorld.Get<PlayerController>("Player");

        [Fact]
        public void RunningIsFasterOnlyWhileRunIsHeldAndStepsFollowIt()
        {
            using var world = new GameWorld().NewGame();
            var animator = GameWorld.Get<Animator>("Model");
            // Returns the x distance covered while the stick is held fully right for the given
            // time.
            float Walk(float seconds)
            {
                float start = Player.transform.position.x;
                world.Do("press <Gamepad>/leftStick 1 0", $"wait {seconds}");
                return Player.transform.position.x - start;
            }
            float walked = Walk(0.5f);
            Assert.True(animator.GetBool("walking"));
            world.Do("press <Keyboard>/leftShift");
            float ran = Walk(0.5f);
            // Running must cover more than 1.5 times the walking distance over the same 0.5 s.
            Assert.True(ran > walked * 1.5f);
            Assert.True(animator.GetBool("running") && !animator.GetBool("walking"));
            Assert.True(GameWorld.Get<ParticleSystem>("Dust").isPlaying);
            // OnStep is sent directly, so the step sounds play with the running pitch of 1.2 to
            // 1.4.
            world.Do("send Player OnStep");
            Assert.All(GameWorld.Object("Steps").GetComponents<AudioSource>(), s => Assert.InRange(s.lastPlayedPitch, 1.2f, 1.4f));

            world.Do("release <Keyboard>/leftShift");
            // After Shift is released, the speed returns to within 20% of the first walk.
            Assert.InRange(Walk(0.5f), walked * 0.8f, walked * 1.2f);
            Assert.False(GameWorld.Get<ParticleSystem>("Dust").isPlaying);
            world.Do("release <Gamepad>/leftStick", "wait 0.1");
            Assert.True(animator.GetBool("idle"));
        }

        [Fact]
        public void TheModelTurnsTowardTheStickRelativeToTheCameraYaw()
        {
            using var world = new GameWorld().NewGame();
            world.Do("press <Gamepad>/leftStick 1 0", "wait 1", "release <Gamepad>/leftStick");
            // With the starting camera, stick right (1, 0) turns the model to a yaw of about 90°.
            Assert.InRange(Player.PlayerModel.eulerAngles.y, 85f, 95f);

            world.Do("press <Gamepad>/rightStick 1 0", "wait 0.3", "release <Gamepad>/rightStick");
            float yaw = Camera.main.transform.eulerAngles.y;
            // The camera must end at least 20° from 0, or the next check would pass with an
            // unturned camera.
            Assert.InRange(yaw, 20f, 340f);
            world.Do("press <Gamepad>/leftStick 0 1", "wait 1", "release <Gamepad>/leftStick");
            // Stick forward is camera-relative, so the model ends within 5° of the camera's yaw.
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(Player.PlayerModel.eulerAngles.y, yaw)), 0f, 5f);
        }

        [Fact]
        public void TheCameraTurnsWithinItsPitchLimitsAndFollowsThePlayer()
        {
            using var world = new GameWorld().NewGame();
            Transform follow = GameWorld.Object("CameraFollow").transform;
            world.Do("press <Gamepad>/rightStick 0 1", "wait 2", "release <Gamepad>/rightStick");
            // Two seconds of stick up run into the upper pitch limit of 40°.
            Assert.InRange(follow.localEulerAngles.x, 39.9f, 40.01f);

            float yaw = follow.eulerAngles.y;
            world.Do("press <Mouse>/delta 5 0", "wait 0.2");
            // The mouse delta reaches the reader unscaled: a delta of 5 reads as 5.
            Assert.Equal(5f, GameWorld.Get<MouseInputReader>("CameraRig").mouseInput.x);
            world.Do("release <Mouse>/delta");
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, follow.eulerAngles.y)) > 1f);

            world.WalkTo(2, -1).Do("wait 1");
            Vector3 look = GameWorld.Object("CameraLookPoint").transform.position;
            // The look point follows the model in x and z to 3 decimals; only its height changes.
            Assert.Equal(Player.PlayerModel.position.x, look.x, 3);
            Assert.Equal(Player.PlayerModel.position.z, look.z, 3);
            float walkingHeight = look.y;
            // During a dialog, the look point rises more than 0.5 above its walking height.
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").Do("wait 2");
            Assert.True(GameWorld.Object("CameraLookPoint").transform.position.y > walkingHeight + 0.5f);
            world.ConfirmDialog().ConfirmDialog().Do("wait 2");

            float lookHeight = GameWorld.Object("CameraLookPoint").transform.position.y;
            world.Do("press <Gamepad>/rightStick 0 -1", "wait 3", "release <Gamepad>/rightStick");
            float top = follow.localEulerAngles.x;
            // Local angles wrap, so a pitch of -79° reads as 281°; holding down for 3 s reaches
            // that lower limit.
            Assert.True(top >= 280.99f, $"pitch {top}");
            // At the lower limit, the camera switches to its offset and the look point rises
            // again.
            Assert.True(GameWorld.Field<bool>(GameWorld.Get<CameraMovement>("CameraRig"), "cameraIsOnOffset"));
            Assert.True(GameWorld.Object("CameraLookPoint").transform.position.y > lookHeight + 0.5f);
        }

        [Fact]
        public void TheHeadLooksAtTheNearestInteractableAndRestsOtherwise()
        {
            using var world = new GameWorld().NewGame();
            var aim = GameWorld.Get<UnityEngine.Animations.Rigging.MultiAimConstraint>("HeadAim");
            world.WalkTo(-8, -1.5f).Do("wait 1");
            Assert.True(Vector3.Distance(GameWorld.Object("HeadLookTarget").transform.position, GameWorld.Object("Shopkeeper").transform.position) < 0.5f);
            Assert.True(aim.weight > 0.9f);
            // A brief press turns the model away from the shopkeeper, and 3 s lets the aim weight
            // fall below 0.1.
            world.WalkTo(0, 0).Do("press <Gamepad>/leftStick 0 1", "wait 0.1", "release <Gamepad>/leftStick", "wait 3");
            Assert.True(aim.weight < 0.1f);
        }

        [Fact]
        public void WalkingIntoTheBoatPushesIt()
        {
            using var world = new GameWorld().NewGame();
            Vector3 boat = GameWorld.Object("Boat").transform.position;
            // Walking back into the boat moves it more than 0.1 toward -z, while the player stays
            // on the near side.
            world.Do("press <Gamepad>/leftStick 0 -1", "wait 2", "release <Gamepad>/leftStick", "wait 0.5");
            Assert.True(GameWorld.Object("Boat").transform.position.z < boat.z - 0.1f);
            Assert.True(Player.transform.position.z > boat.z);
        }

        [Fact]
        public void TheFeetStandOnTheGroundBesideTheBody()
        {
            using var world = new GameWorld().NewGame();
            world.WalkTo(3, -1);
            Transform right = GameWorld.Object("RightFoot").transform, left = GameWorld.Object("LeftFoot").transform;
            // Both feet rest at ground height 0, to 3 decimals.
            Assert.Equal(0f, right.position.y, 3);
            Assert.Equal(0f, left.position.y, 3);
            Assert.True(Vector3.Distance(right.position, left.position) > 0.3f);
            Assert.True(Vector3.Distance(right.position, Player.transform.position) < 0.5f);
        }

        [Fact]
        public void TextsShowTheGlyphsOfTheDeviceInUse()
        {
            using var world = new GameWorld().NewGame();
            var hint = GameWorld.Get<TMPro.TMP_Text>("Hint");
            world.Press("<Keyboard>/h");
            Assert.Equal("Keyboard and mouse glyphs", hint.spriteAsset.name);
            // Any gamepad input switches the sprite asset, not only stick movement.
            world.Press("<Gamepad>/select");
            Assert.Equal("Gamepad glyphs", hint.spriteAsset.name);
        }

        [Fact]
        public void UiSubmitFollowsWhetherTheMouseCanBeUsed()
        {
            using var world = new GameWorld().NewGame();
            var module = GameWorld.Get<InputSystemUIInputModule>("EventSystem");
            var controller = GameWorld.Get<InputSystemController>("EventSystem");
            // Opening the inventory enables the mouse, which swaps the module's submit action to
            // the pad variant; closing it swaps back and locks the cursor.
            world.Press("<Keyboard>/i");
            Assert.Equal("UI/SubmitPad", module.submit.name);
            Assert.Same(GameWorld.Field<InputActionReference>(controller, "inputReferenceWithMouseEnabled"), module.submit);
            world.Press("<Keyboard>/i");
            Assert.Equal("UI/Submit", module.submit.name);
            Assert.Same(GameWorld.Field<InputActionReference>(controller, "inputReferenceWithMouseDisabled"), module.submit);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

            // With the mouse disabled, Enter submits the dialog, which advances the giver's stage
            // to 1.
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").SkipTyping().Press("<Keyboard>/enter").SkipTyping().Press("<Keyboard>/enter");
            Assert.Equal(1, GameWorld.Get<DialogCharacter>("MissionGiver").CurDialogStage);
        }

        [Fact]
        public void APondFishHeadingIntoAWallTurnsBack()
        {
            using var world = new GameWorld().NewGame();
            Transform fish = GameWorld.Object("PondFish1").transform;
            // The fish starts 0.3 from the x = 30 edge, facing +x, with its angle pinned at 90 and
            // no random turns, so only wall avoidance can turn it.
            fish.position = new Vector3(29.7f, fish.position.y, 20);
            fish.rotation = Quaternion.Euler(0, 90, 0);
            fish.GetComponent<FishSwimMovement>().Set("targetAngle", 90f).Set("angle", 90f).Set("nextDirectionRate", 0f);
            float wallTime = 0;
            // This runs up to 20 s in 0.1 s steps; wallTime counts unbroken time past x = 29.3 and
            // resets once the fish leaves, so a failure means 5 s against the wall.
            for (int i = 0; i < 200 && wallTime < 5; i++)
            {
                world.Do("wait 0.1");
                wallTime = fish.position.x > 29.3f ? wallTime + 0.1f : 0;
            }
            Assert.True(wallTime < 5, $"{fish.position}");
        }

        [Fact]
        public void PondFishSwimAndStayInTheirWaterAndTheFloatBobs()
        {
            using var world = new GameWorld().NewGame();
            var fish = Enumerable.Range(1, 3).Select(i => GameWorld.Object("PondFish" + i).transform).ToArray();
            Vector3[] start = fish.Select(f => f.position).ToArray();
            world.Do("wait 60");
            // The pond's water spans z 4 to 34 and x -30 to 30.
            Assert.All(fish, f => Assert.InRange(f.position.z, 4f, 34f));
            Assert.All(fish, f => Assert.InRange(f.position.x, -30f, 30f));
            // Each fish must move more than 1 unit in 60 s.
            Assert.True(fish.Select((f, i) => Vector3.Distance(f.position, start[i])).All(d => d > 1f));

            world.Cast();
            Assert.True(world.WaitUntil(() => GameWorld.Fishing.FishingState == FishingState.Baiting));
            float low = float.MaxValue, high = float.MinValue;
            // 20 samples × 0.05 s cover one second of bobbing.
            for (int i = 0; i < 20; i++)
            {
                world.Do("wait 0.05");
                float y = GameWorld.Object("WaterFloat").transform.position.y;
                low = Mathf.Min(low, y);
                high = Mathf.Max(high, y);
            }
            Assert.True(low < 0.05f && high > -0.5f && high > low, $"{low} {high}");
            Assert.True(Vector3.Distance(GameWorld.Object("FloatCameraModel").transform.position, GameWorld.Object("FloatCamera").transform.position) < 1f);
        }
    }
}
