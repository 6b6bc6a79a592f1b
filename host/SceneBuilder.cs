// Unity's part: builds in code the scene a scene file would describe (scene 0 "Game"): the GameManager and every
// object its serialized fields name, the UI pages, the player, the level prefabs and the managers. The game's
// classes are reached by name through reflection; missing art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the whole scene in code. It keeps static state across the helpers: the inactive
    /// prefabs root, the button slot counter and the canvas. Build resets or replaces all of these
    /// on each call.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// Layer numbers shared by objects and masks. For example, the ammo obstacle mask (1
        /// &lt;&lt; 10) | (1 &lt;&lt; 11) is 3072, and the kill mask (1 &lt;&lt; 9) | (1 &lt;&lt;
        /// 12) is 4608.
        /// </summary>
        public const int PlayerLayer = 8, EnemyLayer = 9, ObstacleLayer = 10, GroundLayer = 11, BodyLayer = 12;
        /// <summary>
        /// Reference screen size in pixels. Pages are this big, and the canvas is placed so that
        /// its pixels match the points used by tap.
        /// </summary>
        public const float Width = 1080f, Height = 1920f;

        // "car", "bonus" or "bonuscar" plays that level through LevelManager's debug level.
        public static string DebugLevel;

        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// The game's assembly, loaded once by name. T looks up type names in it, and AutoFill only
        /// walks types declared in it.
        /// </summary>
        private static readonly Assembly Game = Assembly.Load("Security");
        // Fields a scene leaves empty on purpose: the code checks them for null.
        private static readonly HashSet<string> LeftEmpty = new HashSet<string> { "_alertButton", "_debugLevel", "_testEnemyChanger", "_lodGroup" };
        /// <summary>
        /// Parentless, and therefore inactive, root for templates: level prefabs, pool prefabs, the
        /// cheat manager, and fields whose names contain "prefab". It is never activated.
        /// </summary>
        private static GameObject prefabs;
        /// <summary>
        /// Keyed by theme name. The theme loop in BuildManagers looks up every LevelThemeType
        /// value's ToString() here, so a theme value with no entry would throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, float[]> Looks = new Dictionary<string, float[]>
        {
            ["Classic"] = new[] { 1f, 1f, 1f, 0.8f, 0.8f, 0.8f, 20f, 100f },
            ["Day"] = new[] { 1f, 0.95f, 0.8f, 0.7f, 0.85f, 1f, 40f, 160f },
            ["Night"] = new[] { 0.35f, 0.4f, 0.7f, 0.05f, 0.05f, 0.15f, 10f, 60f },
            ["All"] = new[] { 0.9f, 0.85f, 0.9f, 0.5f, 0.5f, 0.6f, 30f, 120f },
        };
        /// <summary>
        /// Counts UiButton calls since the start of Build and decides each new button's place in
        /// the top row.
        /// </summary>
        private static int buttonSlot;

        /// <summary>
        /// Set by BuildUi on each build. Program.Screen reads it to find the pages.
        /// </summary>
        public static GameObject Canvas { get; private set; }

        public static void Register()
        {
            // Build is not called here. It runs as scene 0's factory whenever the scene is loaded.
            SceneManager.Register(0, "Game", () => Build());
        }

        // Registers scene 0 and loads it: the usual start of a run or a test.
        public static void Load()
        {
            // The scene must be registered before LoadScene can load index 0.
            Register();
            SceneManager.LoadScene(0);
        }

        // Builds every object under inactive roots, sets the fields, then activates the roots (GameManager first),
        // as Unity does when it loads a scene. Returns the GameManager's object.
        public static GameObject Build()
        {
            LayerMask.SetLayerName(PlayerLayer, "Player");
            LayerMask.SetLayerName(EnemyLayer, "Enemy");
            LayerMask.SetLayerName(ObstacleLayer, "Obstacle");
            LayerMask.SetLayerName(GroundLayer, "Ground");
            LayerMask.SetLayerName(BodyLayer, "Body");
            // Resources.Load on these paths then returns an empty settings asset and two blank
            // sprites instead of nothing.
            Resources.Register("AlvolixSettings", ScriptableObject.CreateInstance(T("AlvolixSettings")));
            Resources.Register("LuckyWheels/KeyReward", new Sprite("KeyReward"));
            Resources.Register("LuckyWheels/CoinsReward", new Sprite("CoinsReward"));
            // Reset so that every build lays out its buttons from the first slot again.
            buttonSlot = 0;
            // Made before any builder runs, because nearly all of them put templates under it.
            prefabs = Obj("Prefabs", null);

            var roots = new List<GameObject>();
            // The GameManager object is the first root added, so it is the first one activated
            // below.
            GameObject gmGo = Obj("GameManager", null);
            Component gm = Add(gmGo, "StealthShooter.GameManager");
            roots.Add(gmGo);
            Root("EventSystem", roots).AddComponent<EventSystem>();
            // The order matters. BuildSettings reads _tapToStartPage from BuildUi. BuildPlayer
            // needs Canvas and _superShootButton. BuildCombat needs _mainCharacter. BuildCars
            // reaches the player's third child, which BuildPlayer creates.
            BuildManagers(gm, roots);
            BuildUi(gm, roots);
            BuildSettings(gm);
            BuildPlayer(gm, roots);
            BuildCombat(gm);
            BuildLevels(gm, roots);

            // AutoFill runs after every explicit Set, so it only fills fields that are still
            // empty. The prefabs root is included, and inactive children are searched too.
            foreach (GameObject root in roots.Concat(new[] { prefabs }))
            {
                foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    // Depth 3 lets a game component made for a field get fields of its own, and
                    // those fields their own, before recursion stops.
                    if (c.GetType().Assembly == Game) AutoFill(c, c.gameObject, 3);
                }
            }
            // BuildRewards runs after AutoFill because it reads fields that AutoFill created, such
            // as _parentClaimButton and _rewardedBlock.
            BuildRewards(gm);
            // Roots are activated in the order they were added, starting with the GameManager. The
            // prefabs root is not in this list and stays inactive.
            foreach (GameObject root in roots) root.SetActive(true);
            return gmGo;
        }

        // The reward pages' nesting a prefab would have (a parent hides its button), visible faders, and a key
        // cage in each level preset.
        private static void BuildRewards(Component gm)
        {
            // Lets the helpers below take a field holding either a GameObject or a component.
            Transform Of(object o) => o is GameObject go ? go.transform : ((Component)o).transform;
            // Reparents the child field's object under the parent field's object, keeping its
            // local position because worldPositionStays is false.
            void Nest(object owner, string parent, string child) => Of(Get(owner, child)).SetParent(Of(Get(owner, parent)), false);
            // Every UiFader under the object, inactive ones included, starts fully shown and fades
            // over 0.3 seconds.
            void Faders(GameObject go)
            {
                foreach (Component fader in go.GetComponentsInChildren<MonoBehaviour>(true).Where(T("Core.UI.UiFader").IsInstanceOfType))
                {
                    Set(fader, "_activeFade", 1f);
                    Set(fader, "_fadeDuration", 0.3f);
                }
            }
            Nest(Get(gm, "_claimGiftPage"), "_parentClaimButton", "_claimButton");
            Component wheel = (Component)Get(gm, "_luckyWheelPage");
            // The spin button's parent field points at the button's own object, so hiding that
            // parent hides the button.
            Set(wheel, "_tapToSpinParent", ((Component)Get(wheel, "_tapToSpinButton")).gameObject);
            Faders(wheel.gameObject);
            Faders(((Component)Get(gm, "_lootKeys")).gameObject);
            Component chests = (Component)Get(gm, "_chestsPage");
            foreach (string field in new[] { "_noThanksButton", "_continueButton" })
                ((Component)Get(chests, field)).gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            Component skins = (Component)Get(Get(gm, "_tapToStartPage"), "_bowSelectorWindow");
            foreach (string field in new[] { "_bowSelectorElementPrefab", "_handSelectorElementPrefab" })
                Nest(Get(skins, field), "_rewardedBlock", "_rewardedButton");
            foreach (string page in new[] { "_losePage", "_winPage" })
                Nest(Get(Get(gm, page), "_rewardedBlock"), "_alternativeParent", "_alternativeButton");

            // GetRandomSkinButton reaches its video label through child 0/0/1/1.
            GameObject random = Obj("GetRandomSkinButton", skins.gameObject, true);
            // Without a raycast target the button could not be hit by a tap.
            random.AddComponent<Image>().raycastTarget = true;
            // Body is made before any other child of random, so it is child 0. Frame is Body's
            // only child (0), Gift and Row are Frame's children 0 and 1, and Label and Video are
            // Row's children 0 and 1. The path 0/0/1/1 therefore ends at Video.
            GameObject frame = Obj("Frame", Obj("Body", random, true), true);
            Obj("Gift", frame, true);
            GameObject row = Obj("Row", frame, true);
            Obj("Label", row, true);
            Obj("Video", row, true);
            Component randomButton = Add(random, "StealthShooter.GetRandomSkinButton");
            Set(randomButton, "OnRewarded", new UnityEngine.Events.UnityEvent());
            Set(randomButton, "_adRewardType", Enum.Parse(T("AdRewardType"), "random_skin"));
            Set(randomButton, "_backgrounNoRewarded", Add(Obj("NoRewarded", random, true), "Core.UI.UiFader"));
            Set(randomButton, "_giftIcon", Obj("GiftIcon", random, true).AddComponent<Image>());
            // Object names come from the field names without the leading underscore, for example
            // "_videoIcon" becomes "videoIcon".
            foreach (string field in new[] { "_loading", "_icon", "_videoIcon" }) Set(randomButton, field, Obj(field.TrimStart('_'), random, true));
            Faders(random);

            foreach (Component preset in prefabs.GetComponentsInChildren<MonoBehaviour>(true).Where(T("StealthShooter.LevelPreset").IsInstanceOfType))
            {
                var enemies = (Array)Get(preset, "_enemies");
                // Presets without enemies get no cage. The loop level's camera preset is one of
                // these.
                if (enemies.Length == 0) continue;
                // The offset is from the first enemy's world position. Guard1 at (-2, 0, 35) puts
                // the cage at (-3, 1, 33).
                Vector3 at = ((Component)enemies.GetValue(0)).transform.position + new Vector3(-1f, 1f, -2f);
                GameObject cage = Obj("KeyCage", preset.gameObject);
                cage.transform.position = at;
                // On the enemy layer, so ammo whose kill mask includes that layer can hit the
                // cage's sphere.
                cage.layer = EnemyLayer;
                cage.AddComponent<Animator>();
                cage.AddComponent<SphereCollider>().radius = 0.6f;
                Component keyCage = Add(cage, "StealthShooter.KeyCage");
                Set(keyCage, "_key", Obj("Key", cage).transform);
                Set(keyCage, "_glowFX", Obj("GlowFX", cage).AddComponent<ParticleSystem>());
                Set(keyCage, "_pickUpFX", Obj("PickUpFX", cage).AddComponent<ParticleSystem>());
                Set(keyCage, "_durationMoveForward", 0.3f);
                Set(keyCage, "_durationKeyMovement", 0.7f);
            }
        }

        /// <summary>
        /// Makes an inactive parentless object and adds it to the roots that Build activates at the
        /// end.
        /// </summary>
        private static GameObject Root(string name, List<GameObject> roots)
        {
            GameObject go = Obj(name, null);
            roots.Add(go);
            return go;
        }

        // ---- managers -------------------------------------------------------------------------------------
        private static void BuildManagers(Component gm, List<GameObject> roots)
        {
            GameObject go = gm.gameObject;
            // Every setting here is written straight into the component's field, as a scene file
            // would hold it.
            Set(gm, "_showRateAfterLevel", 3);
            Component rank = Add(go, "RankController", "StealthShooter.RankController");
            Set(gm, "_rankController", rank);
            // Three ranks, reached at 0, 100 and 300 XP, with icons Rank1 to Rank3.
            Set(rank, "_rankDatas", new[] { 0, 100, 300 }.Select((xp, i) => Plain("StealthShooter.RankData", "ReachAfter", xp, "RankIcon", new Sprite("Rank" + (i + 1)))));
            // Enemy ranks drop 3, 4 and 5 XP in turn.
            Set(rank, "_enemyRankDatas", Enumerable.Range(0, 3).Select(i => Plain("StealthShooter.EnemyRankData", "DropXpCount", 3 + i, "RankIcon", new Sprite("EnemyRank" + i), "ForceMultiplier", 20f, "DistanceForPressingButton", 1.5f)));

            Component gifts = Add(go, "GiftController", "StealthShooter.GiftController");
            Set(gm, "_giftController", gifts);
            // The strings are parsed into the game's enums by Convert, so each must be a value
            // name of its enum. The first bow is unlocked by force, the others at random. Entry 1
            // uses the sound "Frost", and the others use their effect name.
            Set(gifts, "_bowWithEffectDatas", new[] { "Default", "Freese", "Electro" }.Select((e, i) => Plain("StealthShooter.BowWithEffectData", "KillEffect", e, "SoundKillEffect", i == 1 ? "Frost" : e, "NameInUI", e + " bow", "UnlockType", i == 0 ? "Force" : "RandomUnlock", "Icon", new Sprite("Bow" + e))));
            Set(gifts, "_handGiftDatas", new[] { "Default", "Deadpool", "Lizard" }.Select((h, i) => Plain("StealthShooter.HandGiftData", "HandType", h, "NameInUI", h + " hands", "UnlockType", i == 0 ? "Force" : "RandomUnlock", "Icon", new Sprite("Hand" + h))));
            Set(gifts, "_xpGiftDatas", new[] { 50, 100 }.Select(xp => Plain("StealthShooter.XpGiftData", "Xp", xp, "NameInUI", xp + " XP", "Icon", new Sprite("Xp"))));

            Component daily = Add(go, "DailyRewardManager", "StealthShooter.DailyRewardManager");
            Set(gm, "_dailyRewardManager", daily);
            // Seven days. Day 4 gives the Electro bow and Lizard hands, and every other day gives
            // 50 × d XP, for example day 1 gives 50 and day 7 gives 350.
            Set(daily, "_dailyRewards", Enumerable.Range(1, 7).Select(d => d == 4
                ? Plain("StealthShooter.DailyRewardData", "RewardType", "Skins", "Bow", "Electro", "Hands", "Lizard", "RewardText", "Skins")
                : Plain("StealthShooter.DailyRewardData", "RewardType", "Xp", "XpCount", 50 * d, "RewardText", 50 * d + " XP")));

            Component keys = Add(go, "LootKeysManager", "StealthShooter.LootKeysManager");
            Set(gm, "_lootKeysManager", keys);
            Set(keys, "_maxKeys", 3);
            Set(keys, "_chenseSpawnKey", 0.5f);

            Component themes = Add(go, "LevelThemesManager", "StealthShooter.LevelThemesManager");
            Set(gm, "_levelThemesManager", themes);
            Type levelType = T("Core.LevelType"), themeType = T("Core.LevelThemeType"), themeData = T("StealthShooter.LevelThemeData");
            // The key and value types exist only in the game assembly, so the dictionary type is
            // built through reflection.
            var byLevel = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(levelType, themeData.MakeArrayType()));
            foreach (object lt in Enum.GetValues(levelType))
            {
                // One theme asset for every pair of level type and theme. Convert turns the list
                // of objects into the typed array the dictionary holds.
                byLevel[lt] = Convert(Enum.GetValues(themeType).Cast<object>().Select(theme =>
                {
                    ScriptableObject data = ScriptableObject.CreateInstance(themeData);
                    data.name = lt + "_" + theme;
                    // AutoFill runs first and the Set calls below run after it, so the explicit
                    // lighting values replace whatever AutoFill put in those fields.
                    AutoFill(data, prefabs, 1);
                    Set(data, "Theme", theme);
                    // Plain per-theme lighting: light, ambient and fog colours, fog from-to distances.
                    float[] v = Looks[theme.ToString()];
                    Set(data, "DirectionLightColor", new Color(v[0], v[1], v[2]));
                    // Ambient light is half the light colour. For "Day", (1, 0.95, 0.8) gives
                    // (0.5, 0.475, 0.4).
                    Set(data, "AmbientColor", new Color(v[0] * 0.5f, v[1] * 0.5f, v[2] * 0.5f));
                    Set(data, "FogColor", new Color(v[3], v[4], v[5]));
                    Set(data, "FogSize", Plain("Core.MinMax", "Min", v[6], "Max", v[7]));
                    return (object)data;
                }).ToList(), themeData.MakeArrayType());
            }
            Set(themes, "_levelDatas", byLevel);

            Set(gm, "_tutorialController", Add(go, "TutorialController", "StealthShooter.TutorialController"));
            Component dropper = Add(go, "XpDropper", "StealthShooter.Dropper");
            Set(gm, "_xpDropper", dropper);
            // The template coin sits under the prefabs root, and the pool object hangs under the
            // dropper.
            Set(dropper, "_pool", PoolOf(dropper.gameObject, "XpPool", Prefab("XpCoin", "StealthShooter.Money")));

            Component audio = Add(Root("AudioManager", roots), "Core.AudioManager");
            var clips = new Dictionary<string, AudioClip>();
            // Every enum in the Core namespace whose name starts with "Sound", except SoundType
            // itself, gets a one-second clip per value name. A name shared by two enums maps to
            // one key, and the later clip replaces the earlier one.
            foreach (Type e in Game.GetTypes().Where(t => t.IsEnum && t.Namespace == "Core" && t.Name.StartsWith("Sound") && t.Name != "SoundType"))
            {
                foreach (string n in Enum.GetNames(e)) clips[n] = new AudioClip(n, 1f);
            }
            Set(audio, "_enumToAudioClip", clips);
            Component ads = Add(Root("AdvertisingManager", roots), "StealthShooter.AdvertisingManager");
            Set(ads, "_timeBetweenInterstitial", 30f);
            Set(ads, "_noThanksDelay", 1f);

            // The Initializer and its settings asset make the managers the flags name and start the listed
            // services (analytics makes its AnalyticsManager from the prefab).
            ScriptableObject settings = ScriptableObject.CreateInstance(T("Core.Settings.InitializeSettingsManager"));
            foreach (string flag in new[] { "InputController", "TapticManager", "NetworkConnection", "CheatManager", "IsIncludeCheatManagerInBuild" })
                Set(settings, flag, true);
            Component analytics = Prefab("AnalyticsInitializer", "StealthShooter.AnalyticsInitializer");
            Set(analytics, "_controllerPrefab", Prefab("AnalyticsManager", "StealthShooter.AnalyticsManager"));
            // Get returns the manager template just assigned, so the flag is set on the prefab
            // itself.
            Set(Get(analytics, "_controllerPrefab"), "_isDebugLog", true);
            Set(settings, "ServiceInitializers", new[] { analytics });
            Set(Add(Root("Initializer", roots), "Core.Initializer"), "_settings", settings);

            // Under the prefabs root, so this object is only a template and never runs itself.
            GameObject cheatGo = Obj("CheatManager", prefabs);
            Component cheat = Add(cheatGo, "Core.CheatManager");
            Set(settings, "CheatManagerPrefab", cheat);
            GameObject cheatCanvas = Obj("CheatCanvas", cheatGo, true);
            cheatCanvas.AddComponent<Canvas>();
            // The cheat canvas starts hidden.
            cheatCanvas.SetActive(false);
            Set(cheat, "_rootCancas", cheatCanvas.GetComponent<Canvas>());
            // UiButton gives this button a slot in the top row like any other.
            Set(cheat, "_backgroundButton", UiButton(cheatCanvas, "CheatBackground"));
        }

        // ---- UI ---------------------------------------------------------------------------------------------
        private static void BuildUi(Component gm, List<GameObject> roots)
        {
            // Assigned before any page is made, because Page and Obj parent everything UI under
            // it.
            Canvas = Root("Canvas", roots);
            Canvas.AddComponent<RectTransform>();
            Canvas.AddComponent<Canvas>();
            var rt = (RectTransform)Canvas.transform;
            rt.sizeDelta = new Vector2(Width, Height);
            // Centred at half the size, which with a centre pivot makes the canvas span 0 to 1080
            // by 0 to 1920, the same pixel space that tap uses.
            rt.position = new Vector3(Width / 2f, Height / 2f, 0f);

            // The start page is active from the start and covers the whole canvas.
            Component tap = Page(gm, "_tapToStartPage", "StealthShooter.TapToStart", "TapToStart", true);
            var tapImage = tap.gameObject.AddComponent<Image>();
            tapImage.raycastTarget = true;
            // Call finds the game's PointerClick method by name with zero parameters and invokes
            // it when the trigger gets a click.
            tap.gameObject.AddComponent<PointerClickTrigger>().OnClick = () => Call(tap, "PointerClick");
            // A null GameManager means the page is only stored on the start page, not on the
            // GameManager.
            Component skins = Page(null, null, "StealthShooter.SkinSelectorWindow", "SkinSelectorWindow", false);
            Set(tap, "_bowSelectorWindow", skins);
            Set(skins, "_bowSelectorElementPrefab", Prefab("BowSelectorElement", "StealthShooter.BowSelectorElement"));
            Set(skins, "_handSelectorElementPrefab", Prefab("HandSelectorElement", "StealthShooter.HandSelectorElement"));
            Progression(tap);

            Component play = Page(gm, "_gameplayPage", "StealthShooter.GameplayPage", "GameplayPage", false);
            // Stored on the GameManager here so that BuildPlayer can hand the same component to
            // the main character.
            Component super = Add(Obj("SuperShoot", play.gameObject, true), "StealthShooter.SuperShoot");
            Set(super, "_timeToCharge", 10f);
            Set(gm, "_superShootButton", super);

            Component win = Page(gm, "_winPage", "StealthShooter.WinPage", "WinPage", false);
            Progression(win);
            Set(win, "_canvasGroup", win.gameObject.AddComponent<CanvasGroup>());
            Component multiplier = Add(Obj("MultiplierXp", win.gameObject, true), "StealthShooter.MultiplierXp");
            Set(win, "_multiplierXp", multiplier);
            // Three containers, multiplying by 2, 3 and 5.
            Set(multiplier, "_multiplierContainers", new[] { 2f, 3f, 5f }.Select(m => Plain("StealthShooter.MultiplierContainer", "MultiplyValue", m)));
            Page(gm, "_losePage", "StealthShooter.LosePage", "LosePage", false);
            Page(gm, "_claimGiftPage", "StealthShooter.ClaimGiftPage", "ClaimGiftPage", false);

            Component chests = Page(gm, "_chestsPage", "StealthShooter.ChestsPage", "ChestsPage", false);
            Set(chests, "_showElementsDelay", 0.5f);
            Set(chests, "_addKeysByRewardState", new[] { 1, 2 });
            // Four rewards for three chests.
            Set(chests, "_rewards", new[] { Reward("Xp", 50), Reward("Key", 1), Reward("RandomSkin", 0), Reward("Xp", 100) });
            Set(chests, "_alternativeBestReward", Reward("RandomSkin", 0));
            GameObject content = Obj("Content", chests.gameObject, true);
            Set(chests, "_content", content.transform);
            for (int i = 0; i < 3; i++) Add(Obj("Chest" + (i + 1), content, true), "StealthShooter.ChestUiElement");

            Component wheel = Page(gm, "_luckyWheelPage", "StealthShooter.LuckyWheelPage", "LuckyWheelPage", false);
            Set(wheel, "_bestRewardsCount", 1);
            // Six rewards, of which only the first is marked best, matching a best-reward count of
            // 1.
            Set(wheel, "_rewards", new[] { Reward("Key", 1, true), Reward("Xp", 50), Reward("Xp", 100), Reward("Key", 2), Reward("Xp", 150), Reward("Xp", 200) });
            Set(wheel, "_alternativeBestReward", Reward("Xp", 300));
            Component spinner = Add(Obj("LuckyWheel", wheel.gameObject, true), "StealthShooter.LuckyWheel");
            Set(wheel, "_luckyWheel", spinner);
            // Eight segments, the same number of segment objects made below.
            Set(spinner, "_segments", 8);
            Set(spinner, "_additionalSpeenSegments", 2);
            Set(spinner, "_rotateDuration", 3f);
            // Falls from 1 at the start to 0 at the end.
            Set(spinner, "_rotateAnimationCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
            GameObject segments = Obj("Segments", wheel.gameObject, true);
            Set(wheel, "_segmentsParent", segments.transform);
            for (int i = 0; i < 8; i++) Add(Obj("Segment" + (i + 1), segments, true), "StealthShooter.LuckyWheelSegment");
            foreach (string field in new[] { "_rewardedButton", "_noThanksButton" })
            {
                // Ensure makes the button now, before AutoFill has run, so the fader can be added
                // to it. AutoFill later finds the field set and leaves it alone.
                Component button = Ensure(wheel, field);
                button.gameObject.AddComponent(T("Core.UI.UiFader"));
            }

            Component daily = Page(gm, "_dailyRewardPage", "StealthShooter.DailyRewardPage", "DailyRewardPage", false);
            GameObject days = Obj("Days", daily.gameObject, true);
            Set(daily, "_rewardsParent", days.transform);
            for (int i = 0; i < 7; i++) Add(Obj("Day" + (i + 1), days, true), "StealthShooter.DailyRewardElement");
            // The button made by Ensure gets its ad reward type before any AutoFill.
            Set(Ensure(daily, "_rewardButton"), "_adRewardType", Enum.Parse(T("AdRewardType"), "daily_x2"));

            // The rate page is active, but both groups start at zero alpha, not interactable and
            // not blocking raycasts. Until they are shown, Program.Screen lists nothing of this
            // page.
            Component rate = Page(gm, "_rateUs", "StealthShooter.RateUs", "RateUs", true);
            foreach (string field in new[] { "_backgroundCanvasGroup", "_windowCanvasGroup" })
            {
                GameObject panel = Obj(field == "_windowCanvasGroup" ? "RateUsWindow" : "RateUsBackground", rate.gameObject, true);
                var group = panel.AddComponent<CanvasGroup>();
                group.alpha = 0f;
                group.interactable = group.blocksRaycasts = false;
                // The shown background covers the screen, so taps behind the window do not start a match.
                if (field == "_backgroundCanvasGroup")
                {
                    ((RectTransform)panel.transform).sizeDelta = new Vector2(Width, Height);
                    panel.AddComponent<Image>().raycastTarget = true;
                }
                Set(rate, field, group);
            }
            GameObject window = ((Component)Get(rate, "_windowCanvasGroup")).gameObject;
            Set(rate, "_menu", window.transform);
            Set(rate, "_stars", Enumerable.Range(1, 5).Select(i =>
            {
                // Each star takes a slot in the top row and carries its own CanvasGroup.
                Button star = UiButton(window, "Star" + i);
                star.gameObject.AddComponent<CanvasGroup>();
                return star;
            }));
            Set(rate, "_closeButtons", new[] { UiButton(window, "RateUsClose") });
            Set(rate, "_rateUsButton", UiButton(window, "RateUsButton"));

            // Put straight on the canvas rather than made as a page, with its own fader.
            Component keys = Add(Obj("LootKeys", Canvas, true), "StealthShooter.LootKeys");
            Set(gm, "_lootKeys", keys);
            keys.gameObject.AddComponent(T("Core.UI.UiFader"));
            // Three key faders, named Key1 to Key3.
            Set(keys, "_keys", Enumerable.Range(1, 3).Select(i => Add(Obj("Key" + i, keys.gameObject, true), "Core.UI.UiFader")));
            Set(keys, "_delayToHide", 2f);

            Component fade = Page(gm, "_fadeScreen", "StealthShooter.FadeScreen", "FadeScreen", true);
            Set(fade, "_canvasGroup", fade.gameObject.AddComponent<CanvasGroup>());
            Component blood = Page(gm, "_bloodScreen", "StealthShooter.BloodScreen", "BloodScreen", true);
            Set(blood, "_canvasGroup", blood.gameObject.AddComponent<CanvasGroup>());
            ((CanvasGroup)Get(blood, "_canvasGroup")).alpha = 0f;
            Page(gm, "_bonusLevelTimer", "StealthShooter.UiTimer", "BonusLevelTimer", true);
            ((Component)Ensure(Get(gm, "_bonusLevelTimer"), "_timeText")).gameObject.SetActive(false);

            Component targets = Add(gm.gameObject, "TargetsManager", "StealthShooter.TargetsManager");
            Set(gm, "_targetsManager", targets);
            // The marker template sits under the prefabs root, while the pool itself sits on the
            // canvas.
            GameObject marker = Obj("TargetMarker", prefabs, true);
            Add(marker, "StealthShooter.TargetShoot");
            Set(targets, "_targetShootPool", PoolOf(Canvas, "TargetsPool", marker));
        }

        private static Component Page(Component gm, string field, string type, string name, bool active)
        {
            // Every page is a full-size UI object under the canvas.
            GameObject go = Obj(name, Canvas, true);
            ((RectTransform)go.transform).sizeDelta = new Vector2(Width, Height);
            // The active state is set before the component is added.
            go.SetActive(active);
            Component page = Add(go, type);
            // Stored on the GameManager only when one is given.
            if (gm != null) Set(gm, field, page);
            return page;
        }

        // LevelProgression (start and win pages): the level map drawn from pools of icons, backgrounds and connectors.
        private static void Progression(Component page)
        {
            // Icon, background and connector templates go under the prefabs root, and their pools
            // go under the progression object.
            Component progression = Add(Obj("LevelProgression", page.gameObject, true), "StealthShooter.LevelProgression");
            Set(page, "_levelProgression", progression);
            GameObject icon = Obj("LevelIcon", prefabs, true);
            // The level label takes no raycasts, so taps pass through the map.
            Obj("LevelLabel", Obj("Frame", icon, true), true).AddComponent<Text>().raycastTarget = false;
            Set(progression, "_poolIcons", PoolOf(progression.gameObject, "Icons", icon));
            Set(progression, "_poolBackgrounds", new[] { PoolOf(progression.gameObject, "Backgrounds", Obj("LevelBackground", prefabs, true)) });
            Set(progression, "_poolConnectors", new[] { PoolOf(progression.gameObject, "Connectors", Obj("Connector", prefabs, true)) });
        }

        private static object Reward(string type, int value, bool best = false)
        {
            // The values are written after Plain's AutoFill, so they replace whatever AutoFill
            // made.
            object reward = Plain("StealthShooter.RewardedGiftData", "ChestRewardType", type, "Xp", value, "IsBestReward", best, "SpriteXp", new Sprite("XpReward"));
            // Gift is cleared after AutoFill filled it, so the reward holds no gift.
            Set(reward, "Gift", null);
            Set(Get(reward, "XpPlayerCount"), "Min", 10);
            Set(Get(reward, "XpPlayerCount"), "Max", 20);
            return reward;
        }

        // The start page's settings panel: its button slides it out and back; it holds the sound and haptics toggles.
        private static void BuildSettings(Component gm)
        {
            // Reads the page that BuildUi stored, so BuildUi must run first.
            var tap = (Component)Get(gm, "_tapToStartPage");
            Component moveOut = Add(Obj("SettingsPanel", tap.gameObject, true), "StealthShooter.MoveOutButton");
            Set(tap, "_settingsMoveOut", moveOut);
            Set(moveOut, "_button", UiButton(tap.gameObject, "Settings"));
            // The offset the panel moves by: 200 units down.
            Set(moveOut, "_moveOutOn", new Vector2(0f, -200f));
            foreach (string name in new[] { "Audio", "Haptic" })
            {
                // Makes StealthShooter.AudioSettings and StealthShooter.HapticSettings, each with
                // its own button in the top row.
                Component toggle = Add(Obj(name + "Settings", moveOut.gameObject, true), "StealthShooter." + name + "Settings");
                Set(toggle, "_button", UiButton(moveOut.gameObject, name + "Toggle"));
            }
        }

        // ---- player -----------------------------------------------------------------------------------------
        private static void BuildPlayer(Component gm, List<GameObject> roots)
        {
            // The character's root is on the player layer, which the view cones' target mask
            // includes.
            GameObject go = Root("MainCharacter", roots);
            go.layer = PlayerLayer;
            Component player = Add(go, "StealthShooter.MainCharacter");
            Set(gm, "_mainCharacter", player);
            Set(player, "_superShoot", Get(gm, "_superShootButton"));
            GameObject body = Obj("Body", go);
            body.layer = PlayerLayer;
            // Body is the root's child 0, and Camera below becomes child 1.
            body.transform.localPosition = new Vector3(0f, 1f, -0.8f);
            body.AddComponent<SphereCollider>().radius = 0.4f;

            Camera camera = Obj("Camera", go).AddComponent<Camera>();
            // The MainCamera tag lets Camera.main, and so Program.State, find this camera.
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            Camera handCamera = Obj("HandCamera", camera.gameObject).AddComponent<Camera>();
            Set(player, "_camera", camera);
            Set(player, "_handCamera", handCamera);

            // Hands gets its own child under the camera, so it moves with the view.
            Component hands = Add(camera.gameObject, "Hands", "StealthShooter.Hands");
            Set(player, "_hands", hands);
            Set(hands, "_handsAnimator", hands.gameObject.AddComponent<Animator>());
            Type handsState = T("Core.HandsAnimationType");
            // One entry per HandsAnimationType value, whose blend value is its index as a float:
            // the first state is 0, the second 1, and so on.
            Set(hands, "_blendTreeDatas", Enum.GetValues(handsState).Cast<object>().Select((s, i) =>
                Plain("BlendTreeData`1", handsState, "Key", s, "KeyAnimator", "Blend", "Value", (float)i, "StateName", s.ToString())));
            Set(hands, "_shellPosition", Obj("ShellPosition", hands.gameObject).transform);
            Set(hands, "_shootPositions", new[] { Obj("ShootPosition", hands.gameObject).transform });

            // Made as the root's third child (index 2), after Body and Camera. BuildCars relies on
            // that index.
            Component aim = Add(go, "AimController", "StealthShooter.AimController");
            Set(player, "_aimController", aim);
            Set(aim, "_camera", camera);
            Set(aim, "_canvas", Canvas.GetComponent<Canvas>());
            Set(aim, "_animator", aim.gameObject.AddComponent<Animator>());
            Set(aim, "_swapSensitivity", 1f);
            Set(aim, "_aimSprite", Obj("AimSprite", Canvas, true).transform);

            var selectors = new List<object>();
            // Bow, knife and shuriken each get their own child object and weapon component.
            foreach (string kind in new[] { "Bow", "Knife", "Shuriken" })
            {
                Component weapon = Add(go, kind, "StealthShooter." + kind + "Weapon");
                Set(weapon, "_weaponType", kind);
                Set(weapon, "_camera", camera);
                // The spine turns toward the aimed point; what it carries (the shooting direction) turns with it.
                GameObject spine = Obj("Spine", weapon.gameObject);
                Set(weapon, "_parent", camera.transform);
                Set(weapon, "_spine", spine.transform);
                Set(weapon, "_spineRotationOffset", Vector3.zero);
                Set(weapon, "_shooting", Obj("Shooting", spine).transform);
                Set(weapon, "_ammoPoint", new List<Transform> { Obj("AmmoPoint", weapon.gameObject).transform });
                Set(weapon, "_weaponAmmoPrefab", AmmoPrefab(kind));
                // Only the bow becomes the character's weapon and gets skins, a visual and a
                // super-shoot pool.
                if (kind == "Bow")
                {
                    Set(player, "_characterWeapon", weapon);
                    Component skinSelector = Add(weapon.gameObject, "SkinSelector", "StealthShooter.WeaponSkinSelector");
                    Set(weapon, "_weaponSkinSelector", skinSelector);
                    Set(weapon, "_isUseGameProgressForKillEffect", true);
                    Type effect = T("Core.KillEffect");
                    Set(skinSelector, "_skinSelectorData", Enum.GetValues(effect).Cast<object>().Select(e =>
                        Plain("StealthShooter.WeaponVisualData`1", effect, "KillEffect", e, "WeaponSkins", new[] { Obj("Bow" + e, skinSelector.gameObject) })));
                    Set(weapon, "_visual", Obj("Visual", weapon.gameObject).transform);
                    Set(weapon, "_visualArrow", Obj("VisualArrow", weapon.gameObject));
                    Set(weapon, "_superShootPool", PoolOf(weapon.gameObject, "SuperShootPool", Prefab("SuperShootEffect", "StealthShooter.SuperShootEffect").gameObject));
                }
                selectors.Add(Plain("StealthShooter.CharacterWeaponSelector", "WeaponType", kind, "CharacterWeapon", weapon, "Hands", hands));
            }
            // Reversed, so the selectors are stored as Shuriken, Knife, Bow.
            selectors.Reverse();
            Set(player, "characterWeaponSelectors", selectors);
        }

        // Combat: one visual per hand skin under the hands; the saved hand choice turns its own on.
        private static void BuildCombat(Component gm)
        {
            var player = (Component)Get(gm, "_mainCharacter");
            var hands = (Component)Get(player, "_hands");
            // Arrows fly under the character, not under the camera that turns after each walk.
            GameObject quiver = Obj("Quiver", player.gameObject);
            // The bow's ammo points move under the quiver, keeping their local values. Because the
            // quiver is a child of the character, they stop following the camera.
            foreach (Transform point in (List<Transform>)Get(Get(player, "_characterWeapon"), "_ammoPoint")) point.SetParent(quiver.transform, false);
            Type handType = T("Core.HandType");
            // One visual per HandType value, each an object under the hands.
            Set(hands, "_skinsHand", Plain("StealthShooter.SkinSelector`1", handType, "_skinSelectorData", Enum.GetValues(handType).Cast<object>().Select(h =>
                Plain("StealthShooter.SkinSelectorData`1", handType, "Type", h, "Visuals", new[] { Obj("Hands" + h, hands.gameObject) }))));
        }

        private static Component AmmoPrefab(string kind)
        {
            // The bow's ammo type is ArrowAmmo. The knife and shuriken use KnifeAmmo and
            // ShurikenAmmo.
            string type = kind == "Bow" ? "StealthShooter.ArrowAmmo" : "StealthShooter." + kind + "Ammo";
            Component ammo = Prefab(kind + "Ammo", type);
            Set(ammo, "_speed", 60f);
            Set(ammo, "_hitRadiusCollider", 0.1f);
            Set(ammo, "_hitRadiusKilling", 0.5f);
            // Ammo is stopped by obstacles and ground and kills on the enemy and body layers, so
            // hits on guards, their bones and key cages all count.
            Set(ammo, "_obstacleMask", (1 << ObstacleLayer) | (1 << GroundLayer));
            Set(ammo, "_killMask", (1 << EnemyLayer) | (1 << BodyLayer));
            // A thrown knife or shuriken turns its visual.
            if (kind != "Bow") Set(ammo, "_visual", Obj("Visual", ammo.gameObject).transform);
            if (kind == "Bow")
            {
                Type effect = T("Core.KillEffect");
                var visuals = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(effect, typeof(GameObject)));
                // One arrow visual per KillEffect value, keyed by that value.
                foreach (object e in Enum.GetValues(effect)) visuals[e] = Obj("Arrow" + e, ammo.gameObject);
                Set(ammo, "_effectToVisual", visuals);
            }
            return ammo;
        }

        // ---- levels -----------------------------------------------------------------------------------------
        private static void BuildLevels(Component gm, List<GameObject> roots)
        {
            // The level manager root also holds the directional light the manager drives.
            GameObject go = Root("LevelManager", roots);
            Component manager = Add(go, "StealthShooter.LevelManager");
            Set(gm, "_levelManager", manager);
            Set(manager, "_directionLight", Obj("DirectionalLight", go).AddComponent<Light>());
            string[] themes = { "Classic", "Day", "Night" };
            // Level1 is the Classic tutorial, Level2 is Day, and Level3 is the Night loop level
            // with four presets.
            Component[] levels = Enumerable.Range(1, 3).Select(i => BuildLevel("Level" + i, themes[i - 1], i == 1, i == 3)).ToArray();
            // The first two levels play once and the third repeats.
            Set(manager, "_startLevels", levels.Take(2));
            Set(manager, "_loopLevels", levels.Skip(2));
            // The first group has three fills for its two levels, and the second has two fills for
            // its one level.
            Set(manager, "_levelGroupsDatas", new[]
            {
                Plain("StealthShooter.LevelGroupsData", "Levels", levels.Take(2), "FillsByIndex", new[] { 0f, 0.5f, 1f }),
                Plain("StealthShooter.LevelGroupsData", "Levels", levels.Skip(2), "FillsByIndex", new[] { 0f, 1f }),
            });
            // The car template sits under the prefabs root. BuildCars reads it back through the
            // pool to dress it.
            Set(manager, "_backgroundCarPool", PoolOf(go, "BackgroundCars", Obj("BackgroundCar", prefabs)));
            BuildCars(gm, manager, roots);
        }

        // ---- cars, bonus levels, traffic, themes ------------------------------------------------------------
        // Background traffic beside the road; with --level car|bonus|bonuscar, that level sits in the scene as
        // LevelManager's debug level.
        private static void BuildCars(Component gm, Component manager, List<GameObject> roots)
        {
            // Read back through Core.Pool's Prefab property, so the same template the pool holds
            // gets the car parts.
            GameObject traffic = ((Component)Get(manager, "_backgroundCarPool")).GetComponent<Core.Pool>().Prefab;
            Component background = Add(traffic, "StealthShooter.BackgroundCar");
            Set(background, "_skins", new[] { Obj("SkinRed", traffic), Obj("SkinBlue", traffic) });
            Set(background, "_wheels", new[] { Obj("WheelFront", traffic).transform, Obj("WheelBack", traffic).transform });
            Component spawner = Add(Root("TrafficSpawner", roots), "StealthShooter.BackgroundCarSpawner");
            // The spawner sits to the left and behind, and cars move 120 units in 4 seconds.
            spawner.transform.position = new Vector3(-25f, 0f, -20f);
            Set(spawner, "_isSpawnOnlyInGameplay", true);
            Set(spawner, "_durationMovement", 4f);
            Set(spawner, "_lenghtMovement", 120f);
            Set(spawner, "_delayBetweenSpawn", new Vector2(1f, 3f));

            Component level;
            switch (DebugLevel)
            {
                // Without --level only the background traffic is added, and the normal levels
                // play.
                case null: return;
                case "car": level = BuildLevelWithCar(Root("LevelWithCar", roots)); break;
                case "bonus": level = BuildBonusLevel(Root("BonusLevel", roots)); break;
                case "bonuscar": level = BuildBonusLevelWithCar(Root("BonusLevelWithCar", roots)); break;
                default: Debug.LogWarning("No level '" + DebugLevel + "' (car, bonus or bonuscar); playing the normal levels."); return;
            }
            // Each debug level gets a fresh GUID on every build.
            Set(level, "_guid", Guid.NewGuid().ToString());
            Set(level, "_startLevelPoint", Obj("StartPoint", level.gameObject).transform);
            Set(level, "_levelThemeObjects", new[] { "Default", "Bonus", "BonusWithCar" }.Select(type =>
                Plain("StealthShooter.LevelBase+LevelThemeObject", "LevelType", type, "GameObject", Obj("ThemeObject" + type, level.gameObject))));
            // The ground box spans x from -30 to 30 and z from -160 to 240, just under y 0.
            GameObject ground = Obj("Ground", Obj("Environment", level.gameObject));
            ground.layer = GroundLayer;
            BoxCollider box = ground.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, -0.1f, 40f);
            box.size = new Vector3(60f, 0.2f, 400f);
            // A car's ram reads the player's third child as a movement probe: it must sit off the player's root.
            ((Component)Get(gm, "_mainCharacter")).transform.GetChild(2).localPosition = new Vector3(0f, 0f, 0.2f);
            // The manager is switched to the debug level only when one was built.
            Set(manager, "_isUseDebugLevel", true);
            Set(manager, "_debugLevel", level);
        }

        // The main car drives along -z with the player riding at its back, looking the way it drives; four enemy cars
        // at a time come in from the side (x 14, left of the view), head for points beside the main car ahead of the
        // player and ram it.
        private static Component BuildLevelWithCar(GameObject go)
        {
            Component level = Add(go, "StealthShooter.LevelWithCar");
            Set(level, "_theme", "Night");
            Set(level, "_isSpawnNewCar", true);
            Set(level, "_maxCarsOnLevel", 4);
            Set(level, "_carSpawnX", 14f);
            Set(level, "_torqueMultiplayer", 3000f);
            Set(level, "_maxTorque", 240000f);
            Set(level, "_maxVelocity", 2.3f);
            // Both car templates get the ram settings below. These replace CarPrefab's reach
            // distance of 1 with 0.
            Component[] cars = { CarPrefab("CarA"), CarPrefab("CarB") };
            // A car's velocity is its distance to its point, capped just above the main car's speed (the force stays
            // small), so it closes in over seconds and then trails the moving point by about that speed: in ram
            // distance, never reaching it (a car that reaches its point chases the player, and a chasing car never
            // rams, even after the main car stops on a loss). Seen from the player behind, the point lies beyond the
            // car: its ram check passes as it arrives from the player's side, or when the check's wait ends.
            foreach (Component c in cars) { Set(c, "_distanceToReachPoint", 0f); Set(c, "_distanceToRam", 2.5f); }
            Set(level, "_cars", cars);

            GameObject car = Obj("MainCar", go);
            Rigidbody body = car.AddComponent<Rigidbody>();
            body.useGravity = false;
            Component mover = Add(car, "StealthShooter.MainCarMover");
            // The player rides 24 back, facing -z: the points beside the main car lie within the narrow portrait view,
            // and a killed driver's coins slide back (+z in the car's frame) toward the player.
            Transform pivot = Obj("CharacterPivot", car).transform;
            // The player pivot is 24 units back and turned 180° about y, so the player looks along
            // -z, the direction the car moves.
            pivot.localPosition = new Vector3(0f, 1f, 24f);
            pivot.localRotation = Quaternion.Euler(0f, 180f, 0f);
            Set(mover, "_characterPivot", pivot);
            Set(mover, "_rigidbody", body);
            // The car moves along -z at speed 2.
            Set(mover, "_velocityMovement", -Vector3.forward);
            Set(mover, "_speedMovement", 2f);
            // Three lives, with one door object per life.
            Set(mover, "_liveCount", 3);
            Set(mover, "_doorsByDamage", Enumerable.Range(1, 3).Select(i => Obj("Door" + i, car)));
            Set(mover, "_roadSize", 4f);
            Set(mover, "_distanceForFollow", 3f);
            Set(mover, "_isMovement", true);
            Set(level, "_mainCarMover", mover);

            GameObject dynamic = Obj("DynamicEnvironment", go);
            Set(level, "_dynamicEnvironment", dynamic.transform);
            Component controller = Add(dynamic, "StealthShooter.RuntimeEnvironmantController");
            Set(controller, "_target", car.transform);
            // The road chunk template sits under the prefabs root, and one chunk is also placed in
            // the level directly.
            Set(controller, "_environments", new[] { RoadChunk(Obj("RoadChunk", prefabs)).gameObject });
            Set(level, "_runtimeEnvironmantController", controller);
            RoadChunk(Obj("Roadside", dynamic));
            return level;
        }

        // A road chunk whose props show by theme.
        private static Component RoadChunk(GameObject go)
        {
            // The chunk's size is 20 × 5 × 30.
            Component chunk = Add(go, "StealthShooter.RuntimeEnvironmentObject");
            Set(chunk, "_size", new Vector3(20f, 5f, 30f));
            // The day and night lamps are each a child with a Visual that the theme switches on or
            // off.
            Set(chunk, "_levelThemeObjects", new[] { "Day", "Night" }.Select(theme =>
            {
                Component prop = Add(go, "Lamp" + theme, "StealthShooter.LevelThemeObject");
                Set(prop, "_levelTheme", theme);
                Set(prop, "_controlledObject", Obj("Visual", prop.gameObject));
                return prop;
            }));
            return chunk;
        }

        // An enemy car: CarA [CarBot, Rigidbody, trigger] > Driver (EnemyInCar, built like a guard), wheels, centre.
        private static Component CarPrefab(string name)
        {
            // The car template sits under the prefabs root. Its rigidbody has no gravity and a
            // mass of 1500.
            GameObject go = Obj(name, prefabs);
            Component car = Add(go, "StealthShooter.CarBot");
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.mass = 1500f;
            // A trigger box of 2 × 1.5 × 4 around the car.
            BoxCollider trigger = go.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(2f, 1.5f, 4f);
            Set(car, "_rigidbody", body);
            Set(car, "_centerMass", Obj("CenterMass", go).transform);
            Set(car, "_distanceToReachPoint", 1f);
            Set(car, "_brokenCar", Obj(name + "Wreck", prefabs));
            // Four wheels, each on its own child.
            Set(car, "_wheels", Enumerable.Range(1, 4).Select(i => Add(go, "Wheel" + i, "StealthShooter.Wheel")));
            // The driver is built by BuildGuard, so it has the same hierarchy, but its type is
            // EnemyInCar and it sits at (-0.5, 0.3, 0) inside the car.
            Component driver = BuildGuard(go, "Driver", new Vector3(-0.5f, 0.3f, 0f), "StealthShooter.EnemyInCar");
            Set(driver, "_isDriver", true);
            Set(car, "_enemiesInCar", new[] { driver });
            return car;
        }

        // Guards walk from the start box to random destinations for 20 seconds.
        private static Component BuildBonusLevel(GameObject go)
        {
            Component level = Add(go, "StealthShooter.BonusLevel");
            Set(level, "_theme", "Day");
            Set(level, "_navMeshSurface", Obj("NavMeshSurface", go).AddComponent<UnityEngine.AI.NavMeshSurface>());
            Set(level, "_lookPoint", Obj("LookPoint", go).transform);
            Set(level, "_levelDuration", 20f);
            Set(level, "_startEnemiesCount", 3);
            // The start box is centred at (0, 0.5, 12) with a size of 16 × 1 × 8.
            Component box = Add(go, "StartBox", "StealthShooter.BoxRandomPoint");
            box.transform.position = new Vector3(0f, 0.5f, 12f);
            Set(box, "_size", new Vector3(16f, 1f, 8f));
            Set(level, "_startRandomPoint", box);
            Component line = Add(go, "SpawnLine", "StealthShooter.LineRandomPoint");
            line.transform.position = new Vector3(-10f, 0f, 12f);
            Set(line, "_size", 5f);
            Set(level, "_lineRandomPoints", new[] { line });
            // Two destinations at x = -12 and x = 12, both at z = 14.
            Set(level, "_destinations", new[] { -12f, 12f }.Select(x =>
            {
                Transform t = Obj("Destination", go).transform;
                t.position = new Vector3(x, 0f, 14f);
                return t;
            }));
            // Two spawner entries with chances of 70 and 30. Each has a pool whose template guard
            // sits under the prefabs root.
            Set(level, "_spawnerData", new[] { 70f, 30f }.Select((chance, i) =>
            {
                // A bonus guard's cone sees the player only, not the bodies of guards killed before it.
                Component guard = BuildGuard(prefabs, "BonusGuard" + i, Vector3.zero);
                // Replaces the cone's mask (player and body, 4352) with the player layer alone
                // (256).
                Set(Get(Get(guard, "_enemyBase"), "_fieldOfView"), "_targetMask", 1 << PlayerLayer);
                return Plain("StealthShooter.BonusLevelSpawnerData", "Chance", chance, "Pool", PoolOf(go, "GuardPool" + i, guard));
            }));
            Set(level, "_rangeCountSpawn", new Vector2Int(1, 2));
            Set(level, "_rangeSpawnTime", new Vector2(2f, 5f));
            return level;
        }

        // Cars cross in front of the player from two spawners for 20 seconds.
        private static Component BuildBonusLevelWithCar(GameObject go)
        {
            Component level = Add(go, "StealthShooter.BonusLevelWithCar");
            Set(level, "_theme", "Day");
            Set(level, "_lookPoint", Obj("LookPoint", go).transform);
            Set(level, "_torqueMultiplayer", 30000f);
            Set(level, "_maxTorque", 240000f);
            Set(level, "_maxVelocity", 10f);
            Set(level, "_levelDuration", 20f);
            // Spawner 0 runs from x -20 to 20 at z 12, and spawner 1 runs back from 20 to -20 at z
            // 18.
            Set(level, "_spawnerDatas", new[] { 12f, 18f }.Select((z, i) =>
            {
                Transform from = Obj("Spawn" + i, go).transform, to = Obj("Destination" + i, go).transform;
                from.position = new Vector3(i == 0 ? -20f : 20f, 0f, z);
                to.position = new Vector3(i == 0 ? 20f : -20f, 0f, z);
                return Plain("StealthShooter.BonusLevelWithCarSpawnerData", "SpawnPoint", from, "DestinationPoint", to, "RangeSpawnTime", new Vector2(2f, 4f));
            }));
            // A single objects entry with a chance of 100, so every spawn is the BonusCar.
            Set(level, "_spawnObjectsDatas", new[] { Plain("StealthShooter.BonusLevelWithCarObjectsData", "Chance", 100f, "Cars", new[] { CarPrefab("BonusCar") }) });
            return level;
        }

        // A Level prefab: ground, nav mesh surface, two presets of two guards each (the loop level: four presets, one
        // guard kind each). The player walks along +z.
        private static Component BuildLevel(string name, string theme, bool tutorial, bool loop)
        {
            // Two presets for a normal level, four for the loop level.
            int count = loop ? 4 : 2;
            GameObject go = Obj(name, prefabs);
            Component level = Add(go, "StealthShooter.Level");
            Set(level, "_guid", Guid.NewGuid().ToString());
            Set(level, "_isTutorial", tutorial);
            Set(level, "_theme", theme);
            Set(level, "_groupSprite", new Sprite(name + "Group"));
            Set(level, "_startLevelPoint", Obj("StartPoint", go).transform);
            GameObject ground = Obj("Ground", Obj("Environment", go));
            ground.layer = GroundLayer;
            BoxCollider box = ground.AddComponent<BoxCollider>();
            // The ground grows with the count. With 2 presets it is centred at z 40 and 100 long
            // (z -10 to 90). With 4 it is centred at z 60 and 140 long (z -10 to 130).
            box.center = new Vector3(0f, -0.2f, 20f + 10f * count);
            box.size = new Vector3(40f, 0.2f, 60f + 20f * count);
            Set(level, "_navMeshSurface", Obj("NavMeshSurface", go).AddComponent<UnityEngine.AI.NavMeshSurface>());
            var presets = new List<Component>();
            for (int p = 0; p < count; p++)
            {
                Component preset = Add(go, "Preset" + (p + 1), "StealthShooter.LevelPreset");
                // Presets are 20 apart, and each path runs from its start in steps of 10. Preset
                // 2's path is z 20, 30, 40.
                float from = p * 20f;
                Set(preset, "_pathToPresset", new[] { new Vector3(0f, 0f, from), new Vector3(0f, 0f, from + 10f), new Vector3(0f, 0f, from + 20f) });
                Set(preset, "_lookPoint", Obj("LookPoint", preset.gameObject).transform);
                presets.Add(preset);
                if (loop)
                {
                    LoopPreset(preset, p, from);
                    continue;
                }
                // Names follow the preset: preset 1 holds Guard1 and Guard2, preset 2 holds Guard3
                // and Guard4. The watcher stands at x 2, two units further than its partner at x
                // -2.
                Component watcher = BuildGuard(preset.gameObject, "Guard" + (p * 2 + 2), new Vector3(2f, 0f, from + 37f));
                // In the second preset the watcher patrols from z 57 to z 47, toward the player.
                if (p == 1) Patrol(watcher, preset.gameObject, from + 37f, from + 27f);
                Set(preset, "_enemies", new[] { BuildGuard(preset.gameObject, "Guard" + (p * 2 + 1), new Vector3(-2f, 0f, from + 35f)), watcher });
            }
            Set(level, "_levelPresets", presets);
            // Only the tutorial level gets the world text.
            if (tutorial)
            {
                // The tutorial level's world text over the first guards.
                Component text = Add(go, "TutorialText", "StealthShooter.TutorialText");
                var label = text.gameObject.AddComponent<TMPro.TextMeshPro>();
                label.text = "Tap a guard to shoot";
                Set(text, "_texts", new[] { label });
            }
            return level;
        }

        // A guard (SimpleEnemy) facing away from the player:
        // Guard [Enemy, Rigidbody, RagdollController] > Agent [NavMeshAgent, Animator, AnimatorController] > Hips > Head
        //       > Base [EnemyBase] > FieldOfView
        private static Component BuildGuard(GameObject preset, string name, Vector3 position, string type = "StealthShooter.SimpleEnemy")
        {
            // The guard's root is on the enemy layer at its local position under the preset.
            GameObject go = Obj(name, preset);
            go.layer = EnemyLayer;
            go.transform.localPosition = position;
            Component enemy = Add(go, type);
            Rigidbody rigidbody = go.AddComponent<Rigidbody>();
            // The root rigidbody is kinematic and without gravity, so it does not fall or get
            // pushed while the guard is alive.
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            Component ragdoll = Add(go, "Core.RagdollController");
            GameObject agentGo = Obj("Agent", go);
            var agent = agentGo.AddComponent<UnityEngine.AI.NavMeshAgent>();
            Animator animator = agentGo.AddComponent<Animator>();
            Component animatorController = Add(agentGo, "Core.AnimatorController");
            Set(animatorController, "_animator", animator);
            Set(animatorController, "_ragdollController", ragdoll);
            GameObject baseGo = Obj("Base", go);
            Component enemyBase = Add(baseGo, "StealthShooter.EnemyBase");
            // The guard's cone is 90° wide and sits at eye height, 1.6 above Base.
            Component fov = Cone(baseGo, 90f);
            fov.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            Set(enemyBase, "_fieldOfView", fov);
            Set(enemyBase, "_animator", animator);
            Set(enemyBase, "_ragdollController", ragdoll);
            Set(enemyBase, "_emotion", Plain("StealthShooter.Emotion`1", T("Core.EnemyEmotion"), "DefaultSprite", new Sprite("Calm"), "DetectedSprite", new Sprite("Alert")));

            GameObject hips = Obj("Hips", agentGo);
            Set(ragdoll, "_characterHips", Add(hips, "Core.CharacterHips"));
            // The hips capsule is 2 high with radius 0.4, and the head sphere has radius 0.25
            // centred at 1.75.
            Bone<CapsuleCollider>(hips, enemyBase, c => { c.center = new Vector3(0f, 1f, 0f); c.radius = 0.4f; c.height = 2f; });
            GameObject head = Obj("Head", hips);
            Bone<SphereCollider>(head, enemyBase, c => { c.center = new Vector3(0f, 1.75f, 0f); c.radius = 0.25f; });
            Set(enemyBase, "_hips", hips.transform);
            Set(enemyBase, "_headPoint", head.transform);

            // The agent, the rigidbody and the base built above are stored on the enemy.
            // Program.State later reads _agent for the guard's position.
            Set(enemy, "_agent", agent);
            Set(enemy, "_rigidbody", rigidbody);
            Set(enemy, "_enemyBase", enemyBase);
            Set(enemy, "_walkSpeed", 1.5f);
            Set(enemy, "_runSpeed", 4f);
            Set(enemy, "_timeWaitForPressButton", 3f);
            return enemy;
        }

        // A view cone: it sees the player and bodies (the bones' layer), not through obstacles.
        private static Component Cone(GameObject parent, float angle)
        {
            // The cone sees up to 10 units over the given angle.
            Component fov = Add(parent, "FieldOfView", "StealthShooter.FieldOfView");
            Set(fov, "_viewRadius", 10f);
            Set(fov, "_viewAngle", angle);
            // The target mask is (1 << 8) | (1 << 12) = 4352, and the obstacle mask is 1024.
            Set(fov, "_targetMask", (1 << PlayerLayer) | (1 << BodyLayer));
            Set(fov, "_obstacleMask", 1 << ObstacleLayer);
            Set(fov, "_meshResolution", 0.1f);
            Set(fov, "_edgeResolveIteractions", 2f);
            Set(fov, "_edgeDstThreshold", 0.5f);
            Set(fov, "_alertColor", Color.red);
            // The MeshFilter is added before the renderer, so GetComponent below finds it.
            fov.gameObject.AddComponent<MeshFilter>();
            Set(fov, "_meshRenderer", fov.gameObject.AddComponent<MeshRenderer>());
            Set(fov, "_viewMeshFilter", fov.gameObject.GetComponent<MeshFilter>());
            return fov;
        }

        // A world-space fill over a guard or camera; full, it raises the alarm.
        private static Component FillTimer(GameObject owner)
        {
            // Takes 3 seconds to fill.
            Component timer = Add(owner, "FillTimer", "StealthShooter.FillTimer");
            Set(timer, "_fillDuration", 3f);
            return timer;
        }

        // The loop level's presets, one guard kind each; each second guard is a sentry that faces away, then toward
        // the player: 1 button guards (seen: a fill, then the alarm), 2 guards that run to the preset's alert button,
        // 3 radio guards on two frequencies (the first stands sideways where the sentry looks away: its body starts the
        // radio call), 4 a lone camera sweeping over the player's stand (shot, it clears the preset).
        private static void LoopPreset(Component preset, int p, float from)
        {
            GameObject go = preset.gameObject;
            // The fourth preset has no guards, only a camera at (1.5, 3.5, from + 28), which is z
            // 88, turned 150°.
            if (p == 3)
            {
                Set(preset, "_enemies", new Component[0]);
                Set(preset, "_surveillanceCameras", new[] { BuildCamera(go, new Vector3(1.5f, 3.5f, from + 28f), 150f) });
                return;
            }
            string kind = new[] { "Button", "Runner", "Radio" }[p];
            string type = new[] { "StealthShooter.EnemyWithButton", "StealthShooter.Enemy", "StealthShooter.EnemyWithRadio" }[p];
            var guards = new List<Component>
            {
                BuildGuard(go, kind + "Guard1", p == 2 ? new Vector3(0f, 0f, from + 33f) : new Vector3(-2f, 0f, from + 35f), type),
                BuildGuard(go, kind + "Guard2", new Vector3(2f, 0f, from + 28f), type),
            };
            // A patrol step of half a unit (from + 28 to from + 28.5) makes the second guard a
            // sentry.
            Patrol(guards[1], go, from + 28f, from + 28.5f);
            if (p == 0)
            {
                foreach (Component guard in guards)
                {
                    Set(guard, "_enemyType", "WithButton");
                    // Each button guard gets its own fill timer on its own object.
                    Set(guard, "_fillTimer", FillTimer(guard.gameObject));
                }
            }
            if (p == 1)
            {
                Component button = Add(go, "AlertButton", "StealthShooter.AlertButton");
                // The button sits at (3, 0, from + 34) and is its own movement target.
                button.transform.localPosition = new Vector3(3f, 0f, from + 34f);
                Set(button, "_movementTarget", button.transform);
                GameObject light = Obj("AlertLight", button.gameObject);
                // The alert light starts hidden.
                light.SetActive(false);
                Set(button, "_alertLight", light.transform);
                Set(preset, "_alertButton", button);
            }
            if (p == 2)
            {
                // A yaw of 270° turns the first radio guard sideways.
                guards[0].transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
                guards.Add(BuildGuard(go, kind + "Guard3", new Vector3(-3f, 0f, from + 36f), type));
                for (int i = 0; i < guards.Count; i++)
                {
                    Set(guards[i], "_enemyType", "WithRadio");
                    // The first two guards use frequency 1 and the third uses frequency 2.
                    Set(guards[i], "_radiofrequency", i < 2 ? 1 : 2);
                }
            }
            Set(preset, "_enemies", guards);
        }

        // A camera sweeping round its start yaw: Camera [SurveillanceCamera] > Visual (the collider an arrow breaks
        // it through), FieldOfView, FillTimer.
        private static Component BuildCamera(GameObject preset, Vector3 position, float yaw)
        {
            GameObject go = Obj("Camera", preset);
            go.layer = EnemyLayer;
            go.transform.localPosition = position;
            // The rotation's yaw is the camera's start yaw, which its sweep turns around.
            go.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
            GameObject visual = Obj("Visual", go);
            visual.layer = EnemyLayer;
            // The visual's box is on the enemy layer, so ammo kill masks hit it.
            visual.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 1f);
            Component camera = Add(go, "StealthShooter.SurveillanceCamera");
            Set(camera, "_rotator", go.transform);
            Set(camera, "_rotatorVisual", visual.transform);
            Set(camera, "_fieldOfView", Cone(go, 60f));
            // The camera turns 50° over 2 seconds, waits 1 second before the next turn, and
            // repairs after 4 seconds.
            Set(camera, "_rotationAngle", 50f);
            Set(camera, "_rotationTime", 2f);
            Set(camera, "_delayBeforeNextRotation", 1f);
            Set(camera, "_delayForRepair", 4f);
            Set(camera, "_brokenColor", Color.gray);
            Set(camera, "_startColorFieldOfView", Color.white);
            Set(camera, "_fillTimer", FillTimer(go));
            return camera;
        }

        // The last preset's second guard turns round and walks toward the player and back, so waiting there
        // ends in an alarm; a step of half a unit makes a sentry that faces away, then toward the player.
        private static void Patrol(Component guard, GameObject preset, float from, float to)
        {
            // A path with two points at x 2, one at z from and one at z to, under the preset.
            GameObject path = Obj("PatrolPath", preset);
            foreach (float z in new[] { from, to })
                Add(Obj("Point", path), "StealthShooter.EnemyMovementPoint").transform.localPosition = new Vector3(2f, 0f, z);
            // The guard stays 2 seconds at each point.
            object walk = Plain("StealthShooter.EnemyMovement", "_parentPath", path.transform, "_delayStay", 2f);
            Set(guard, "_isUseModifires", true);
            // Modifiers must be switched on for the movement modifier to be used.
            Set(guard, "_enemyModifierController", Plain("StealthShooter.EnemyModifierController", "EnemyModifiers",
                new[] { Plain("StealthShooter.EnemyModiffiresData", "EnemyModiffire", "Movement", "EnemyMovement", walk) }));
        }

        // A body part on a layer of its own: the cones see it (a live guard's they skip) and arrows kill through it.
        // Its drag stands in for the ground: a shot body slides about two units, not into the next guard's cone.
        private static void Bone<C>(GameObject go, Component enemyBase, Action<C> shape) where C : Collider
        {
            // Bones are on the body layer, which the cones' target mask and the ammo kill mask
            // both include.
            go.layer = BodyLayer;
            Rigidbody body = go.AddComponent<Rigidbody>();
            // Kinematic while alive. A drag of 10 slows the bone once it moves freely.
            body.isKinematic = true;
            body.useGravity = false;
            body.drag = 10f;
            shape(go.AddComponent<C>());
            Set(Add(go, "StealthShooter.EnemyRagdollComponent"), "_enemyBase", enemyBase);
        }

        // ---- pools and prefabs ------------------------------------------------------------------------------
        private static Component PoolOf(GameObject parent, string name, GameObject prefab)
        {
            // The pool object hangs under the parent, and the template goes into its _prefab
            // field.
            Component pool = Add(Obj(name, parent, parent.transform is RectTransform), "Core.Pool");
            Set(pool, "_prefab", prefab);
            return pool;
        }

        private static Component PoolOf(GameObject parent, string name, Component prefab)
        {
            return PoolOf(parent, name, prefab.gameObject);
        }

        private static Component Prefab(string name, string type)
        {
            // A template component on a new child of the inactive prefabs root.
            return Add(Obj(name, prefabs), type);
        }

        // ---- reflection helpers -----------------------------------------------------------------------------
        public static Type T(string name)
        {
            // Names use reflection syntax: nested types with "+" (as in
            // LevelBase+LevelThemeObject) and generic definitions with a backtick and arity (as in
            // BlendTreeData`1). An unknown name throws TypeLoadException.
            return Game.GetType(name) ?? throw new TypeLoadException("The game has no type " + name);
        }

        public static GameObject Obj(string name, GameObject parent, bool ui = false)
        {
            var go = new GameObject(name);
            // Only parentless objects are set inactive here. Children follow their root's state.
            if (parent == null) go.SetActive(false);
            // A RectTransform is added when asked for, or whenever the parent is UI, so everything
            // under the canvas gets one.
            if (ui || (parent != null && parent.transform is RectTransform)) go.AddComponent<RectTransform>();
            // worldPositionStays is false, so local values stay as made rather than being adjusted
            // to the parent.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static Component Add(GameObject go, string type)
        {
            return go.AddComponent(T(type));
        }

        /// <summary>
        /// Like Add, but on a new child object with the given name.
        /// </summary>
        private static Component Add(GameObject parent, string name, string type)
        {
            return Add(Obj(name, parent), type);
        }

        private static Button UiButton(GameObject parent, string name)
        {
            GameObject go = Obj(name, parent, true);
            go.AddComponent<Image>().raycastTarget = true;
            // Buttons sit in a row along the top edge, so taps on the play area reach the game.
            ((RectTransform)go.transform).position = new Vector3(60f + 110f * (buttonSlot++ % 9), Height - 60f, 0f);
            return go.AddComponent<Button>();
        }

        // A [Serializable] class or struct of the game with the given field values (name, value pairs).
        private static object Plain(string type, params object[] values)
        {
            // The values alternate field name and value, for example ("Xp", 50, "NameInUI", "50
            // XP").
            return Plain(T(type), values);
        }

        private static object Plain(string genericType, Type argument, params object[] values)
        {
            // Closes the generic definition over the one given type argument before filling it.
            return Plain(T(genericType).MakeGenericType(argument), values);
        }

        private static object Plain(Type type, object[] values)
        {
            // Non-public constructors are allowed. AutoFill runs first, so the pairs then replace
            // what it made.
            object o = Activator.CreateInstance(type, true);
            AutoFill(o, prefabs, 1);
            for (int i = 0; i < values.Length; i += 2) Set(o, (string)values[i], values[i + 1]);
            return o;
        }

        private static FieldInfo FieldOf(Type type, string name)
        {
            // Walks from the given type up through its bases, looking at fields declared on each
            // level only. A private field of a base class is found, and the result is null when no
            // level has the name.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, AllInstance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        public static void Set(object target, string field, object value)
        {
            // The value is converted to the field's type first. For example, an int goes into an
            // enum field, and a sequence goes into an array.
            FieldInfo f = FieldOf(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().FullName + " has no field " + field);
            f.SetValue(target, Convert(value, f.FieldType));
        }

        public static object Get(object target, string field)
        {
            FieldInfo f = FieldOf(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().FullName + " has no field " + field);
            return f.GetValue(target);
        }

        // The component a field holds, made the way AutoFill would make it if the field is still empty.
        private static Component Ensure(object target, string field)
        {
            // Throws MissingFieldException when the field is absent. The object made goes under
            // the target's own GameObject, with depth 2.
            FieldInfo f = FieldOf(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().FullName + " has no field " + field);
            var value = f.GetValue(target) as Component;
            if (value != null) return value;
            value = (Component)Make(f.FieldType, field, ((Component)target).gameObject, 2);
            f.SetValue(target, value);
            return value;
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Takes the first method with that name and that many parameters. The parameter types
            // are not checked.
            MethodInfo m = target.GetType().GetMethods(AllInstance).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(target.GetType().FullName, method);
            return m.Invoke(target, args);
        }

        private static object Convert(object v, Type t)
        {
            // Null, and values already of the field's type, pass through unchanged.
            if (v == null || t.IsInstanceOfType(v)) return v;
            // Sequences other than strings become arrays or List<T>, converting element by
            // element. A Select over Plain objects becomes, for example, a RankData array.
            if (v is IEnumerable items && !(v is string) && (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<object> list = items.Cast<object>().Select(x => Convert(x, element)).ToList();
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, list.Count);
                    for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
                    return array;
                }
                var typed = (IList)Activator.CreateInstance(t);
                foreach (object x in list) typed.Add(x);
                return typed;
            }
            // Enums come from a value name or from a number.
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, v);
            // An int becomes a LayerMask with that value.
            if (t == typeof(LayerMask)) return (LayerMask)(int)v;
            // A component going into a field of another component type is swapped for that type's
            // component on the same object.
            if (typeof(Component).IsAssignableFrom(t) && v is Component c) return c.GetComponent(t);
            // A component going into a GameObject field is replaced by its GameObject.
            if (t == typeof(GameObject) && v is Component owner) return owner.gameObject;
            // Anything else goes through ChangeType. For example, an int into a float field.
            return System.Convert.ChangeType(v, t);
        }

        private static bool Serialized(FieldInfo f)
        {
            // A field counts as serialized when it is not readonly, not marked NonSerialized, not
            // an auto-property backing field (its name contains "<"), and not a delegate, and when
            // it is public or marked SerializeField.
            return !f.IsInitOnly && !f.IsNotSerialized && !f.Name.Contains("<") && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        // Gives every serialized field of a game object that is still empty what a scene would hold there.
        private static void AutoFill(object target, GameObject owner, int depth)
        {
            // Only levels of the type hierarchy declared in the game assembly are walked. Base
            // classes from Unity are left as they are.
            for (Type t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || LeftEmpty.Contains(f.Name)) continue;
                    object v = f.GetValue(target);
                    // Value fields are never replaced. Game structs are filled in their boxed
                    // copy, which is then written back, while depth lasts. Primitives and enums
                    // are kept.
                    if (f.FieldType.IsValueType)
                    {
                        if (depth > 0 && f.FieldType.Assembly == Game && !f.FieldType.IsEnum && !f.FieldType.IsPrimitive)
                        {
                            AutoFill(v, owner, depth - 1);
                            f.SetValue(target, v);
                        }
                        continue;
                    }
                    // Set fields are kept. A destroyed Unity object counts as empty.
                    if (v is UnityEngine.Object o ? o != null : v != null) continue;
                    object made = Make(f.FieldType, f.Name, owner, depth);
                    // When Make returns null the field stays empty.
                    if (made != null) f.SetValue(target, made);
                }
            }
        }

        private static object Make(Type ft, string field, GameObject owner, int depth)
        {
            // The object name comes from the field name: "m_Text" gives "Text" and "_pool" gives
            // "pool".
            string name = field.StartsWith("m_") ? field.Substring(2) : field.TrimStart('_');
            // A field whose name contains "prefab", in any case, gets its object under the prefabs
            // root instead of the owner.
            GameObject parent = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? prefabs : owner;
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            // List, Dictionary and HashSet fields get new empty collections.
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() is Type g && (g == typeof(List<>) || g == typeof(Dictionary<,>) || g == typeof(HashSet<>))) return Activator.CreateInstance(ft);
            if (ft == typeof(GameObject)) return Obj(name, parent);
            if (ft == typeof(Transform)) return Obj(name, parent).transform;
            if (ft == typeof(RectTransform)) return Obj(name, parent, true).transform;
            if (ft == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            if (typeof(Component).IsAssignableFrom(ft))
            {
                // At depth 0, game components are no longer made, which is what ends the
                // recursion.
                if (ft.IsAbstract || (ft.Assembly == Game && depth <= 0)) return null;
                // Button fields get a UiButton, which takes a slot in the top row.
                if (ft == typeof(Button)) return UiButton(parent, name);
                // A reference to a component of the object itself or of one above it.
                for (Transform t = owner.transform; ft.Assembly == Game && t != null; t = t.parent)
                {
                    if (t.GetComponent(ft) is Component above) return above;
                }
                // Graphics, selectables, canvases and canvas groups get a RectTransform.
                bool ui = typeof(Graphic).IsAssignableFrom(ft) || typeof(Selectable).IsAssignableFrom(ft) || ft == typeof(Canvas) || ft == typeof(CanvasGroup);
                GameObject go = Obj(name, parent, ui);
                Component c = go.AddComponent(ft);
                // Graphics made here do not take raycasts, so taps only hit the images this
                // builder turns on itself.
                if (c is Graphic graphic) graphic.raycastTarget = false;
                // Game components made here are filled with one less depth, under their own new
                // object.
                if (ft.Assembly == Game) AutoFill(c, go, depth - 1);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(ft);
                so.name = name;
                // Scriptable objects are filled from the prefabs root while depth remains.
                if (depth > 0) AutoFill(so, prefabs, depth - 1);
                return so;
            }
            // Any other Unity object type becomes a blank named asset.
            if (typeof(UnityEngine.Object).IsAssignableFrom(ft)) return Placeholder(ft, name);
            // Plain classes are made only when they have a public parameterless constructor and
            // are Serializable, or are UnityEvents. Only game types among them are filled further.
            if (depth > 0 && !ft.IsAbstract && !ft.IsInterface && ft.GetConstructor(Type.EmptyTypes) != null
                && (ft.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(ft)))
            {
                object o = Activator.CreateInstance(ft);
                if (ft.Assembly == Game) AutoFill(o, owner, depth - 1);
                return o;
            }
            // Interfaces, abstract types and everything else stay null.
            return null;
        }

        // A blank asset: sprites, materials, clips, textures and the like.
        private static object Placeholder(Type ft, string name)
        {
            if (ft.IsAbstract) return null;
            // Tries a (string) constructor first, then (string, float) with a length of 1, then a
            // parameterless one. With none of these the field stays empty.
            object asset = ft.GetConstructor(new[] { typeof(string) }) is ConstructorInfo named ? named.Invoke(new object[] { name })
                : ft.GetConstructor(new[] { typeof(string), typeof(float) }) is ConstructorInfo clip ? clip.Invoke(new object[] { name, 1f })
                : ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : null;
            if (asset is UnityEngine.Object o) o.name = name;
            return asset;
        }
    }

    // Stands in for the EventTrigger a scene wires to a page: a pointer click on the object calls OnClick.
    public class PointerClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// BuildUi sets this to call the start page's click handler.
        /// </summary>
        public Action OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            // With no handler set, the click does nothing.
            OnClick?.Invoke();
        }
    }
}
