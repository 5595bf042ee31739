using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void ContinueIsInteractableOnlyWithASaveFileAndIsSelected()
        {
            using var world = new GameWorld();
            // With no save file on a fresh data path, Continue is shown but not interactable, and
            // it still takes the initial selection.
            Assert.Contains("button ContinueButton \"Continue\" (not interactable) [selected]", world.Screen());

            // Only the file's presence is tested: an empty file is enough to make Continue
            // interactable.
            File.WriteAllText(Path.Combine(world.DataPath, "player.save"), "");
            // A second world on the same data path rebuilds the menu, so it sees the file written
            // above.
            using var again = new GameWorld(world.DataPath);
            Assert.Contains("button ContinueButton \"Continue\" [selected]", again.Screen());
        }

        [Fact]
        public void NewGameShowsTheLoadingCanvasLoadsTheGameAndAppliesNoSave()
        {
            using var world = new GameWorld();
            // A save at (2, 1) exists before New Game, so the position check below shows that New
            // Game ignores it.
            world.NewGame().WalkTo(2, 1).Press("<Keyboard>/escape").Do("click SaveButton", "click MainMenuButton", "wait 2");

            // 0.1 s is shorter than the load, so the loading canvas must still be up; the 2 s wait
            // then lets the load finish.
            world.Do("click NewGameButton", "wait 0.1");
            Assert.True(GameWorld.Object("LoadingCanvas").activeSelf);
            world.Do("wait 2");
            Assert.False(GameWorld.Object("LoadingCanvas").activeSelf);
            Assert.Equal(Vector3.zero, GameWorld.Object("Player").transform.position);
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            using var world = new GameWorld();
            // Execute returns false once exit is requested, and the host records the quit.
            Assert.False(world.Host.Execute("click ExitButton"));
            Assert.True(world.Host.Quit);
        }

        [Fact]
        public void PersistentObjectsKeepTheFirstCopyAcrossLoads()
        {
            using var world = new GameWorld();
            // References from the menu scene, compared by identity after the round trip.
            GameObject managers = GameWorld.Object("Managers");
            GameObject menuTheme = GameWorld.Object("Ambience");
            world.Do("click NewGameButton", "wait 2");
            // The menu theme's DestroyOnLoad takes it away on the load request; the game's ambience persists.
            GameObject ambience = Engine.GameObjects.Single(g => g.name == "Ambience");
            Assert.NotSame(menuTheme, ambience);
            Assert.Equal("waves", ambience.GetComponent<AudioSource>().clip.name);
            world.Press("<Keyboard>/escape").Do("click MainMenuButton", "wait 2");

            // Single also proves the menu scene's own copies did not survive beside the first
            // ones.
            Assert.Same(managers, Engine.GameObjects.Single(g => g.name == "Managers"));
            Assert.Same(ambience, Engine.GameObjects.Single(g => g.name == "Ambience"));
            // GameEvents.Cur must point at the surviving component, not at a discarded
            // duplicate's.
            Assert.Same(managers.GetComponent<GameEvents>(), GameEvents.Cur);
        }

        [Fact]
        public void SaveWritesThePlayersPositionFishBaitsDialogsAndMissions()
        {
            using var world = new GameWorld().NewGame();
            world.WalkTo(0, 2).CatchFish().WalkTo(1, 1);
            world.Press("<Keyboard>/escape").Do("click SaveButton");

            using var stream = File.OpenRead(Path.Combine(world.DataPath, "player.save"));
            var data = (PlayerSaveData)new BinaryFormatter().Deserialize(stream);
            // The saved position is the model's, not the root transform's.
            Assert.Equal(GameWorld.Get<PlayerController>("Player").PlayerModel.position, data.PlayerPos);
            Assert.Single(data.fishItens);
            // OrderBy makes the check independent of the dictionary's enumeration order.
            Assert.Equal(new[] { 10, 11 }, data.baitItens.Keys.OrderBy(k => k));
            Assert.Equal(4, data.characterDialogState.Count);
            // No mission was accepted, so none is saved.
            Assert.Empty(data.activeMissions);
        }

        [Fact]
        public void PauseStopsTimeShowsTheMenuAndResumes()
        {
            using var world = new GameWorld().NewGame();
            world.Press("<Keyboard>/escape");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Cursor.visible);
            Assert.Equal(PlayerState.Paused, GameWorld.Get<PlayerController>("Player").PlayerState);
            Assert.Contains("button ResumeButton \"Resume\" [selected]", world.Screen());
            world.Do("click SettingsButton");
            Assert.True(GameWorld.Object("SettingsCanvas").activeSelf);

            // Escape from the settings canvas resumes play outright instead of going back to the
            // pause menu.
            world.Press("<Keyboard>/escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameWorld.Object("PauseCanvas").activeSelf);
            Assert.Equal(PlayerState.Walking, GameWorld.Get<PlayerController>("Player").PlayerState);

            // Escape with the inventory open only closes the inventory; time keeps running.
            world.Press("<Keyboard>/i").Press("<Keyboard>/escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameWorld.Object("InventoryPanel").activeSelf);

            world.Press("<Keyboard>/escape").Do("click MainMenuButton", "wait 2");
            Assert.Equal((int)SceneEnum.MAIN_MENU, Engine.ActiveSceneIndex);
            // Leaving through the main menu must restore timeScale to 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheSecondGameOfARunCatchesAFishAndContinueAppliesTheSaveOnce()
        {
            using var world = new GameWorld().NewGame();
            // Two talks with the mission giver leave exactly one active mission in the save.
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog()
                .Press("<Gamepad>/buttonSouth").ConfirmDialog().ConfirmDialog();
            world.Press("<Keyboard>/escape").Do("click SaveButton", "click MainMenuButton", "wait 2", "click NewGameButton", "wait 2");
            var inventory = GameWorld.Get<FishInventory>("GameSystems");
            int forwarded = 0;
            // This subscribes on the second game's GameEvents; a count of exactly one shows the
            // press is forwarded once, not once per game of the run.
            GameEvents.Cur.onMouseControllerUsed += used => forwarded++;
            world.Do("press <Keyboard>/h");
            Assert.Equal(1, forwarded);
            world.Do("release <Keyboard>/h").WalkTo(0, 2).CatchFish();
            // The new game starts with an empty inventory, so the catch is its only fish.
            Assert.Single(inventory.FishItens);

            world.Press("<Keyboard>/escape").Do("click MainMenuButton", "wait 2", "click ContinueButton", "wait 2");
            // One active mission after Continue shows the save was applied once, not stacked on
            // the earlier state.
            Assert.Single(GameWorld.Get<MissionController>("GameSystems").ActiveMissions);
            Assert.DoesNotContain("Error:", world.Output.ToString());
        }

        [Fact]
        public void PauseIsRefusedDuringADialog()
        {
            using var world = new GameWorld().NewGame();
            world.WalkTo(8, -2).Press("<Gamepad>/buttonSouth").Press("<Keyboard>/escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameWorld.Object("PauseCanvas").activeSelf);
            world.ConfirmDialog().ConfirmDialog().Press("<Keyboard>/escape");
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void TheHudSlidesInAndHidesAfterItsDelay()
        {
            using var world = new GameWorld().NewGame();
            var hudTop = (RectTransform)GameWorld.Object("HUDTop").transform;
            Vector2 hidden = hudTop.anchoredPosition;
            world.Press("<Keyboard>/h").Do("wait 1");
            Assert.Equal(new Vector2(0, -100), hudTop.anchoredPosition);
            world.Do("wait 4");
            Assert.Equal(hidden, hudTop.anchoredPosition);
            Assert.False(hudTop.gameObject.activeSelf);

            world.Press("<Keyboard>/i").Press("<Keyboard>/h").Do("wait 1");
            Assert.False(hudTop.gameObject.activeSelf);
        }
    }
}
