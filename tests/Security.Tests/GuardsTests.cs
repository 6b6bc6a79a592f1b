/*
 * Sets the saved level to 2 before loading, then walks that level preset by preset, with each test
 * meeting one kind of guard. Reach clears earlier presets by killing their enemies until the
 * requested index is current. The test then shoots by tapping at screen points, waits with Run or
 * Eventually, and checks whether the state turns to Lose. Reach only moves forward, so an index it
 * is asked for must not be behind the current preset.
 */
using System.Linq;
using Core;
using DG.Tweening;
using Host;
using StealthShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    // The loop level's guard kinds (one preset each) on the scene host/ builds, as a player meets them.
    public class GuardsTests : TestPrefs
    {
        public GuardsTests()
        {
            DOTween.KillAll();
            // Set before SceneBuilder.Load so the scene builds this saved level rather than the
            // first.
            PrefsContainer.Level = 2;
            SceneBuilder.Load();
            Program.Frames(5);
        }

        private static Level Level => (Level)GameManager.Instance.LevelManager.CurrentLevel.LevelBase;
        private static bool Lost => GameManager.Instance.GameState == GameState.Lose;

        // Starts the level if it waits for a tap, then clears presets until the one asked for wakes and the camera
        // has turned back.
        private static LevelPreset Reach(int index)
        {
            // Taps only from TapToPlay, so a later Reach in the same test carries on from the
            // current preset.
            if (GameManager.Instance.GameState == GameState.TapToPlay) Program.Tap(new Vector3(540f, 900f, 0f));
            while (true)
            {
                for (int i = 0; i < 1200 && GameManager.Instance.GameState != GameState.Gameplay; i++)
                    Program.Frames(1);
                // Run(0.6f) lets the preset's arrival play out before the index is compared.
                Run(0.6f);
                if (Level.CurrentPressetIndex == index) return Level.CurrentPresset;
                Level.CurrentPresset.KillAllEnemies(Vector3.zero);
            }
        }

        private static void Shoot(Vector3 at)
        {
            // Projects the world point through the main camera to screen space, taps there, then
            // runs for 1f.
            Program.Tap(Camera.main.WorldToScreenPoint(at));
            Run(1f);
        }

        [Fact]
        public void AButtonGuardThatSeesThePlayerFillsItsTimerFromEmptyThenRaisesTheAlarm()
        {
            // Enemies[1] of preset 0 is the guard whose fill timer is read through two private
            // fields.
            Enemy sentry = Reach(0).Enemies[1];
            var fill = (Image)GetField(GetField(sentry, "_fillTimer"), "_fill");
            Run(1f);
            Assert.Equal(0f, fill.fillAmount);

            // The timer starts empty and rises within Eventually's 4f limit while no alarm is
            // raised yet; Lose must then follow within 3.5f.
            Assert.True(Eventually(() => fill.fillAmount > 0f, 4f));
            Assert.False(Lost);
            Assert.True(Eventually(() => Lost, 3.5f));
        }

        [Fact]
        public void GuardsThatSeeThePlayerRunToTheAlertButtonAndShotOrSuperShotThereInTimeRaiseNoAlarm()
        {
            LevelPreset preset = Reach(1);
            Vector3 button = preset.AlertButton.MovementTarget.position;
            // Every guard of preset 1 must end within 0.1 of the alert button's movement target.
            Assert.True(Eventually(() => preset.Enemies.All(e => Vector3.Distance(e.transform.position, button) < 0.1f), 5f));

            Shoot(button + Vector3.up);
            // The shot lands 1 above the button point; the rest are killed at the button, and
            // Run(4f) gives any alarm time to fire.
            preset.KillAllEnemies(button);
            Run(4f);

            Assert.All(preset.Enemies, e => Assert.False(e.IsLive));
            Assert.False(Lost);
        }

        [Fact]
        public void RunnersAtTheButtonWhenTheLevelReloadsRaiseNoAlarmInTheNewLevel()
        {
            LevelPreset preset = Reach(1);
            Vector3 button = preset.AlertButton.MovementTarget.position;
            Assert.True(Eventually(() => preset.Enemies.All(e => Vector3.Distance(e.transform.position, button) < 0.1f), 5f));

            // Reloads scene 0 while the runners stand at the button, then taps to start the new
            // level and checks that no alarm reaches it.
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            Program.Frames(5);
            Program.Tap(new Vector3(540f, 900f, 0f));
            Run(3f);
            Assert.False(Lost);
        }

        [Fact]
        public void ARadioGuardThatSeesABodyCallsTheOtherFrequencyToItAndTheAlarmFollows()
        {
            Enemy[] guards = Reach(2).Enemies;
            // The caller's position is read before the shot, because guards[2] must be sent to
            // exactly this point.
            Vector3 caller = guards[1].transform.position;

            Shoot(guards[0].transform.position + Vector3.up);

            Assert.True(guards[1].IsAlert);
            Assert.Equal(caller, guards[2].FollowPosition);
            Assert.True(Eventually(() => Lost, 3.5f));
        }

        /// <summary>
        /// The camera is found before Reach, so its starting rotation is recorded while preset 0 is
        /// active. It must not move up to preset 2, and at preset 3 it must turn alert within 6f
        /// and cause Lose within 3.5f.
        /// </summary>
        [Fact]
        public void ACameraStaysStillUntilItsPresetThenSweepsOverThePlayerAndRaisesTheAlarm()
        {
            var camera = Object.FindObjectOfType<SurveillanceCamera>();
            Quaternion start = camera.transform.rotation;
            Reach(2);
            Assert.Equal(start, camera.transform.rotation);

            Reach(3);
            Assert.True(Eventually(() => camera.IsAlert, 6f));
            Assert.False(Lost);
            Assert.True(Eventually(() => Lost, 3.5f));
        }
    }
}
