using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        static int Stage(string npc) => GameWorld.Get<DialogCharacter>(npc).CurDialogStage;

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
            for (int i = 0; i < 8 && missions.ActiveMissions[0].MissionState == MissionState.Active; i++) world.CatchFish();
            Assert.Equal(MissionState.CanBeCompleted, missions.ActiveMissions[0].MissionState);

            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            Assert.Equal(MissionState.Completed, missions.ActiveMissions[0].MissionState);
            Assert.Equal(2, Stage("MissionGiver"));
            Assert.Contains("text Money: 50", world.Screen());
        }
    }
}
