/*
 * Checks world systems that follow `CozyWeather`'s time or the settings menu. Setting
 * `dayPercentage` jumps the clock, and the waits that follow let the HUD, day and night volumes
 * and lights catch up. Further tests check the lantern tracking the fishing state and a missed
 * tutorial hook sending the stage back to START. The settings tests check the quality dropdown
 * setting `QualitySettings` and the volume sliders writing to the audio mixer.
 */
using System.Linq;
using DistantLands.Cozy;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        /// <summary>
        /// The weather component is fetched on every use, so each test reads the current world's
        /// clock.
        /// </summary>
        static CozyWeather Weather => GameWorld.Get<CozyWeather>("WeatherClock");

        [Fact]
        public void TheHudClockShowsTheWeatherClocksTimeAndFollowsIt()
        {
            using var world = new GameWorld().NewGame();
            MeridiemTime time = Weather.calendar.meridiemTime;
            // The HUD prints hours and minutes without padding, straight from the weather
            // calendar.
            Assert.Contains($"text Clock: {time.hours}:{time.minutes} AM", world.Screen());
            // Half the day is noon, and 5 / 1440 adds five minutes, so 12:05 PM; the HUD shows it
            // as `0:5 PM`, with the hour counted from 0.
            Weather.dayPercentage = 0.5f + 5f / (24 * 60);
            world.Do("wait 0.05");
            Assert.Contains("text Clock: 0:5 PM", world.Screen());
        }

        [Fact]
        public void AtNightTheNightVolumeAndTheLightsComeUpAndByDayTheyGoDown()
        {
            using var world = new GameWorld().NewGame();
            var day = GameWorld.Get<Volume>("DayVolume");
            var night = GameWorld.Get<Volume>("NightVolume");
            var lamp = GameWorld.Get<Light>("DockLamp");
            Assert.Equal(1f, day.weight);
            // 0.745 × 1440 ≈ 1072.8 minutes, about 5:52 PM; the 10-second wait lets the volume
            // blend and the lamp finish.
            Weather.dayPercentage = 0.745f;
            world.Do("wait 10");
            Assert.Equal(1f, night.weight);
            Assert.Equal(0f, day.weight);
            Assert.True(lamp.intensity > 1.5f);

            // 0.2495 × 1440 ≈ 359.3 minutes, just before 6 AM, after which the day weight must
            // return to 1.
            Weather.dayPercentage = 0.2495f;
            world.Do("wait 10");
            Assert.Equal(1f, day.weight);
            Assert.True(lamp.intensity < 0.5f);
        }

        [Fact]
        public void AfterACastByDayTheLampComesUpAtNightAndTheLanternFollowsFishing()
        {
            using var world = new GameWorld().NewGame();
            var lantern = GameWorld.Get<Light>("FishingLantern");
            world.Cast();
            Assert.True(world.WaitUntil(() => GameWorld.Fishing.FishingState == FishingState.Catchable));
            // No input is given after the fish becomes catchable, so fishing returns to Idle on
            // its own before time is moved to night.
            Assert.True(world.WaitUntil(() => GameWorld.Fishing.FishingState == FishingState.Idle));
            Weather.dayPercentage = 0.745f;
            world.Do("wait 10");
            Assert.Equal(2f, GameWorld.Get<Light>("DockLamp").intensity);
            // At night the dock lamp is at 2, but the lantern stays at 0 while nobody is fishing.
            Assert.Equal(0f, lantern.intensity);

            world.Cast();
            // Casting raises the lantern to 1.5, and it drops back to 0 once fishing is Idle
            // again.
            Assert.True(world.WaitUntil(() => lantern.intensity == 1.5f, 5));
            Assert.True(world.WaitUntil(() => GameWorld.Fishing.FishingState == FishingState.Idle));
            Assert.True(world.WaitUntil(() => lantern.intensity == 0f, 5));
        }

        [Fact]
        public void ATutorialMissRestartsItAtStart()
        {
            using var world = new GameWorld().NewGame();
            var tutorial = GameWorld.Get<FishingTutorial>("GameSystems");
            world.WalkTo(-4, -5).Press("<Gamepad>/buttonSouth").ConfirmDialog().Cast();
            Assert.True(world.WaitUntil(() => GameWorld.Field<TutorialStage>(tutorial, "curTutorialStage") == TutorialStage.HOOK));
            // The hook is never answered, so fishing falls back to Idle, and the stage must reset
            // from HOOK to START.
            Assert.True(world.WaitUntil(() => GameWorld.Fishing.FishingState == FishingState.Idle, 40));
            Assert.Equal(TutorialStage.START, GameWorld.Field<TutorialStage>(tutorial, "curTutorialStage"));
            world.Do("wait 3");
            // Three seconds after the miss, time runs at full speed again.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheQualityDropdownListsThePipelinesAndSetsTheLevel()
        {
            using var world = new GameWorld().NewGame();
            // The FPS label shows the same 60 as `Application.targetFrameRate`.
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Contains("text FPS: 60", world.Screen());
            world.Press("<Keyboard>/escape").Do("click SettingsButton", "click QualityDropdown");
            string screen = world.Screen();
            Assert.Contains("dropdown QualityDropdown: Low", screen);
            Assert.Contains("button Item 2 \"High\"", screen);
            // Item 2 is the dropdown's third entry, "High", and choosing it sets quality level 2.
            world.Do("click Item 2");
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Contains("dropdown QualityDropdown: High", world.Screen());
        }

        [Fact]
        public void TheVolumeSlidersSetTheMixerAndTheMinimumMutes()
        {
            using var world = new GameWorld().NewGame();
            var mixer = GameWorld.Field<AudioMixer>(GameWorld.Get<AudioController>("PauseMenu"), "generalMixer");
            world.Press("<Keyboard>/escape").Do("click SettingsButton", "select EffectsVolume").Press("<Keyboard>/leftArrow");
            // One left-arrow step on the effects slider brings the mixer's `Effects` value to −3.
            Assert.Equal(-3f, mixer.values["Effects"]);
            world.Do("select MasterVolume");
            // After ten steps the master slider is expected at its minimum, which writes −80, the
            // mute level, to `Master`.
            for (int i = 0; i < 10; i++) world.Press("<Keyboard>/leftArrow");
            Assert.Equal(-80f, mixer.values["Master"]);
        }
    }
}
