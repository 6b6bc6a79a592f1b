/*
 * Tests the game's core services inside a hosted engine loop: the audio manager and stream groups,
 * object pools, the settings toggles and stored prefs, the cheat menu, the rate-us window, the
 * network check and scene changes. Helpers create components on fresh GameObjects and inject
 * private fields with SetField before Host.Program.Frames runs their start-up. Singletons such as
 * AudioManager.Instance and CheatManager.Instance outlive a test, so Audio and Scene destroy any
 * earlier instance before building new ones. Log captures console output, which lets tests assert
 * on messages from analytics, haptics and rating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core;
using Core.Settings;
using StealthShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AudioSettings = StealthShooter.AudioSettings;
using Object = UnityEngine.Object;
using UiButton = UnityEngine.UI.Button;

namespace Security.Tests
{
    public class CoreTests : TestPrefs
    {
        /// <summary>
        /// Redirects Console.Out to a StringWriter while the action runs and returns all the text
        /// it wrote. The finally block puts the previous writer back even if the action throws, so
        /// later tests still write to the real console.
        /// </summary>
        private static string Log(Action action)
        {
            var old = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { action(); }
            finally { Console.SetOut(old); }
            return log.ToString();
        }

        // The persistent AudioManager of an earlier test is removed first, as it would refuse a second copy.
        private static AudioManager Audio(Dictionary<string, AudioClip> clips)
        {
            if (AudioManager.Instance != null) Object.DestroyImmediate(AudioManager.Instance.gameObject);
            var audio = new GameObject("Audio").AddComponent<AudioManager>();
            // The clip map is injected before any frame runs, so the manager's start-up already
            // sees it. A null map is allowed, and AKeyWithoutAClipPlaysNothing relies on this.
            SetField(audio, "_enumToAudioClip", clips);
            // One frame lets the new manager finish its start-up before tests call PlaySound on
            // it.
            Host.Program.Frames(1);
            return audio;
        }

        /// <summary>
        /// Maps each name to a one-second clip of the same name, so "Chest" backs
        /// SoundGameplay.Chest in the tests below. A duplicate name makes ToDictionary throw.
        /// </summary>
        private static Dictionary<string, AudioClip> Clips(params string[] names) => names.ToDictionary(n => n, n => new AudioClip(n, 1f));

        private static UiButton NewButton(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            return go.AddComponent<UiButton>();
        }

        /// <summary>
        /// Builds a toggle of the given kind with its button and icon injected on the same object.
        /// Pressing that object's UiButton therefore reaches the toggle.
        /// </summary>
        private static T Toggle<T>(GameObject parent) where T : ToggleButton
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform);
            var toggle = go.AddComponent<T>();
            SetField(toggle, "_button", go.AddComponent<UiButton>());
            SetField(toggle, "_icon", go.AddComponent<Image>());
            return toggle;
        }

        [Fact]
        public void ASoundPlaysItsClipAtFullPitchAndItsSourceGoesBackToThePoolWhenTheClipEnds()
        {
            // The manager was built with only "Chest", so this clip plays at the default pitch of
            // 1.
            AudioStream chest = Audio(Clips("Chest")).PlaySound(SoundGameplay.Chest);
            Assert.Equal("Chest", chest.AudioSource.clip.name);
            Assert.Equal(1f, chest.AudioSource.pitch);
            // Seventy frames outlast the one-second clip. The stream then stops, and its object is
            // deactivated, which is how a pooled element is handed back.
            Host.Program.Frames(70);
            Assert.False(chest.AudioSource.isPlaying);
            Assert.False(chest.gameObject.activeSelf);
        }

        [Fact]
        public void AKeyWithoutAClipPlaysNothing()
        {
            // "Lose" has no entry in the map, and a null map has no entries at all. In both cases
            // PlaySound returns null instead of a stream.
            Assert.Null(Audio(Clips("Chest")).PlaySound(SoundGameplay.Lose));
            Assert.Null(Audio(null).PlaySound(SoundGameplay.Chest));
        }


        [Fact]
        public void AGroupVolumeSetWhileNothingPlaysIsTheVolumeTheNextStreamStartsAt()
        {
            // The template is inactive, so the pool's copies are created inactive until a stream
            // is handed out.
            var template = new GameObject("AudioStream", typeof(AudioSource), typeof(AudioStream));
            template.SetActive(false);
            var group = new AudioStreamGroup(Pool.Create(template, 1));
            // The volume is set while the one-element pool has nothing playing. The sound below
            // asks for volume 1, yet it starts at the group's 0.5.
            group.VolumeChanged(0.5f);
            AudioStream win = group.PlaySound(new SoundGroupData { generator = () => new[] { new AudioClip("Win", 1f) }, soundSettings = new SoundSettings { Volume = 1f } });
            Assert.Equal(0.5f, win.AudioSource.volume);
        }

        [Fact]
        public void TheSettingsButtonSlidesThePanelAndTheSoundToggleMutesAndRestoresAtOnceAndIsRemembered()
        {
            Scene();
            // The MoveOutButton's transform is the panel that the Settings button slides, so its
            // anchored position is the home spot to compare against.
            var panel = (RectTransform)Object.FindObjectOfType<MoveOutButton>().transform;
            Vector2 home = panel.anchoredPosition;
            Host.Program.Run("click Settings");
            Assert.NotEqual(home, panel.anchoredPosition);
            // A second click has to bring the panel back to exactly the position it started from,
            // not just somewhere near it.
            Host.Program.Run("click Settings");
            Assert.Equal(home, panel.anchoredPosition);

            // A looping track at full volume gives the mute toggle a stream it can act on.
            AudioStream music = AudioManager.Instance.PlayMusic(SoundGameplay.Win, new SoundSettings { Volume = 1f, IsLoop = true });
            Host.Program.Run("click AudioToggle");
            Assert.Equal(0f, music.AudioSource.volume);
            // Reloading the scene creates a fresh AudioSettings. Five frames let it read the
            // stored choice, and it comes up inactive, which shows the mute was remembered.
            Host.SceneBuilder.Load();
            Host.Program.Frames(5);
            Assert.False(Object.FindObjectOfType<AudioSettings>().IsActive);
            // The music stream from before the reload is still playing, and pressing the new
            // scene's toggle brings it back to full volume at once.
            Host.Program.Run("click AudioToggle");
            Assert.Equal(1f, music.AudioSource.volume);
        }

        [Fact]
        public void TheHapticsToggleIsRememberedAndTapticVibratesOnlyWhileItIsOn()
        {
            // A TapticManager left by an earlier test is reused, because only one instance is
            // wanted.
            if (TapticManager.Instance == null) new GameObject("Taptic").AddComponent<TapticManager>();
            var haptics = Toggle<HapticSettings>(new GameObject("Settings"));
            // One frame lets the toggle read the stored haptics pref, which defaults to on.
            Host.Program.Frames(1);
            Assert.True(haptics.IsActive);
            Assert.Contains("[Haptics]", Log(() => TapticManager.Instance.CallTaptic(TapticType.Impact)));

            // Pressing the toggle writes false to PrefsContainer.IsUseHaptic. After that,
            // CallTaptic logs nothing.
            haptics.GetComponent<UiButton>().Press();
            Assert.False(PrefsContainer.IsUseHaptic);
            Assert.DoesNotContain("[Haptics]", Log(() => TapticManager.Instance.CallTaptic(TapticType.Success)));
        }

        [Fact]
        public void PrefsBoolKeysReadTheirDefaultBeforeTheFirstWrite()
        {
            // Before any write the defaults come back: haptics on and the loot-key tutorial flag
            // off.
            Assert.True(PrefsContainer.IsUseHaptic);
            Assert.False(PrefsContainer.IsTutorialLootKey);
        }

        [Fact]
        public void AScenePoolFillsOnStartGrowsWhenEmptyAndReusesReturnedItems()
        {
            var prefab = new GameObject("Coin");
            prefab.SetActive(false);
            var pool = new GameObject("Pool").AddComponent<Pool>();
            SetField(pool, "_prefab", prefab);
            // With one initial element and an inactive prefab, one frame lets Start fill the pool
            // with a single child.
            SetField(pool, "_initElementsCount", 1);
            Host.Program.Frames(1);
            Assert.Equal(1, pool.transform.childCount);

            GameObject coin = pool.Get(null);
            Assert.True(coin.activeSelf);
            // The only element is already out, so a second Get must grow the pool and return a
            // different object.
            Assert.NotSame(coin, pool.Get(null));
            // Return deactivates the element, and the next Get hands that same object out again
            // instead of creating a new one.
            coin.GetComponent<PoolableElement>().Return();
            Assert.False(coin.activeSelf);
            Assert.Same(coin, pool.Get(null));
        }


        /// <summary>
        /// Records, at OnEnable time, whether Lit was already set. This shows whether a pool's
        /// setup callback runs before or after activation.
        /// </summary>
        private class Lamp : MonoBehaviour
        {
            public bool Lit, LitOnEnable;
            private void OnEnable() => LitOnEnable = Lit;
        }

        [Fact]
        public void AnItemAPoolGrowsByIsSetUpByTheBeforeEnableCallbackBeforeItsOnEnable()
        {
            var prefab = new GameObject("Lamp", typeof(Lamp));
            prefab.SetActive(false);
            // A pool created with zero elements has to grow on this Get. The callback sets Lit
            // before the copy is enabled, so LitOnEnable comes out true.
            Assert.True(Pool.Create(prefab, 0).Get<Lamp>(lamp => lamp.Lit = true).LitOnEnable);
        }

        [Fact]
        public void MoveDirectionYMovesAnUprightTransformUp()
        {
            Transform lift = new GameObject("Lift").transform;
            // A new transform has identity rotation, so its local Y is world up. Moving 2 along it
            // lands at (0, 2, 0).
            lift.MoveDirectionY(2f);
            Assert.Equal(new Vector3(0f, 2f, 0f), lift.position);
        }

        [Fact]
        public void PoolsManagerHandsOutAnElementOfThePoolItsEnumKeyNames()
        {
            var settings = ScriptableObject.CreateInstance<PoolSettingsManager>();
            var frost = new GameObject("Frost");
            settings.PoolsContainers = new List<PoolsContainer>
            {
                new PoolsContainer
                {
                    // One container keyed by PoolType.FX_SuperShoot holds one pool named after the
                    // enum value FrostSuperShootEffect. GetElement finds that pool through the
                    // matching enum and value name.
                    Name = "SuperShoot", PoolContainerType = PoolType.FX_SuperShoot,
                    PoolsContainerDatas = new[] { new PoolsContainerData { PoolName = "FrostSuperShootEffect", InitCount = 1, PoolPrefab = frost } }
                }
            };
            new GameObject("Pools").AddComponent<PoolsManager>();
            PoolsManager.Instance.Init(settings);

            var effect = PoolsManager.Instance.GetElement<Transform, PoolEnums.FX_SuperShoot>(PoolEnums.FX_SuperShoot.FrostSuperShootEffect);
            // The element is a copy of the "Frost" prefab, and Unity names copies after their
            // source, so only the start of the name is checked.
            Assert.StartsWith("Frost", effect.name);
        }

        // The game's scene, with the persistent managers of earlier tests removed so the scene's own copies stay.
        private static void Scene()
        {
            if (AudioManager.Instance != null) Object.DestroyImmediate(AudioManager.Instance.gameObject);
            if (CheatManager.Instance != null) Object.DestroyImmediate(CheatManager.Instance.gameObject);
            Host.SceneBuilder.Load();
            // Five frames let the scene's Awake and Start calls finish, including the managers it
            // creates.
            Host.Program.Frames(5);
        }

        [Fact]
        public void TheScenesInitializerStartsAnalyticsAndMakesEachFlaggedManagerOnceAcrossARestart()
        {
            // Scene runs inside Log, so the analytics start-up message written while the scene
            // initialises is captured.
            Assert.Contains("[GameAnalytics] Initialize", Log(Scene));
            GameManager before = GameManager.Instance;
            before.RestartLevel();
            // The restart replaces GameManager, and Eventually waits up to two seconds for the new
            // instance to appear.
            Assert.True(Eventually(() => GameManager.Instance != before, 2f));

            // Each of the five flagged managers must exist exactly once after the restart. A
            // second copy from the reload would make a count 2.
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { Object.FindObjectsOfType<Core.Systems.InputController>().Length, Object.FindObjectsOfType<TapticManager>().Length,
                Object.FindObjectsOfType<NetworkConnection>().Length, Object.FindObjectsOfType<CheatManager>().Length, Object.FindObjectsOfType<AnalyticsManager>().Length });
        }

        [Fact]
        public void TheGamesLoseSoundPlaysThroughTheSceneAudioManagerUntilItsGroupStops()
        {
            Scene();
            Host.Program.Tap(new Vector3(540f, 900f, 0f));
            GameManager.Instance.LoseLevel();

            // Single throws unless exactly one stream is playing, so the lose sound must be the
            // only sound on the manager.
            var lose = AudioManager.Instance.GetComponentsInChildren<AudioStream>().Single(s => s.AudioSource.isPlaying);
            Assert.Equal("Lose", lose.AudioSource.clip.name);
            Assert.Equal(1f, lose.AudioSource.volume);
            // Stopping the Sound group halts that stream right away, with no frames run in
            // between.
            AudioManager.Instance.StopPlayingGroup(SoundType.Sound);
            Assert.False(lose.AudioSource.isPlaying);
        }

        [Fact]
        public void TheSpaceKeyOpensAndClosesTheCheatMenuAndItsNextLevelButtonLoadsTheNextLevel()
        {
            Scene();
            // The cheat canvas starts hidden, so it is searched with includeInactive set.
            var canvas = CheatManager.Instance.GetComponentInChildren<Canvas>(true).gameObject;

            Host.Program.Run("key Space");
            Assert.True(canvas.activeSelf);
            Assert.True(GameManager.Instance.IsCheatMenuOpen);
            // The first cheat button is pressed. After thirty frames the stored level has moved to
            // 1 and the menu has closed itself.
            canvas.GetComponentInChildren<Core.Cheat.Button>().GetComponentInChildren<UiButton>().Press();
            Host.Program.Frames(30);
            Assert.Equal(1, PrefsContainer.Level);
            Assert.False(canvas.activeSelf);
            Assert.False(GameManager.Instance.IsCheatMenuOpen);
        }


        /// <summary>
        /// Reads each cheat button's private label, inactive buttons included. Single throws if no
        /// button, or more than one, has that text.
        /// </summary>
        private static Core.Cheat.Button CheatButton(string text) =>
            CheatManager.Instance.GetComponentsInChildren<Core.Cheat.Button>(true).Single(b => ((Text)GetField(b, "_text")).text == text);

        [Fact]
        public void BuildCanvasMakesEachLoadedMenuAWindowOfItsNameOpenedByAButtonUnderItsPathInTheRootWindow()
        {
            Scene();
            // A window is registered as the resource "Cheats/Guards", and the private hierarchy
            // map puts the "Guards" menu under the path "Enemies". BuildCanvas reads both.
            Resources.Register("Cheats/Guards", new GameObject("Guards").AddComponent<Core.Cheat.Window>());
            ((Dictionary<string, List<string>>)GetField(CheatManager.Instance, "_hieractory"))["Guards"] = new List<string> { "Enemies" };
            CheatManager.BuildCanvas();

            Core.Cheat.Window guards = ((List<Core.Cheat.Window>)GetField(CheatManager.Instance, "_windows")).First(w => w.Title == "Guards");
            Core.Cheat.Button entry = CheatButton("Guards");
            Assert.Equal("Enemies", entry.GetComponentInParent<Core.Cheat.Group>(true).Path);
            // Space opens the menu first, so the entry's button sits in an active hierarchy when
            // it is pressed.
            Host.Program.Run("key Space");
            ((UiButton)GetField(entry, "_button")).Press();
            Assert.True(guards.gameObject.activeSelf);
        }

        [Fact]
        public void ACheatButtonInAGroupKeepsItsOwnScaleUnderAScaledCanvas()
        {
            Scene();
            // The canvas is halved in scale before the button is added. A button created under the
            // "Level" group must still keep a local scale of one.
            CheatManager.Instance.GetComponentInChildren<Canvas>(true).transform.localScale = Vector3.one * 0.5f;
            CheatManager.AddButton(groupPath: "Level", buttonText: "Win");
            Assert.Equal(Vector3.one, CheatButton("Win").transform.localScale);
        }

        [Fact]
        public void RateUsTakesStarsReportsTheRatingAndAfterTheTopOneNeverShowsAgainWhileCloseWaitsADay()
        {
            var go = new GameObject("RateUs");
            // The window stays inactive while its private fields are injected, so its enable-time
            // setup sees stars, buttons and canvas groups.
            go.SetActive(false);
            var rate = go.AddComponent<RateUs>();
            var stars = Enumerable.Range(1, 5).Select(i => NewButton("Star" + i, go)).ToArray();
            // Each star gets a CanvasGroup, because the window shows selected and unselected stars
            // through alpha.
            foreach (var star in stars) star.gameObject.AddComponent<CanvasGroup>();
            var close = NewButton("Close", go);
            var submit = NewButton("Submit", go);
            SetField(rate, "_stars", stars);
            SetField(rate, "_closeButtons", new[] { close });
            SetField(rate, "_rateUsButton", submit);
            SetField(rate, "_windowCanvasGroup", go.AddComponent<CanvasGroup>());
            SetField(rate, "_backgroundCanvasGroup", new GameObject("Background").AddComponent<CanvasGroup>());
            go.SetActive(true);
            // Submitting reports the rating through AnalyticsManager, so one is created if no
            // earlier test left one.
            if (AnalyticsManager.Instance == null) new GameObject("Analytics").AddComponent<AnalyticsManager>();

            Assert.True(rate.IsNeedShow);
            rate.SetActive(true);
            close.Press();
            Assert.Equal(0f, go.GetComponent<CanvasGroup>().alpha);
            // Closing hides the window, which goes to alpha 0, and holds it back for the rest of
            // the day.
            Assert.False(rate.IsNeedShow);
            // The stored show date is moved back to yesterday in yyyyMMdd form, which makes the
            // window due again.
            PrefsContainer.RateUsDateShow = DateTime.UtcNow.AddDays(-1).ToString("yyyyMMdd");
            Assert.True(rate.IsNeedShow);

            rate.SetActive(true);
            // Submit stays disabled and the stars sit at half alpha until a star is chosen.
            Assert.False(submit.interactable);
            Assert.Equal(0.5f, stars[0].GetComponent<CanvasGroup>().alpha);
            stars[4].Press();
            // Pressing the fifth star lights every star up to it, so the third star reaches full
            // alpha.
            Assert.Equal(1f, stars[2].GetComponent<CanvasGroup>().alpha);
            Assert.Contains("design rate_us = 5", Log(() => submit.Press()));
            // After 100 frames the window has faded out, and because the top rating was given,
            // IsNeedShow stays false.
            Host.Program.Frames(100);
            Assert.Equal(0f, go.GetComponent<CanvasGroup>().alpha);
            Assert.False(rate.IsNeedShow);
        }

        [Fact]
        public void NetworkConnectionReportsTheLocalHostReachableOnceAndKeepsTheResult()
        {
            var go = new GameObject("Net");
            // The object is inactive while the address and the 0.5-second interval are injected,
            // and the handler is subscribed before activation, so the first report is not missed.
            go.SetActive(false);
            var net = go.AddComponent<NetworkConnection>();
            SetField(net, "_pingAddress", "127.0.0.1");
            SetField(net, "_checkInterval", 0.5f);
            var changes = new List<bool>();
            net.OnChangedInternetConnection += changes.Add;
            go.SetActive(true);

            // Steps 1/60-second frames, up to 600 of them, until a change arrives. The short
            // sleeps give the check real time to answer.
            for (var i = 0; i < 600 && changes.Count == 0; i++) { PlayerLoop.Step(1 / 60f); Thread.Sleep(2); }
            // Another 120 frames of 1/60 second, about two simulated seconds or four check
            // intervals, show that an unchanged result is not reported again.
            for (var i = 0; i < 120; i++) { PlayerLoop.Step(1 / 60f); Thread.Sleep(1); }
            Assert.Equal(new[] { true }, changes);
            Assert.True(net.IsHasConnection);
        }

        [Fact]
        public void ChangeSceneLoadsTheNamedSceneSyncOrAsyncAndReportsProgressAndTheEnd()
        {
            var built = 0;
            // The Game scene is registered with a builder that counts its runs, so each real load
            // adds one to built.
            UnityEngine.SceneManagement.SceneManager.Register((int)ScenesName.Game, "Game", () => built++);
            var go = new GameObject("Scenes");
            // The manager is kept across loads, or loading Game would remove it before it could
            // report.
            Object.DontDestroyOnLoad(go);
            var scenes = go.AddComponent<Core.SceneManager>();
            var progress = new List<float>();
            var ended = new List<ScenesName>();
            scenes.OnSceneLoadingProcess += progress.Add;
            scenes.OnSceneLoadingEnded += (result, name) => ended.Add(name);

            scenes.ChangeScene(ScenesName.Game);
            // A synchronous change builds the scene before the call returns.
            Assert.Equal(1, built);
            scenes.ChangeScene(ScenesName.Game, true);
            // The asynchronous load needs frames to finish. Afterwards the last progress value is
            // 1, and both loads have reported their end.
            Host.Program.Frames(120);
            Assert.Equal(2, built);
            Assert.Equal(1f, progress.Last());
            Assert.Equal(new[] { ScenesName.Game, ScenesName.Game }, ended);
            // The kept object is destroyed, so it does not carry into later tests.
            Object.DestroyImmediate(go);
        }
    }
}
