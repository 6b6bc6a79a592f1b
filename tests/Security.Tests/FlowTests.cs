/*
 * Drives the full game scene through its start-up and level flow the way a player would. Each test
 * gets a freshly loaded scene from the constructor, then taps, clicks named buttons or calls game
 * methods and steps frames until GameManager.GameState reaches the state it expects, and finally
 * checks pages, saved prefs and enemies. Every private helper waits with the same bounded loop,
 * which stops on the awaited state or after a fixed count of single-frame steps. A stuck flow
 * therefore ends the loop and lets the following assertions fail instead of hanging. ClearPreset
 * and ClearPresetsFrom read the current Level, so a test calls StartAndReachPreset before them.
 */
using System.Linq;
using Core;
using Host;
using StealthShooter;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The game's start-up and level flow, on the scene host/ builds, as a player drives it.
    public class FlowTests : TestPrefs
    {
        /// <summary>
        /// Screen point passed to Program.Tap; StartAndReachPreset taps here to leave the TapToPlay
        /// state.
        /// </summary>
        private static readonly Vector3 ScreenCentre = new Vector3(540f, 960f, 0f);

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. All running
        /// tweens are killed before the load, so none from the previous test's scene keep running,
        /// and five frames run after it.
        /// </summary>
        public FlowTests()
        {
            DG.Tweening.DOTween.KillAll();
            SceneBuilder.Load();
            Program.Frames(5);
        }

        private static GameManager Game => GameManager.Instance;
        /// <summary>
        /// The cast to the concrete Level type throws if the current level's LevelBase is of
        /// another type.
        /// </summary>
        private static Level Level => (Level)Game.LevelManager.CurrentLevel.LevelBase;

        /// <summary>
        /// Taps once, then steps single frames until the state is Gameplay, giving up after 1200
        /// steps. Ten more frames run before returning, whether or not Gameplay was reached.
        /// </summary>
        private static void StartAndReachPreset()
        {
            Program.Tap(ScreenCentre);
            for (int i = 0; i < 1200 && Game.GameState != GameState.Gameplay; i++)
                Program.Frames(1);
            Program.Frames(10);
        }

        /// <summary>
        /// Kills every enemy of whichever preset is current, at the preset's own position. The ten
        /// frames that follow let the game move the state on, to MoveToNextPreset or, after the
        /// last preset, towards Win.
        /// </summary>
        private static void ClearPreset()
        {
            LevelPreset preset = Level.CurrentPresset;
            preset.KillAllEnemies(preset.transform.position);
            Program.Frames(10);
        }

        /// <summary>
        /// The counter only sets how many rounds run: each round clears whatever preset is current,
        /// relying on the game to have moved to the next one. On a three-preset level, first = 1
        /// gives two rounds. The final 120 frames let the win flow bring up its page.
        /// </summary>
        private static void ClearPresetsFrom(int first)
        {
            for (int preset = first; preset < Level.LevelPresets.Length; preset++)
            {
                // Waits while the hero is still walking to the next preset, for at most 1200
                // frames.
                for (int i = 0; i < 1200 && Game.GameState == GameState.MoveToNextPreset; i++)
                    Program.Frames(1);
                Program.Frames(10);
                ClearPreset();
            }
            Program.Frames(120);
        }

        /// <summary>
        /// Clicks the named button on steps 0, 60, 120 and so on until the state equals until, for
        /// at most 3000 steps. A click that misses because the button is not there yet gets
        /// retried. If the state already equals until, nothing is clicked.
        /// </summary>
        private static void Press(string button, GameState until)
        {
            for (int i = 0; i < 3000 && Game.GameState != until; i++)
            {
                if (i % 60 == 0) Program.Click(button);
                Program.Frames(1);
            }
        }

        /// <summary>
        /// A fresh scene waits in TapToPlay on level 1, and the screen text has no [shoot] entry
        /// yet.
        /// </summary>
        [Fact]
        public void StartUpShowsTheStartScreenWithTheFirstLevel()
        {
            Assert.Equal(GameState.TapToPlay, Game.GameState);
            Assert.True(Game.TapToStart.gameObject.activeInHierarchy);
            // The shown level is one more than the saved PrefsContainer.Level: saved 0 shows "1",
            // and after one win saved 1 shows "2".
            Assert.Contains("level: \"1\"", Program.Screen());
            Assert.DoesNotContain("[shoot]", Program.Screen());
        }

        [Fact]
        public void ATapWalksToTheFirstPresetAndWakesItsGuards()
        {
            StartAndReachPreset();

            Assert.Equal(GameState.Gameplay, Game.GameState);
            Assert.Equal(0, Level.CurrentPressetIndex);
            Assert.True(Game.GameplayPage.gameObject.activeInHierarchy);
            Assert.Contains("[shoot]", Program.Screen());
            // Every guard at preset 0 must be active, alive and registered with EnemiesController.
            Assert.All(Level.CurrentPresset.Enemies, enemy => Assert.True(enemy.gameObject.activeInHierarchy && enemy.IsLive));
            Assert.All(Level.CurrentPresset.Enemies, enemy => Assert.Contains(enemy, EnemiesController.Instance.AllEnemeis));
        }

        [Fact]
        public void TheCameraFacesAPathWhileWalkingItAndKeepsThatViewOnceTheWalkEnds()
        {
            Vector3 from = Game.MainCharacter.transform.position;
            // Calls MoveToNextPreset directly with a straight path along +x in 2-unit steps, so no
            // tap is involved.
            Game.MainCharacter.MoveToNextPreset(new[] { from, from + Vector3.right * 2f, from + Vector3.right * 4f });
            Program.Frames(5);
            // Within 5 frames the camera looks along +x to within 1 degree and stays upright, with
            // up.y above 0.99.
            Assert.True(Vector3.Angle(Vector3.right, Game.MainCharacter.Camera.transform.forward) < 1f);
            Assert.True(Game.MainCharacter.Camera.transform.up.y > 0.99f);

            // Waits up to 600 frames for the walk to end, then 60 more, and checks that the +x
            // view is kept.
            for (int i = 0; i < 600 && Game.MainCharacter.IsMovement; i++)
                Program.Frames(1);
            Program.Frames(60);
            Assert.True(Vector3.Angle(Vector3.right, Game.MainCharacter.Camera.transform.forward) < 1f);
        }

        [Fact]
        public void ClearingAPresetWalksOnAndClearingTheLastWinsAndSavesTheXp()
        {
            StartAndReachPreset();
            // The level's baked mesh stays when the next preset's rebuild comes out empty.
            var surface = (UnityEngine.AI.NavMeshSurface)GetField(Level, "_navMeshSurface");
            // Assigns a fresh NavMeshData with 40-unit bounds and keeps a reference to it. The
            // later check uses Unity's object truthiness, which is false for a destroyed object,
            // so it fails if the data was destroyed or replaced.
            var baked = surface.navMeshData = new UnityEngine.AI.NavMeshData { bounds = new Bounds(Vector3.zero, Vector3.one * 40f) };
            ClearPreset();
            Assert.Equal(GameState.MoveToNextPreset, Game.GameState);
            Assert.Equal(1, Level.CurrentPressetIndex);
            Assert.True(baked && surface.navMeshData == baked);

            // 40 XP collected in the level must still be saved after No Thanks, and the saved
            // level moves from 0 to 1.
            Game.MainCharacter.CollectXp(40);
            ClearPresetsFrom(1);
            Assert.Equal(GameState.Win, Game.GameState);
            Assert.True(Game.WinPage.gameObject.activeInHierarchy);

            Press("WinPage/noThanksButton", GameState.Chests);
            Assert.True(PrefsContainer.XP >= 40);
            Assert.Equal(1, PrefsContainer.Level);
        }

        [Fact]
        public void NoThanksAfterTheDoubleXpAdDoesNotCountTheWinAgain()
        {
            StartAndReachPreset();
            Game.MainCharacter.CollectXp(5);
            ClearPresetsFrom(0);

            Assert.True(Program.Click("WinPage/rewardedButton"));
            Program.Frames(10);
            Program.Click("WinPage/noThanksButton");
            Program.Frames(180);

            Assert.Equal(1, PrefsContainer.Level);
            // The saved XP must be exactly twice the XP the win page held: with 5 held, XP must
            // end at 10.
            Assert.Equal(2 * (int)GetField(Game.WinPage, "_tmpXpForLevel"), PrefsContainer.XP);
        }

        [Fact]
        public void WaitingInAPatrollingGuardsConeShowsTheLosePageOnce()
        {
            StartAndReachPreset();
            ClearPreset();
            int loses = 0;
            // Counts every entry into Lose, so a second Lose during the waits below shows up as 2.
            Game.OnGameStateChanged += state => { if (state == GameState.Lose) loses++; };
            // Waits for the hero to arrive at the next preset, then waits while Gameplay lasts,
            // with no input, until a guard ends it.
            for (int i = 0; i < 1200 && Game.GameState != GameState.Gameplay; i++)
                Program.Frames(1);
            for (int i = 0; i < 1200 && Game.GameState == GameState.Gameplay; i++)
                Program.Frames(1);
            // Extra frames give a repeated Lose time to happen before the count is checked.
            Program.Frames(120);

            Assert.Equal(1, loses);
            Assert.NotNull(Object.FindObjectOfType<LosePage>());
            Assert.False(Game.GameplayPage.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheLosePagesRewardedReviveResumesPlayKeepingTheXpAndASecondAlarmLosesAgainWithNoThanksToRestart()
        {
            StartAndReachPreset();
            Game.MainCharacter.CollectXp(5);
            // LoseLevel is called directly, with no guard involved.
            Game.LoseLevel();
            Program.Frames(30);

            Assert.True(Program.Click("LosePage/rewardedButton"));
            Program.Frames(30);

            Assert.True(Game.IsPlaying);
            Assert.Null(Object.FindObjectOfType<LosePage>());
            // After the revive the hero must come to rest and still hold the 5 XP collected before
            // the loss.
            for (int i = 0; i < 1200 && Game.MainCharacter.IsMovement; i++)
                Program.Frames(1);
            Assert.False(Game.MainCharacter.IsMovement);
            Assert.Equal(5, Game.MainCharacter.XpForLevel);

            Game.LoseLevel();
            // The state is Lose straight after the call, before any frame runs.
            Assert.Equal(GameState.Lose, Game.GameState);
            Program.Frames(30);
            Assert.True(Program.Click("LosePage/noThanksButton"));
            Program.Frames(60);
            Assert.Equal(GameState.TapToPlay, Game.GameState);
        }

        [Fact]
        public void RestartReloadsTheSameLevel()
        {
            StartAndReachPreset();
            GameManager before = Game;

            // The restart button reloads the scene, so GameManager.Instance becomes a different
            // object; the state returns to TapToPlay and the saved level stays 0.
            Assert.True(Program.Click("restartLevelButton"));
            Program.Frames(60);

            Assert.NotSame(before, Game);
            Assert.Equal(GameState.TapToPlay, Game.GameState);
            Assert.Equal(0, PrefsContainer.Level);
        }

        [Fact]
        public void AfterAWinTheNextLevelIsSavedAndLoaded()
        {
            StartAndReachPreset();
            ClearPresetsFrom(0);
            // Each Press waits for TapToPlay. If the first one already gets there, the second ends
            // at once without clicking the claim button.
            Press("WinPage/noThanksButton", GameState.TapToPlay);
            Press("ClaimGiftPage/claimButton", GameState.TapToPlay);

            Assert.Equal(GameState.TapToPlay, Game.GameState);
            Assert.Equal(1, PrefsContainer.Level);
            Assert.Contains("level: \"2\"", Program.Screen());
        }
    }
}
