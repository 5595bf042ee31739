/*
 * Assembles the whole playable scene from code in a single Build call. It first creates Prefabs
 * and the GameData assets, then adds GameObjects and components section by section, connecting
 * them through chained Set calls that return the component. Objects made early are handed to
 * components made later, so the order of sections matters. For example, the water object is
 * created in the camera section because FloatCameraController needs its OceanManager, and it gets
 * its collider, tag and layer only in the world section. Layers set on objects must match the Mask
 * values given to the components that test for them.
 */
using System.Collections.Generic;
using Cinemachine;
using DistantLands.Cozy;
using SimpleAudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Animations.Rigging;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static Example.SceneTools;

namespace Example
{
    /// <summary>
    /// Builds the GAME scene in code, as the editor would have laid it out: the player with rod,
    /// float, line, bucket and rigs; the fishing, inventory, store, dialog, mission, save, time,
    /// tournament and tutorial systems; the HUD and menus; the world with ground, water, boat, NPCs
    /// and swimming fish. Engine scenes are not written, so this is where the scene lives.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            // GameData takes the prefab models for its fish and baits, so prefabs must exist
            // before data.
            var prefabs = new Prefabs();
            var data = new GameData(prefabs);
            // This empty mixer is later handed to AudioController as its general mixer.
            var mixer = ScriptableObject.CreateInstance<AudioMixer>();

            // UI input: the event system with its module, and the controller that swaps its submit action.
            GameObject eventSystem = Obj("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            // submit answers both Enter and the gamepad south button, while submitPad answers only
            // the gamepad. The controller below gets submitPad for the mouse-enabled case and
            // submit for the mouse-disabled case. The module starts out on submit.
            var submit = InputActionReference.Create(Enabled(new InputAction("UI/Submit", InputActionType.Button, "<Keyboard>/enter", "<Gamepad>/buttonSouth")));
            var submitPad = InputActionReference.Create(Enabled(new InputAction("UI/SubmitPad", InputActionType.Button, "<Gamepad>/buttonSouth")));
            // Navigation reads the gamepad d-pad plus an arrow-key composite.
            var navigate = InputActionReference.Create(Enabled(new InputAction("UI/Navigate", InputActionType.Value, "<Gamepad>/dpad")
                .AddComposite("<Keyboard>/upArrow", "<Keyboard>/downArrow", "<Keyboard>/leftArrow", "<Keyboard>/rightArrow")));
            var module = eventSystem.AddComponent<InputSystemUIInputModule>();
            module.submit = submit;
            module.move = navigate;
            eventSystem.AddComponent<InputSystemController>()
                .Set("inputActions", ScriptableObject.CreateInstance<InputActionAsset>())
                .Set("inputReferenceWithMouseEnabled", submitPad).Set("inputReferenceWithMouseDisabled", submit)
                .Set("inputUIModule", module);

            // Systems
            GameObject systems = Obj("GameSystems");
            systems.AddComponent<InputHandler>();
            // Receives the pool GameData filled through its Fish calls, with the worm as the
            // starting bait; the test run is switched off.
            var fishPool = systems.AddComponent<FishPool>().Set("fishes", data.pool).Set("baitProperties", data.worm).Set("runTest", false);
            // The worm is the default bait, matching the worm sprite the HUD bait image starts
            // with below.
            systems.AddComponent<BaitController>().Set("baitPropertyList", new List<BaitProperties> { data.worm, data.shrimp }).Set("defaultBait", data.worm);
            // Only the four talking characters are listed here; the two rivals go to the
            // tournament instead.
            var missionController = systems.AddComponent<MissionController>()
                .Set("missions", new[] { data.troutMission })
                .Set("characters", new[] { data.shopkeeper, data.missionGiver, data.guide, data.host });
            systems.AddComponent<SaveController>();
            systems.AddComponent<TimeController>();
            var clockController = systems.AddComponent<ClockController>();
            // Runs 60-minute tournaments over 3 days and shares the ClockController instance added
            // just above.
            systems.AddComponent<TournamentController>()
                .Set("tournamentDurationMinutes", 60f).Set("tournamentDays", 3)
                .Set("clockController", clockController).Set("contestants", new[] { data.rivalAnn, data.rivalBob });
            systems.AddComponent<LimitFrameRate>().Set("targetFrameRate", 60);
            systems.AddComponent<FishingGamepadFeedback>();
            // The music Manager is a child of the systems object, and the cue controller below is
            // given this same manager.
            var music = Obj("Music", systems.transform).AddComponent<Manager>();
            GameObject cueAudio = Obj("FishingCues", systems.transform);
            // The cue controller plays through its own AudioSource, added to the same FishingCues
            // object.
            cueAudio.AddComponent<AudioCueController>()
                .Set("manager", music).Set("baseAudioSource", cueAudio.AddComponent<AudioSource>())
                .Set("fishingFailedAudioClip", new AudioClip { name = "fail cue" })
                .Set("fishingSuccessAudioClip", new AudioClip { name = "success cue" });
            GameObject ambience = Obj("Ambience");
            ambience.AddComponent<AudioSource>().clip = new AudioClip { name = "waves" };
            ambience.AddComponent<SingleInstance>();

            // The player
            GameObject player = Obj("Player", null, new Vector3(0, 0, 0));
            // Tagged "Player" so code that looks the player up by tag can find it.
            player.tag = "Player";
            var controller = player.AddComponent<CharacterController>();
            // With the centre at y 1 and a height of 2, the capsule spans y 0 to 2 above the
            // player's origin, so the origin sits at the feet.
            controller.center = new Vector3(0, 1, 0);
            controller.height = 2;
            controller.radius = 0.4f;
            Transform model = Obj("Model", player.transform).transform;
            var animator = model.gameObject.AddComponent<Animator>();
            animator.SetBool("idle", true);
            // This one PlayerController instance is shared by movement, the bucket, the fishing
            // direction, the head look, camera movement, Fishing and FishInventory.
            var playerController = player.AddComponent<PlayerController>().Set("playerModel", model).Set("rotationSpeed", 0.1f).Set("playerAnimatior", animator);
            // Mask(GroundLayer) must name the same layer the Ground object is given in the world
            // section; otherwise the ground check finds nothing.
            player.AddComponent<Movement3D>()
                .Set("characterController", controller).Set("playerController", playerController)
                .Set("speed", 4f).Set("runningSpeed", 8f).Set("gravity", -20f).Set("groundLayer", Mask(GroundLayer));
            player.AddComponent<StepAudioInterceptor>();
            GameObject steps = Obj("Steps", model);
            steps.AddComponent<AudioSource>().clip = new AudioClip { name = "step left" };
            steps.AddComponent<AudioSource>().clip = new AudioClip { name = "step right" };
            steps.AddComponent<RandomPichAudioSource>().Set("pitchModifierRange", new Vector2(0.9f, 1.1f));
            // The walking pitch range of 0.9 to 1.1 sits wholly below the running range of 1.2 to
            // 1.4, so running steps play higher.
            steps.AddComponent<StepAudioController>().Set("walkStepPitchRange", new Vector2(0.9f, 1.1f)).Set("runStepPitchRange", new Vector2(1.2f, 1.4f));
            var dust = Obj("Dust", model, new Vector3(0, 0.1f, -0.3f)).AddComponent<ParticleSystem>();
            Obj("RunningEffects", player.transform).AddComponent<RunningEffectsController>().Set("runningParticleSystem", dust).Set("dustEffectSpeedThreshold", 0.5f);
            GameObject feet = Obj("Feet", model, new Vector3(0, 0.5f, 0));
            // The foot targets are created without a parent at x = ±0.2, matching footSpacing 0.2.
            // They do not move with the model's transform.
            feet.AddComponent<IKFootSolver>()
                .Set("footSpacing", 0.2f).Set("rFoot", Obj("RightFoot", null, new Vector3(0.2f, 0, 0)).transform)
                .Set("lFoot", Obj("LeftFoot", null, new Vector3(-0.2f, 0, 0)).transform)
                .Set("terrainLayer", Mask(GroundLayer)).Set("stepSize", 0.3f).Set("stepSpeed", 5f);
            // Created without a parent, at head height 1.6 and 1 unit ahead of the origin.
            Transform headLook = Obj("HeadLookTarget", null, new Vector3(0, 1.6f, 1)).transform;
            Transform reactionsPoint = Obj("ReactionsTrackingPoint", model, new Vector3(0, 2.2f, 0)).transform;
            var lantern = Obj("FishingLantern", model, new Vector3(0.3f, 1.2f, 0.3f));
            // The light starts dark at intensity 0, and FishingManagedLight is given 1.5 as its
            // target.
            lantern.AddComponent<Light>().intensity = 0;
            lantern.AddComponent<FishingManagedLight>().Set("targetIntencity", 1.5f).Set("alwaysUpdate", true);

            // Rod, rig and bucket
            Transform rod = Obj("FishingRod", model, new Vector3(0.3f, 1f, 0.2f)).transform;
            // The tip is 1 up and 1 forward of the rod. The bait holder, the line's start, the
            // float's rest anchor and the fishing start point all use it.
            Transform rodTip = Obj("RodTip", rod, new Vector3(0, 1f, 1f)).transform;
            Obj("BaitHolder", rodTip).AddComponent<BaitDisplayController>();
            // The rest position repeats the rod's own local offset. The fishing position sits
            // higher and further forward, at y 1.2 and z 0.5.
            Transform rodRest = Obj("RodRestPosition", model, new Vector3(0.3f, 1f, 0.2f)).transform;
            Transform rodFishing = Obj("RodFishingPosition", model, new Vector3(0.3f, 1.2f, 0.5f)).transform;
            GameObject rig = Obj("Rig", model);
            var rigBuilder = rig.AddComponent<RigBuilder>();
            // The head and body aims start at weight 0. All four constraints hang under the single
            // RigBuilder that the rod and head-look controllers receive.
            var headAim = Obj("HeadAim", rig.transform).AddComponent<MultiAimConstraint>();
            headAim.weight = 0;
            var rodChain = Obj("RodChain", rig.transform).AddComponent<ChainIKConstraint>();
            var bodyAim = Obj("BodyAim", rig.transform).AddComponent<MultiAimConstraint>();
            bodyAim.weight = 0;
            var leftArm = Obj("LeftArmChain", rig.transform).AddComponent<ChainIKConstraint>();
            var rightArm = Obj("RightArmChain", rig.transform).AddComponent<ChainIKConstraint>();
            // The bucket starts 1.5 ahead at height 1, which matches the radius 1.5 and
            // bucketHeight 1 given to BucketDirectionController. BucketEnd is the landing point
            // for caught fish.
            GameObject bucket = Obj("Bucket", null, new Vector3(0, 1, 1.5f), false);
            Transform bucketEnd = Obj("BucketEnd", bucket.transform, new Vector3(0, 0.3f, 0)).transform;
            Obj("BucketDirection", player.transform).AddComponent<BucketDirectionController>()
                .Set("bucket", bucket.transform).Set("playerController", playerController).Set("speed", 5f)
                .Set("chainConstraints", new Object[] { leftArm, rightArm }).Set("radius", 1.5f).Set("bucketHeight", 1f);

            // The float on the rod and the float that is thrown
            GameObject restFloat = Obj("RestFloat", null, rodTip.position);
            // A kinematic body with no gravity serves as the fixed anchor that the thrown float's
            // spring hangs from.
            var restBody = restFloat.AddComponent<Rigidbody>();
            restBody.isKinematic = true;
            restBody.useGravity = false;
            GameObject restFloatModel = Obj("FloatModel", restFloat.transform);
            restFloat.AddComponent<FishingFloat>().Set("restPosition", rodTip).Set("modelContainer", restFloatModel.transform).Set("rb", restBody);

            // rodTip.position is read once, when this line runs; afterwards the float is tied to
            // the tip only through the spring and the components.
            GameObject waterFloat = Obj("WaterFloat", null, rodTip.position);
            var floatBody = waterFloat.AddComponent<Rigidbody>();
            floatBody.isKinematic = true;
            var floatCollider = waterFloat.AddComponent<SphereCollider>();
            floatCollider.radius = 0.1f;
            floatCollider.isTrigger = true;
            // Connecting to restBody makes the thrown float swing on a spring from the anchor at
            // the rod tip.
            var spring = waterFloat.AddComponent<SpringJoint>();
            spring.connectedBody = restBody;
            GameObject floatContainer = Obj("FloatContainer", waterFloat.transform, null, false);
            Transform floatPoint = Obj("FloatPoint", waterFloat.transform).transform;
            Transform pullPoint = Obj("PullForcePosition", waterFloat.transform, new Vector3(0, 0.1f, 0)).transform;
            GameObject ripple = Obj("Ripple", waterFloat.transform);
            var rippleController = ripple.AddComponent<RippleEffectController>().Set("sys", ripple.AddComponent<ParticleSystem>());
            var floatAudio = waterFloat.AddComponent<AudioSource>();
            floatAudio.clip = new AudioClip { name = "float plop" };
            // waterHeight 0 matches the top of the water trigger built later, whose box spans y −4
            // to 0. ForceMode.VelocityChange applies the force 120 as a velocity change regardless
            // of mass. Drag is 4 under water against 0 in air.
            waterFloat.AddComponent<WaterFloat>()
                .Set("rb", floatBody).Set("springJoint", spring).Set("floatContainer", floatContainer)
                .Set("floatPoints", new[] { new FloatPoint { transform = floatPoint, floatOffset = 0 } })
                .Set("force", 120f).Set("underWaterDrag", 4f).Set("underWaterAngularDrag", 1f).Set("airDrag", 0f).Set("airAngularDrag", 0.05f)
                .Set("waterHeight", 0f).Set("forceMode", ForceMode.VelocityChange).Set("pullForcePosition", pullPoint)
                .Set("rippleEffectController", rippleController).Set("waterLayer", Mask(WaterLayer)).Set("audioSource", floatAudio);
            GameObject splash = Obj("Splash", waterFloat.transform);
            splash.AddComponent<SplashEffectController>().Set("splashEffect", splash.AddComponent<ParticleSystem>());

            // The cable draws 8 segments from the rod tip to the thrown float. Its slack is 1
            // while baiting and 0.95 while catching.
            GameObject line = Obj("FishingLine");
            line.AddComponent<LineRenderer>();
            line.AddComponent<CableComponent>()
                .Set("cableLength", 1f).Set("totalSegments", 8).Set("cableWidth", 0.02f).Set("verletIterations", 1).Set("solverIterations", 2)
                .Set("slackBaiting", 1f).Set("slackCatching", 0.95f)
                .Set("startPoint", rodTip).Set("restPosition", rodTip).Set("endPoint", waterFloat.transform)
                .Set("cableMaterial", new Material { name = "line" });

            // Rod tension goes from 0.3 when idle to 0.6 while charging and 1 while catching. The
            // rod tilts to −60° on x while charging and to 30° on the throw.
            Obj("FishingRodPosition", player.transform).AddComponent<FishingRodPositionController>()
                .Set("fishingRod", rod).Set("fishingPosition", rodFishing).Set("restPosition", rodRest)
                .Set("chainIKConstraint", rodChain).Set("fishingTarget", waterFloat.transform).Set("rigBuilder", rigBuilder)
                .Set("tensionTransitionSpeed", 5f).Set("baseTransitionSpeed", 5).Set("throwingTransitionSpeed", 15)
                .Set("tensionOnIdle", 0.3f).Set("tensionOnCatching", 1f).Set("tensionOnCharging", 0.6f)
                .Set("idleRotation", Vector3.zero).Set("chargingRotation", new Vector3(-60, 0, 0)).Set("throwingRotation", new Vector3(30, 0, 0));
            // Both aim points sit 1 unit up inside the model, matching the constraint's height of
            // 1.
            Transform aimTarget = Obj("AimTarget", model, new Vector3(0, 1, 0)).transform;
            Transform rodAim = Obj("RodAim", model, new Vector3(0, 1, 0)).transform;
            Obj("FishingDirection", player.transform).AddComponent<FishingDirectionConstraint>()
                .Set("target", aimTarget).Set("height", 1f).Set("radius", 1f).Set("playerController", playerController)
                .Set("multiAimConstraint", bodyAim).Set("transitionSpeed", 5f).Set("fishingRod", rodAim).Set("defaultPosition", rodRest);

            // Fishing
            var fishMovement = Obj("FishMovement").AddComponent<FishMovement>();
            // CaughtFish is the single projectile that FishCaughtMotion moves and that the
            // head-look rig tracks as fishCaughtTarget.
            Transform projectile = Obj("CaughtFish").transform;
            GameObject catchGroup = Obj("CatchTargetGroup");
            var targetGroup = catchGroup.AddComponent<CinemachineTargetGroup>();
            GameObject landing = Obj("LandingIndicator", null, null, false);
            // Throws the caught fish in an arc from the water float to BucketEnd at 45° and speed
            // 5, framing it with the Cinemachine target group.
            var fishCaughtMotion = Obj("FishCaughtMotion").AddComponent<FishCaughtMotion>()
                .Set("startingPosition", waterFloat.transform).Set("projectile", projectile).Set("firingAngle", 45f).Set("velocity", 5f)
                .Set("endPosition", bucketEnd).Set("cameraTargetGroup", targetGroup).Set("endPositionIndicator", landing.transform);
            // Fishing starts with trout as its fish, and throw force ranges from 5 to 15.
            // fishCaughtMotion, fishMovement and the bucket must be built before this call.
            var fishing = Obj("Fishing").AddComponent<Fishing>()
                .Set("playerController", playerController).Set("fishCaughtMotion", fishCaughtMotion).Set("fishMovement", fishMovement)
                .Set("fishProperties", data.trout).Set("pullSpeed", 2f).Set("startingPosition", rodTip)
                .Set("minThrowForce", 5f).Set("maxThrowForce", 15f).Set("forceBuildUpRate", 10f).Set("maxTimeInThrowState", 5f)
                .Set("throwAngle", 0.5f).Set("floatPosition", 0f).Set("bucket", bucket.transform);
            // Mask(InteractableLayer) must match the layer Npc gives each NPC, so NPCs inside the
            // vision box can be looked at.
            var headRig = Obj("HeadLook", player.transform).AddComponent<AnimationConstraintsController>()
                .Set("multiAimConstraint", headAim).Set("fishingTarget", waterFloat.transform).Set("fishCaughtTarget", projectile)
                .Set("rig", rigBuilder).Set("visionBox", new Vector3(1.5f, 1f, 2f)).Set("interactableLayer", Mask(InteractableLayer))
                .Set("playerController", playerController).Set("headLookConstraint", headLook).Set("speed", 5f).Set("restDistance", 0.1f)
                .Set("reactionsTrackingPoint", reactionsPoint);

            // Cameras
            GameObject follow = Obj("CameraFollow", player.transform, new Vector3(0, 1.5f, 0));
            // The main camera hangs under the follow point at an offset of (0, 1.5, −6), and the
            // follow point is itself a child of the player.
            GameObject mainCamera = Obj("Main Camera", follow.transform, new Vector3(0, 1.5f, -6));
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            var brain = mainCamera.AddComponent<CinemachineBrain>();
            mainCamera.AddComponent<CameraSetup>();
            GameObject rigObject = Obj("CameraRig");
            // WalkingCamera is the only virtual camera created with active set to true; all the
            // others pass false.
            GameObject walkingCamera = VirtualCamera("WalkingCamera", rigObject.transform, true);
            var cameraLookPoint = Obj("CameraLookPoint", rigObject.transform).transform;
            var cameraPosition = Obj("CameraPosition", rigObject.transform).transform;
            rigObject.AddComponent<CameraMovement>()
                .Set("rotationPower", 3f).Set("rotationLerp", 0.5f).Set("rotationPowerMouse", 0.2f).Set("rotationLerpMouse", 0.5f)
                .Set("maxRotationY", 281f).Set("minRotationY", 40f).Set("rotationPowerBlend", 0.5f)
                .Set("playerController", playerController).Set("virtualCamera", walkingCamera.GetComponent<CinemachineVirtualCamera>())
                .Set("brainCamera", brain).Set("minPowerScale", 0.2f).Set("cameraLookPoint", cameraLookPoint).Set("cameraPosition", cameraPosition)
                .Set("maxCameraMovement", 2f).Set("dialogCameraHeight", 1f).Set("cameraTransitionSpeed", 3f).Set("cameraFollowSpeed", 5f)
                .Set("cameraLookSpeed", 5f).Set("cameraLookPointDefaultPosition", new Vector3(0, 1.5f, 0)).Set("followTransform", follow);
            rigObject.AddComponent<MouseInputReader>();
            // The left and right fishing cameras are kept in variables because
            // FishingZoomController also needs their CinemachineVirtualCamera components.
            GameObject fishingLeft = VirtualCamera("FishingCameraLeft", rigObject.transform, false);
            GameObject fishingRight = VirtualCamera("FishingCameraRight", rigObject.transform, false);
            GameObject floatCameraDisplay = VirtualCamera("FloatCameraDisplay", rigObject.transform, false);
            // The remaining virtual cameras are created inline here, since only CameraController
            // refers to them.
            rigObject.AddComponent<CameraController>()
                .Set("walkingCamera", walkingCamera).Set("baitingCamera", VirtualCamera("BaitingCamera", rigObject.transform, false))
                .Set("fishingCameraLeft", fishingLeft).Set("fishingCameraRight", fishingRight)
                .Set("secondCameraView", VirtualCamera("SecondCameraView", rigObject.transform, false))
                .Set("fishingFloatCameraDisplay", floatCameraDisplay)
                .Set("fishBeingCaughtCamera", VirtualCamera("FishBeingCaughtCamera", rigObject.transform, false))
                .Set("throwCamera", VirtualCamera("ThrowCamera", rigObject.transform, false))
                .Set("reactionCamera", VirtualCamera("ReactionCamera", rigObject.transform, false))
                .Set("bucketCatchCamera", VirtualCamera("BucketCatchCamera", rigObject.transform, false));
            // Zoom framing on the two fishing cameras stays between 0.6 and 1.5, starting at 0.8.
            rigObject.AddComponent<FishingZoomController>()
                .Set("cinemachineCameras", new[] { fishingLeft.GetComponent<CinemachineVirtualCamera>(), fishingRight.GetComponent<CinemachineVirtualCamera>() })
                .Set("fishing", fishing).Set("maxFramingSize", 1.5f).Set("minFramingSize", 0.6f).Set("defaultFramingSize", 0.8f).Set("speed", 1f);

            // Created without a parent, so only the FollowTarget below moves it, not the camera
            // rig.
            GameObject floatCamera = VirtualCamera("FloatCamera", null, false);
            GameObject floatCameraFollow = Obj("FloatCameraFollow");
            // Keeps the float camera 1 up and 2 back from the water float, facing it with
            // smoothness 0.3.
            var floatFollow = floatCameraFollow.AddComponent<FollowTarget>()
                .Set("target", waterFloat.transform).Set("lookTarget", waterFloat.transform).Set("offset", new Vector3(0, 1, -2)).Set("updateRate", 0f)
                .Set("audioFollowers", new AudioFollower[0]).Set("particleFollowers", new ParticleFollower[0])
                .Set("transformFollowers", new[] { new Follower { transform = floatCamera.transform, smoothness = 0.3f, isFacingTarget = true } });
            // Created here, ahead of the world section, because FloatCameraController needs its
            // OceanManager.
            var ocean = Obj("Water", null, new Vector3(0, 0, 19));
            var oceanManager = ocean.AddComponent<OceanManager>();
            floatCameraFollow.AddComponent<FloatCameraController>()
                .Set("fishingFloatCamera", floatCamera.transform).Set("floatPosition", waterFloat.transform).Set("floatCamera", floatCamera)
                .Set("followTarget", floatFollow).Set("oceanManager", oceanManager).Set("floatOffset", new Vector2(2, 1));
            GameObject floatCamModel = Obj("FloatCameraModel", null, null, false);
            var modelParticles = Obj("Bubbles", floatCamModel.transform).AddComponent<ParticleSystem>();
            GameObject modelFollowObject = Obj("FloatModelFollow");
            // Keeps the float camera model and its bubble particles 5 units above the player
            // model.
            var modelFollow = modelFollowObject.AddComponent<FollowTarget>()
                .Set("target", model).Set("lookTarget", model).Set("offset", Vector3.up * 5f).Set("updateRate", 0f)
                .Set("audioFollowers", new AudioFollower[0])
                .Set("particleFollowers", new[] { new ParticleFollower { transform = modelParticles.transform, ps = modelParticles, smoothness = 1f, targetActiveStatus = true } })
                .Set("transformFollowers", new[] { new Follower { transform = floatCamModel.transform, smoothness = 0.5f } });
            modelFollowObject.AddComponent<FloatCameraModelController>()
                .Set("floatCamModel", floatCamModel).Set("fishingFloatModelFollowTarget", modelFollow).Set("floatCamera", floatCamera.transform);

            // World reaction marker that faces the camera
            GameObject reactionWorld = Obj("ReactionWorld", model, new Vector3(0, 2.5f, 0));
            GameObject reactionWorldContainer = Obj("Container", reactionWorld.transform, null, false);
            // The LookAtConstraint turns the marker toward the camera.
            reactionWorld.AddComponent<ReactionControllerGO>()
                .Set("reactionAnimator", reactionWorldContainer.AddComponent<Animator>()).Set("reactionContainer", reactionWorldContainer)
                .Set("constraint", reactionWorld.AddComponent<LookAtConstraint>());

            // Dialog system
            GameObject dialog = UI("Dialog");
            // The dialog content sits 300 units below the dialog canvas's origin.
            GameObject dialogContainer = UI("DialogContainer", dialog.transform, new Vector3(0, -300, 0), false);
            var nameText = Text("Name", dialogContainer.transform);
            var dialogText = Text("DialogText", dialogContainer.transform);
            var typer = Obj("DialogTyper", dialog.transform).AddComponent<TextDisplayDialog>().Set("text", dialogText).Set("inputString", "");
            GameObject portrait = UI("Portrait", dialog.transform, null, false);
            var portraitController = portrait.AddComponent<DialogPortraitController>()
                .Set("bodyImage", Image("Body", portrait.transform)).Set("faceImage", Image("Face", portrait.transform));
            GameObject confirmContainer = UI("ConfirmContainer", dialogContainer.transform);
            GameObject yesNoContainer = UI("YesNoContainer", dialogContainer.transform, null, false);
            GameObject branches = UI("Branches", dialogContainer.transform, null, false);
            var branchContainer = branches.AddComponent<BranchContainer>()
                .Set("branchDialogItemPrefab", prefabs.branchOption).Set("branchDialogContainer", branches).Set("pool", new List<BranchUIItem>());
            // dialogBox is added before the buttons because their click lambdas capture it. Those
            // lambdas run only on click, so dialogBox is configured afterwards.
            var dialogBox = dialog.AddComponent<DialogBox>();
            // OK and Yes both send true to PlayerInput; No sends false.
            var confirm = Button("ConfirmButton", confirmContainer.transform, "OK", () => dialogBox.PlayerInput(true));
            var yes = Button("YesButton", yesNoContainer.transform, "Yes", () => dialogBox.PlayerInput(true));
            var no = Button("NoButton", yesNoContainer.transform, "No", () => dialogBox.PlayerInput(false));
            // dialogs starts as an empty array. The name text, the typer and the three containers
            // built above are handed over here.
            dialogBox.Set("dialogs", new DialogItem[0]).Set("textController", typer).Set("dialogPortraitController", portraitController)
                .Set("text", nameText).Set("componentsContainer", (RectTransform)dialogContainer.transform)
                .Set("confirmContainer", confirmContainer).Set("yesNoContainer", yesNoContainer)
                .Set("confirmButton", confirm).Set("yesButton", yes).Set("noButton", no)
                .Set("contentMoveSpeed", 5f).Set("contentMovementCurve", Linear()).Set("branchContainer", branchContainer);
            dialog.AddComponent<DialogSystem>().Set("dialogBox", dialogBox);

            // HUD
            GameObject hud = UI("HUD");
            // HUD top starts 500 up and has a target position of (0, −100); HUD bottom starts 500
            // down.
            GameObject hudTop = UI("HUDTop", hud.transform, new Vector3(0, 500, 0));
            GameObject hudBottom = UI("HUDBottom", hud.transform, new Vector3(0, -500, 0));
            // The label object carries the controller, while a separate text shows the value,
            // starting at "0".
            Text("MoneyLabel", hudTop.transform, "Money").gameObject.AddComponent<MoneyDisplayController>()
                .Set("text", Text("Money", hudTop.transform, "0"));
            Text("ClockLabel", hudTop.transform, "Time").gameObject.AddComponent<ClockDisplayController>()
                .Set("text", Text("Clock", hudTop.transform, ""));
            var baitImage = Image("CurrentBait", hudBottom.transform, data.worm.sprite);
            baitImage.gameObject.AddComponent<BaitDisplayUIController>().Set("image", baitImage);
            hud.AddComponent<HUDController>()
                .Set("hudTop", (RectTransform)hudTop.transform).Set("hudTopTargetPosition", new Vector2(0, -100)).Set("hudBottom", (RectTransform)hudBottom.transform)
                .Set("speed", 2f).Set("pacing", Linear()).Set("hudFadeDelay", 3f);
            // The hint uses TMP sprite tags, which TextController maps to glyphs from the mouse or
            // gamepad sprite asset.
            var hint = Text("Hint", hudBottom.transform, "<sprite name=fire> Cast   <sprite name=interact> Talk");
            hint.gameObject.AddComponent<TextDisplay>().Set("text", hint);
            var fps = Text("FPS", hud.transform);
            fps.gameObject.AddComponent<FrameRateCounter>().Set("text", fps);
            GameObject indicators = UI("Indicators", hud.transform);
            // The catch ring's size ranges from 0.5 to 1.5. Errors flash red for 0.5 seconds
            // before returning to white.
            indicators.AddComponent<UIIndicatorController>()
                .Set("fishing", fishing).Set("catchingIndicator", Image("CatchRing", indicators.transform)).Set("catchingRythmIndicator", Image("RhythmRing", indicators.transform))
                .Set("maxCatchingIndicatorSize", 1.5f).Set("minCatchingIndicatorSize", 0.5f).Set("throwingIndicator", Image("ThrowFill", indicators.transform))
                .Set("alphaCurve", Linear()).Set("errorFeedbackColor", Color.red).Set("normalColor", Color.white).Set("errorFeedbackTime", 0.5f);
            GameObject reaction = UI("Reaction", hud.transform);
            GameObject reactionContainer = UI("ReactionContainer", reaction.transform, null, false);
            reaction.AddComponent<ReactionController>()
                .Set("reactionAnimator", reactionContainer.AddComponent<Animator>()).Set("reactionContainer", (RectTransform)reactionContainer.transform);
            GameObject mouse = UI("MouseAim", hud.transform);
            // The aim cursor moves within a radius of 50 around the AimOffset point.
            mouse.AddComponent<MouseFishingController>()
                .Set("radius", 50f).Set("crosshairTexture", new Texture2D { name = "crosshair" })
                .Set("cursor", Image("AimCursor", mouse.transform, Sprite("crosshair"))).Set("offSet", UI("AimOffset", mouse.transform).transform);
            var notifications = UI("Notifications", hud.transform);
            // Notifications spawn into this object and last 3 seconds unless given another
            // duration.
            notifications.AddComponent<NotificationController>()
                .Set("notificationItemPrefab", prefabs.notification).Set("notificationContainer", notifications).Set("defaultNotificationDuration", 3f);
            Obj("InputGlyphs").AddComponent<TextController>()
                .Set("mouseInputAsset", Glyphs("Keyboard and mouse glyphs")).Set("gamepadInputAsset", Glyphs("Gamepad glyphs"));

            // Inventory and store UI
            GameObject inventory = UI("Inventory");
            GameObject inventoryPanel = UI("InventoryPanel", inventory.transform, null, false);
            GameObject tabs = UI("Tabs", inventoryPanel.transform);
            // inventoryUI is added before the tab buttons because their handlers are method groups
            // bound to this instance.
            var inventoryUI = inventory.AddComponent<FishInventoryUI>();
            var fishTab = Button("FishTab", tabs.transform, "Fish", inventoryUI.ChangeInventoryToFish);
            var baitTab = Button("BaitTab", tabs.transform, "Baits", inventoryUI.ChangeInventoryToBait);
            // Each tab item refers back to the shared navigation, which holds both buttons in
            // Fish, Bait order.
            var tabNavigation = inventory.AddComponent<InventoryTabNavigation>().Set("buttons", new List<Button> { fishTab, baitTab }).Set("container", tabs);
            fishTab.gameObject.AddComponent<InventoryTabNavigationItem>().Set("button", fishTab).Set("inventoryTabNavigation", tabNavigation);
            baitTab.gameObject.AddComponent<InventoryTabNavigationItem>().Set("button", baitTab).Set("inventoryTabNavigation", tabNavigation);
            // A 400×300 viewport over 400×1200 content leaves 900 units of vertical scroll.
            GameObject list = UI("ItemList", inventoryPanel.transform);
            ((RectTransform)list.transform).sizeDelta = new Vector2(400, 300);
            GameObject items = UI("Items", list.transform);
            ((RectTransform)items.transform).sizeDelta = new Vector2(400, 1200);
            items.AddComponent<VerticalLayoutGroup>();
            var scroll = list.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)items.transform;
            // Given the same content rect and ScrollRect wired just above.
            list.AddComponent<InventoryItemContainer>().Set("rectTransform", (RectTransform)items.transform).Set("scrollRect", scroll).Set("scrollSpeed", 10f);
            GameObject description = UI("Description", inventoryPanel.transform);
            var descriptionController = description.AddComponent<InventoryDescriptionController>()
                .Set("nameText", Text("ItemName", description.transform)).Set("descText", Text("ItemDescription", description.transform))
                .Set("sizeText", Text("ItemValue", description.transform));
            GameObject storePanel = UI("StorePanel", inventoryPanel.transform, null, false);
            Text("TotalLabel", storePanel.transform, "Total").gameObject.AddComponent<StoreControllerUI>()
                .Set("totalPriceValue", Text("TotalPrice", storePanel.transform, "0"));
            // Confirm and Cancel call GameEvents directly rather than a component of the store
            // panel.
            Button("ConfirmStoreButton", storePanel.transform, "Confirm", GameEvents.OnTryToSellItens);
            Button("CancelStoreButton", storePanel.transform, "Cancel", GameEvents.OnCancelSell);
            // numberOfSlots is passed as the float 4f, and the Fish tab is set as the default.
            inventoryUI.Set("inventoryItemPrefab", prefabs.inventorySlot).Set("itensContainer", items).Set("numberOfSlots", 4f)
                .Set("inventoryContainer", inventoryPanel).Set("inventoryDescriptionController", descriptionController)
                .Set("defaultInventoryTab", InventoryTypeEnum.Fish).Set("storeContainer", storePanel);
            // The preview sits 50 units below the scene on PreviewLayer, with its camera 2 units
            // behind the pivot.
            GameObject preview = Obj("InventoryPreview", null, new Vector3(0, -50, 0));
            preview.layer = PreviewLayer;
            GameObject pivot = Obj("PreviewPivot", preview.transform);
            pivot.layer = PreviewLayer;
            GameObject previewCamera = Obj("PreviewCamera", preview.transform, new Vector3(0, 0, -2), false);
            previewCamera.AddComponent<Camera>();
            preview.AddComponent<InventoryItemDisplay>()
                .Set("itemTransform", pivot.transform).Set("curve", AnimationCurve.Constant(0, 1, 0.2f)).Set("rotationSpeed", 1f)
                .Set("curProgression", 0f).Set("curTarget", 1f).Set("rotationStep", 10f).Set("displayCamera", previewCamera);

            // Pause and settings
            GameObject pause = UI("PauseMenu");
            // pauseMenu is added first, so the buttons below can bind its methods.
            var pauseMenu = pause.AddComponent<PauseMenu>();
            GameObject pauseCanvas = UI("PauseCanvas", pause.transform, null, false);
            GameObject settingsCanvas = UI("SettingsCanvas", pause.transform, null, false);
            var resume = Button("ResumeButton", pauseCanvas.transform, "Resume", pauseMenu.ResumeGame);
            Button("SettingsButton", pauseCanvas.transform, "Settings", pauseMenu.ToggleSettings);
            Button("SaveButton", pauseCanvas.transform, "Save", pauseMenu.SaveGame);
            Button("MainMenuButton", pauseCanvas.transform, "Main Menu", pauseMenu.MainMenu);
            pauseMenu.Set("pauseMenuCanvas", pauseCanvas).Set("settingsCanvas", settingsCanvas).Set("ResumeButton", resume);
            var graphics = pause.AddComponent<GraphicsController>();
            var audio = pause.AddComponent<AudioController>().Set("generalMixer", mixer);
            var quality = UI("QualityDropdown", settingsCanvas.transform).AddComponent<TMP_Dropdown>();
            // Changing the dropdown calls GraphicsController.OptionChange with the selected index.
            quality.onValueChanged.AddListener(graphics.OptionChange);
            // The three pipeline assets are named Low, Medium and High and carry no other
            // settings.
            graphics.Set("qualityOptions", new List<RenderPipelineAsset> { Pipeline("Low"), Pipeline("Medium"), Pipeline("High") }).Set("dropdown", quality);
            // Both sliders feed AudioController, which was given the mixer created at the start of
            // Build.
            Slider("MasterVolume", settingsCanvas.transform, audio.changeMasterVolume);
            Slider("EffectsVolume", settingsCanvas.transform, audio.changeEffectsVolume);

            // Day and night
            var weather = Obj("WeatherClock").AddComponent<CozyWeather>();
            // A day lasts 600 seconds and starts at 8/24 ≈ 0.333 of the way through, which is
            // 08:00 on a 24-hour clock.
            weather.dayLengthInSeconds = 600f;
            weather.dayPercentage = 8f / 24f;
            weather.gameObject.AddComponent<CozyInterface>().Set("cozyWeather", weather);
            GameObject volumes = Obj("PostProcessing");
            volumes.AddComponent<DynamicPostProcessing>()
                .Set("cozyWeather", weather).Set("dayVolume", Obj("DayVolume", volumes.transform).AddComponent<Volume>())
                .Set("nightVolume", Obj("NightVolume", volumes.transform).AddComponent<Volume>())
                .Set("nightTimeOffset", 25f).Set("transitionSpeed", 1f);
            // The lamp starts dark at intensity 0, and its ManagedLight has a target of 2.
            GameObject lamp = Obj("DockLamp", null, new Vector3(2, 3, 3));
            lamp.AddComponent<Light>().intensity = 0;
            lamp.AddComponent<ManagedLight>().targetIntencity = 2f;
            Obj("Lights").AddComponent<LightController>().Set("lights", new ManagedLight[0]).Set("speed", 2f);

            // World: ground, shore, water with its walls, boat, swimming fish
            GameObject ground = Obj("Ground", null, new Vector3(0, -0.5f, -10.5f));
            // With its centre at y −0.5 and height 1, the ground's top is at y 0. Its 29-unit
            // depth around z −10.5 spans z −25 to 4.
            ground.layer = GroundLayer;
            ground.AddComponent<BoxCollider>().size = new Vector3(60, 1, 29);
            // The wall spans z 4.0 to 4.5 and y 0 to 2, standing on the ground's far edge where
            // the water begins.
            GameObject shore = Obj("ShoreWall", null, new Vector3(0, 1, 4.25f));
            shore.AddComponent<BoxCollider>().size = new Vector3(60, 2, 0.5f);
            ocean.tag = "Water";
            ocean.layer = WaterLayer;
            // The ocean sits at z 19, so this trigger spans x −30 to 30, y −4 to 0 and z 4 to 34.
            // Its top at y 0 matches WaterFloat's waterHeight.
            var water = ocean.AddComponent<BoxCollider>();
            water.isTrigger = true;
            water.center = new Vector3(0, -2, 0);
            water.size = new Vector3(60, 4, 30);
            // The walls are children of the ocean, so their positions are offsets from z 19. North
            // lands at z 34 and south at z 4, boxing in the same volume as the water trigger.
            foreach (var (name, position, size) in new[]
            {
                ("PondWallNorth", new Vector3(0, -2, 15), new Vector3(60, 4, 0.2f)),
                ("PondWallSouth", new Vector3(0, -2, -15), new Vector3(60, 4, 0.2f)),
                ("PondWallEast", new Vector3(30, -2, 0), new Vector3(0.2f, 4, 30)),
                ("PondWallWest", new Vector3(-30, -2, 0), new Vector3(0.2f, 4, 30))
            })
            {
                GameObject wall = Obj(name, ocean.transform, position);
                wall.layer = WallLayer;
                wall.AddComponent<BoxCollider>().size = size;
            }
            for (int i = 0; i < 3; i++)
            {
                // This yields fish at (−5, −1, 12), (0, −1, 13) and (5, −1, 14), all inside the
                // water volume.
                GameObject swimmer = Obj("PondFish" + (i + 1), null, new Vector3(-5 + 5 * i, -1, 12 + i));
                var body = swimmer.AddComponent<Rigidbody>();
                // Gravity is off, so the fish stay at their depth and move only by
                // FishSwimMovement.
                body.useGravity = false;
                swimmer.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                // wallLayerMask matches the layer given to the four pond walls above.
                swimmer.AddComponent<FishSwimMovement>()
                    .Set("speed", 60f).Set("directionChangeRate", 4f).Set("rotationSpeed", 0.5f).Set("rotationRange", 360f).Set("wallLayerMask", Mask(WallLayer));
            }
            GameObject boat = Obj("Boat", null, new Vector3(0, 0.5f, -8));
            boat.tag = "BoatController";
            boat.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
            var boatBody = boat.AddComponent<Rigidbody>();
            boatBody.useGravity = false;
            boatBody.drag = 1f;
            // Drag 1 on a gravity-free body slows the boat once force stops; speed 2500 is the
            // value handed to BoatController.
            boat.AddComponent<BoatController>().Set("rb", boatBody).Set("speed", 2500f);

            // The store counter, the NPCs and the tutorial
            GameObject counter = Obj("StoreCounter", null, new Vector3(-8, 1, 0));
            // Store items spawn at CounterTop, 0.2 above the counter.
            counter.AddComponent<StoreController>().Set("spawnPoint", Obj("CounterTop", counter.transform, new Vector3(0, 0.2f, 0)).transform).Set("storeItemPrefab", prefabs.storeItem);
            // All four NPCs share the single MissionController, which also lists their characters.
            Npc("Shopkeeper", new Vector3(-8, 0, -2), data.shopkeeper, missionController);
            Npc("MissionGiver", new Vector3(8, 0, -2), data.missionGiver, missionController);
            // The guide is kept so the tutorial can place it during the lesson.
            GameObject guide = Npc("TutorialGuide", new Vector3(-4, 0, -5), data.guide, missionController);
            Npc("TournamentHost", new Vector3(4, 0, -5), data.host, missionController);
            // The tutorial moves the player to (0, 0, 2) and the guide to (−2, 0, 2), turned 90°.
            // It runs at time scale 0.3 during slow motion and shows one tip per stage.
            systems.AddComponent<FishingTutorial>()
                .Set("player", player.transform).Set("playerOrientation", model).Set("playerCameraOrientation", follow.transform)
                .Set("playerPosition", new Vector3(0, 0, 2)).Set("playerRotation", Vector3.zero).Set("playerCameraRotation", Vector3.zero)
                .Set("npcTransform", guide.transform).Set("npcPosition", new Vector3(-2, 0, 2)).Set("npcRotation", new Vector3(0, 90, 0))
                .Set("timeTransitionSpeed", 5f).Set("slowMotionTimeScale", 0.3f)
                .Set("tutorialTexts", new[]
                {
                    Tip(TutorialStage.START, "Hold Fire to charge, then let go to cast."),
                    Tip(TutorialStage.HOOK, "Wait for the float to dip, then press Interact."),
                    Tip(TutorialStage.PULL, "Pull the stick away from the float."),
                    Tip(TutorialStage.PULL_PRESS, "Now press Interact when the ring is at its peak."),
                    Tip(TutorialStage.BUCKET_CATCH, "Aim the stick to catch the fish in the bucket!")
                });
            systems.AddComponent<FishInventory>().Set("startPosition", player.transform).Set("playerController", playerController);
        }

        /// <summary>
        /// Enables the action and returns it, so it can be wrapped inline inside
        /// InputActionReference.Create.
        /// </summary>
        static InputAction Enabled(InputAction action)
        {
            action.Enable();
            return action;
        }

        /// <summary>
        /// Every virtual camera gets a group composer along with the camera itself.
        /// </summary>
        static GameObject VirtualCamera(string name, Transform parent, bool active)
        {
            GameObject camera = Obj(name, parent, null, active);
            camera.AddComponent<CinemachineVirtualCamera>();
            camera.AddComponent<CinemachineGroupComposer>();
            return camera;
        }

        /// <summary>
        /// Returns an empty, named sprite asset for TextController's glyph slots.
        /// </summary>
        static TMP_SpriteAsset Glyphs(string name)
        {
            var asset = ScriptableObject.CreateInstance<TMP_SpriteAsset>();
            asset.name = name;
            return asset;
        }

        static RenderPipelineAsset Pipeline(string name)
        {
            var asset = ScriptableObject.CreateInstance<RenderPipelineAsset>();
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// The volume slider runs from −30 to 0 and starts at 0, the top of its range. Each change
        /// calls onChange with the new value.
        /// </summary>
        static void Slider(string name, Transform parent, UnityEngine.Events.UnityAction<float> onChange)
        {
            var slider = UI(name, parent).AddComponent<Slider>();
            slider.minValue = -30;
            slider.maxValue = 0;
            slider.value = 0;
            slider.onValueChanged.AddListener(onChange);
        }

        static DictionaryEditorInput<TutorialStage, string> Tip(TutorialStage stage, string text) =>
            new DictionaryEditorInput<TutorialStage, string> { key = stage, value = text };

        /// <summary>
        /// The trigger is 3×2×3 with its centre at y 1, so it spans y 0 to 2 and ±1.5 on x and z
        /// around the NPC. Its layer must match the head-look mask.
        /// </summary>
        static GameObject Npc(string name, Vector3 position, CharacterProperties character, MissionController missionController)
        {
            GameObject npc = Obj(name, null, position);
            npc.layer = InteractableLayer;
            var trigger = npc.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0, 1, 0);
            trigger.size = new Vector3(3, 2, 3);
            var animator = Obj("Body", npc.transform).AddComponent<Animator>();
            var animation = npc.AddComponent<NpcAnimationController>().Set("animator", animator);
            npc.AddComponent<DialogCharacter>().Set("characterProperties", character).Set("missionController", missionController).Set("npcAnimationController", animation);
            return npc;
        }
    }
}
