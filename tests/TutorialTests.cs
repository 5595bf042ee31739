/*
 * Starts the guide's tutorial at (−4, −5). The guide moves the player to (0, 0, 2) and itself to
 * (−2, 0, 2), and its first hint is shown. Casting advances the stage to HOOK, and a catchable
 * fish slows time below 0.9. Fighting the fish reaches BUCKET_CATCH with time back at 1.
 * Confirming the final dialog completes the tutorial and returns the guide to its start.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        static TutorialStage Stage => GameWorld.Field<TutorialStage>(GameWorld.Get<FishingTutorial>("GameSystems"), "curTutorialStage");

        [Fact]
        public void TheGuideTeachesEachStepAndTheCatchCompletesIt()
        {
            using var world = new GameWorld().NewGame();
            world.WalkTo(-4, -5).Press("<Gamepad>/buttonSouth").ConfirmDialog();
            Assert.Equal(TutorialStage.START, Stage);
            Assert.Equal(new Vector3(0, 0, 2), GameWorld.Object("Player").transform.position);
            Assert.Equal(new Vector3(-2, 0, 2), GameWorld.Object("TutorialGuide").transform.position);
            // The hint is looked for two seconds later, after the dialog has had time to show it.
            Assert.Contains("Hold Fire to charge", world.Do("wait 2").Screen());

            world.Cast();
            Assert.True(world.WaitUntil(() => Stage == TutorialStage.HOOK));
            Assert.True(world.WaitUntil(() => GameWorld.Fishing.FishingState == FishingState.Catchable));
            world.Do("wait 0.2");
            // The short wait lets the slowdown take effect after the fish becomes catchable.
            Assert.True(Time.timeScale < 0.9f);
            world.FightToTheLastStage();
            Assert.Equal(TutorialStage.BUCKET_CATCH, Stage);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(world.WaitUntil(() => GameWorld.Fishing.FishingState == FishingState.Finish));
            // The stick is released before the last dialog confirm, so held fight input does not
            // carry over.
            world.Do("release <Gamepad>/leftStick").ConfirmDialog();

            Assert.Equal(TutorialStage.COMPLETED, Stage);
            Assert.Equal(new Vector3(-4, 0, -5), GameWorld.Object("TutorialGuide").transform.position);
        }
    }
}
