/*
 * Tests guards, surveillance cameras and level presets: what they see, how they move, how they
 * raise the alarm and how they die. The constructor builds a minimal world for each test. It loads
 * an empty scene, kills tweens, clears the shared guard registry, wires a disabled GameManager by
 * reflection to the pages and controllers the guards reach, and adds a main camera and a player
 * sphere on the target layer. Guard assembles an enemy the way the prefab is laid out, Cone gives
 * it a 10-unit, 90-degree view, and Awake turns its AI on and activates it. Tests then place the
 * player, run simulated time and check alert state, positions, effects and the count of losses.
 */
using System.Collections.Generic;
using Core;
using DG.Tweening;
using StealthShooter;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Security.Tests
{
    public class EnemiesTests : TestPrefs
    {
        /// <summary>
        /// Layers used for the view masks: the target mask is 1 &lt;&lt; 8 = 256 and the obstacle
        /// mask is 1 &lt;&lt; 9 = 512.
        /// </summary>
        private const int TargetLayer = 8, ObstacleLayer = 9;

        private readonly GameManager _game;
        private readonly LosePage _losePage;
        private readonly GameplayPage _gameplayPage;
        private readonly Transform _player;
        /// <summary>
        /// Counts transitions into GameState.Lose, so tests can check that a level is lost exactly
        /// once.
        /// </summary>
        private int _losses;

        // A bare GameManager with what the guards reach (ranks, alert widget, weapon, lose page),
        // a main camera and a player collider on the guards' target layer.
        public EnemiesTests()
        {
            // Loading a scene whose builder does nothing gives each test an empty scene to start
            // from.
            SceneManager.Register(97, "EnemiesEmpty", () => { });
            SceneManager.LoadScene(97);
            // Tweens from an earlier test are killed so they cannot keep moving or rotating
            // objects.
            DOTween.KillAll();
            // The registry is shared through EnemiesController.Instance, and tests compare it with
            // their own guards, so entries from earlier tests are cleared.
            EnemiesController.Instance.AllEnemeis.Clear();

            var ui = new GameObject("UI");
            // The parent stays inactive, so the pages and controllers created under it do not run
            // their own enable logic.
            ui.SetActive(false);
            _game = new GameObject("GameManager").AddComponent<GameManager>();
            // A disabled GameManager gets neither Start nor Update. It changes state only when
            // guards or cameras call into it.
            _game.enabled = false;
            _game.OnGameStateChanged += state => _losses += state == GameState.Lose ? 1 : 0;
            var ranks = Add<RankController>("Ranks", ui.transform);
            // There is a single rank with force multiplier 50. That figure is the speed a shot
            // guard's hips reach in the kill-effect test.
            SetField(ranks, "_enemyRankDatas", new[] { new EnemyRankData { ForceMultiplier = 50f, DistanceForPressingButton = 1f } });
            _gameplayPage = Add<GameplayPage>("Gameplay", ui.transform);
            var alertWidget = Add<ProgressBar>("AlertWidget", _gameplayPage.transform);
            SetField(alertWidget, "_fill", alertWidget.gameObject.AddComponent<Image>());
            SetField(_gameplayPage, "_enemyAlertAnimation", alertWidget);
            var character = Add<MainCharacter>("MainCharacter", ui.transform);
            SetField(character, "_characterWeapon", Add<CharacterWeapon>("Bow", character.transform));
            var level = Add<LevelBase>("Level", ui.transform);
            var levelManager = Add<LevelManager>("LevelManager", ui.transform);
            // CurrentLevel is set through its property by reflection, wrapping the bare LevelBase.
            typeof(LevelManager).GetProperty("CurrentLevel").SetValue(levelManager, new DynamicLevelType(level));
            var blood = Add<BloodScreen>("Blood", ui.transform);
            SetField(blood, "_canvasGroup", blood.gameObject.AddComponent<CanvasGroup>());
            _losePage = Add<LosePage>("Lose", ui.transform);
            _losePage.gameObject.SetActive(false);
            SetField(_game, "_rankController", ranks);
            SetField(_game, "_gameplayPage", _gameplayPage);
            SetField(_game, "_mainCharacter", character);
            SetField(_game, "_xpDropper", Add<Dropper>("Dropper", ui.transform));
            SetField(_game, "_levelManager", levelManager);
            SetField(_game, "_winPage", Add<WinPage>("Win", ui.transform));
            SetField(_game, "_bloodScreen", blood);
            SetField(_game, "_losePage", _losePage);
            new GameObject("Audio").AddComponent<AudioManager>();
            // The MainCamera tag is what lets Camera.main find this camera.
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            _player = Add<SphereCollider>("Player", null).transform;
            _player.gameObject.layer = TargetLayer;
            // At z 100 the player is far beyond the 10-unit view radius, so no guard sees it until
            // a test moves it.
            _player.position = new Vector3(0f, 0f, 100f);
            // One frame lets everything above finish starting before the test body runs.
            Run(Frame);
        }

        private static T Add<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        private static FieldOfView Cone(Transform parent)
        {
            var fov = Add<FieldOfView>("Cone", parent);
            SetField(fov, "_viewRadius", 10f);
            SetField(fov, "_viewAngle", 90f);
            // Only colliders on the target layer can be seen, and only colliders on the obstacle
            // layer can block the view.
            SetField(fov, "_targetMask", (LayerMask)(1 << TargetLayer));
            SetField(fov, "_obstacleMask", (LayerMask)(1 << ObstacleLayer));
            SetField(fov, "_meshResolution", 0.5f);
            SetField(fov, "_viewMeshFilter", fov.gameObject.AddComponent<MeshFilter>());
            SetField(fov, "_meshRenderer", fov.gameObject.AddComponent<MeshRenderer>());
            SetField(fov, "_alertColor", Color.red);
            return fov;
        }

        // A guard the way the prefab is read: agent, animator and ragdoll on the root, the hips (a
        // ragdoll part on the target layer) at the root, a cone, and one look per kind.
        private static T Guard<T>(Vector3 position, Transform parent = null, float yaw = 0f) where T : Enemy
        {
            var go = new GameObject(typeof(T).Name);
            // The guard stays inactive while it is wired, so its Awake and OnEnable find every
            // private field already set.
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            // The yaw turns the guard about Y. At 0 it faces +Z, and at 180 it faces -Z.
            go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            var enemy = go.AddComponent<T>();
            var animator = go.AddComponent<Animator>();
            var ragdoll = go.AddComponent<RagdollController>();
            var animatorController = go.AddComponent<AnimatorController>();
            var hips = Add<CharacterHips>("Hips", go.transform);
            hips.gameObject.AddComponent<Rigidbody>();
            hips.gameObject.AddComponent<SphereCollider>();
            hips.gameObject.AddComponent<EnemyRagdollComponent>();
            // The hips are on the target layer, so another guard's cone can see this guard,
            // including its body after a kill.
            hips.gameObject.layer = TargetLayer;
            SetField(ragdoll, "_characterHips", hips);
            SetField(animatorController, "_animator", animator);
            SetField(animatorController, "_ragdollController", ragdoll);

            var enemyBase = go.AddComponent<EnemyBase>();
            var visuals = new List<EnemyVisualData>();
            // One look exists per EnemyType, so a guard shows only the look that matches its kind,
            // for example LookSimple for a SimpleEnemy.
            foreach (EnemyType type in new[] { EnemyType.Simple, EnemyType.WithButton, EnemyType.WithRadio })
            {
                var look = Add<SkinnedMeshRenderer>("Look" + type, go.transform);
                // Each look gets its own material. Its changer records that material, which the
                // kill effects recolour.
                look.material = new Material("Skin");
                visuals.Add(new EnemyVisualData { EnemyType = type, VisualObjects = new[] { look.gameObject },
                    MaterialChangers = new[] { new EnemyVisualMaterialChanger { Renderers = new Renderer[] { look }, material = look.sharedMaterial } } });
            }
            SetField(enemyBase, "_enemyVisualDatas", visuals.ToArray());
            SetField(enemyBase, "_fieldOfView", Cone(go.transform));
            SetField(enemyBase, "_animator", animator);
            SetField(enemyBase, "_ragdollController", ragdoll);
            SetField(enemyBase, "_rank", Add<SpriteRenderer>("Rank", go.transform));
            SetField(enemyBase, "_emotion", new Emotion<EnemyEmotion> { DefaultSprite = new Sprite("calm"), DetectedSprite = new Sprite("!") });
            SetField(enemyBase, "_headPoint", go.transform);
            foreach (string particle in new[] { "_hitParticle", "_freeseParticle", "_loveParticle", "_nanoEffectParticle" })
                SetField(enemyBase, particle, Add<ParticleSystem>(particle, go.transform));
            SetField(enemyBase, "_ice", new GameObject("Ice"));
            SetField(enemyBase, "_poisonPuddle", new GameObject("Puddle"));

            SetField(enemy, "_agent", go.AddComponent<NavMeshAgent>());
            SetField(enemy, "_rigidbody", go.AddComponent<Rigidbody>());
            SetField(enemy, "_enemyBase", enemyBase);
            // The modifier list starts empty, and tests add movement or rotation entries to it.
            SetField(enemy, "_enemyModifierController", new EnemyModifierController { EnemyModifiers = new List<EnemyModiffiresData>() });
            SetField(enemy, "_timeWaitForPressButton", 3f);
            // Walk speed 2 and run speed 4 give the distances that the position checks below
            // expect.
            SetField(enemy, "_walkSpeed", 2f);
            SetField(enemy, "_runSpeed", 4f);
            return enemy;
        }

        private static T Awake<T>(T enemy) where T : Enemy
        {
            // AI is switched on before activation, so the guard's enable logic already sees it
            // enabled.
            enemy.SetEnableAI(true);
            enemy.gameObject.SetActive(true);
            return enemy;
        }

        private static FillTimer Timer(Transform parent, float duration)
        {
            var timer = Add<FillTimer>("Fill", parent);
            var fill = timer.gameObject.AddComponent<Image>();
            // The fill starts empty and, once started, fills over the given duration.
            fill.fillAmount = 0f;
            SetField(timer, "_fill", fill);
            SetField(timer, "_fillDuration", duration);
            return timer;
        }

        /// <summary>
        /// activeSelf checks the page's own flag, which works even though its parent UI object
        /// stays inactive.
        /// </summary>
        private bool IsLost => _game.GameState == GameState.Lose && _losePage.gameObject.activeSelf;

        [Fact]
        public void APresetsGuardsWakeRegisterPickTheirLookAndRunTheirModifiers()
        {
            var preset = new GameObject("Preset").AddComponent<LevelPreset>();
            var path = new GameObject("Path").transform;
            foreach (var z in new[] { -4f, -8f })
                Add<EnemyMovementPoint>("Point", path).transform.position = new Vector3(3f, 0f, z);
            var walker = Guard<SimpleEnemy>(new Vector3(3f, 0f, 0f), preset.transform, 180f);
            var walk = new EnemyMovement();
            SetField(walk, "_parentPath", path);
            SetField(walk, "_modifierLoopType", ModifierLoopType.Incremental);
            var turners = new List<Enemy>();
            foreach (var loop in new[] { ModifierLoopType.Yoyo, ModifierLoopType.Single })
            {
                var turn = new EnemyRotator();
                SetField(turn, "_rotateOn", 90f);
                SetField(turn, "_rotationTime", 0.5f);
                // Turners are placed at x -3 and then x -6, because turners.Count is 0 and then 1
                // when each one is made.
                var turner = Guard<EnemyWithButton>(new Vector3(-3f * turners.Count - 3f, 0f, 0f), preset.transform, 180f);
                SetField(turner, "_fillTimer", Timer(turner.transform, 1f));
                SetField(turner, "_isUseModifires", true);
                turner.EnemyModifierController.EnemyModifiers.Add(new EnemyModiffiresData { EnemyModiffire = EnemyModiffire.Rotator, EnemyRotator = turn });
                SetField(turn, "_modifierLoopType", loop);
                turners.Add(turner);
            }
            SetField(walker, "_isUseModifires", true);
            walker.EnemyModifierController.EnemyModifiers.Add(new EnemyModiffiresData { EnemyModiffire = EnemyModiffire.Movement, EnemyMovement = walk });
            preset._enemies = new Enemy[] { walker, turners[0], turners[1] };
            preset._surveillanceCameras = new SurveillanceCamera[0];

            // The preset wakes and registers its guards. After 1.5 seconds at walk speed 2, the
            // walker has covered about 3 units, which puts it between z -3 and -4.
            preset.EnableAiOnPreset();
            Run(1.5f);

            // The registry holds exactly the preset's guards, in the preset's order.
            Assert.Equal(preset._enemies, EnemiesController.Instance.AllEnemeis);
            Assert.All(preset._enemies, e => Assert.True(e.IsLive));
            Assert.True(walker.transform.Find("LookSimple").gameObject.activeSelf);
            Assert.False(walker.transform.Find("LookWithButton").gameObject.activeSelf);
            Assert.InRange(walker.transform.position.z, -4f, -3f);
            Run(2.5f);
            // Another 2.5 seconds bring the walker to the far point at z -8. Two more seconds
            // bring it back to z -4, so the Incremental loop returns along the path.
            Assert.True(Vector3.Distance(walker.transform.position, new Vector3(3f, 0f, -8f)) < 0.5f);
            Run(2f);
            Assert.True(Vector3.Distance(walker.transform.position, new Vector3(3f, 0f, -4f)) < 0.5f);
            // Both turners have turned away from their starting yaw of 180.
            Assert.All(turners, t => Assert.NotEqual(0f, Quaternion.Angle(Quaternion.Euler(0f, 180f, 0f), t.transform.rotation), 1));
            var turned = turners.ConvertAll(t => t.transform.rotation);
            Run(0.25f);
            for (int i = 0; i < turners.Count; i++)
            {
                Assert.NotEqual(0f, Quaternion.Angle(turned[i], turners[i].transform.rotation), 1);
                // A quarter second later both are still turning, yet each stays upright, with its
                // up vector matching world up to three decimals.
                Assert.Equal(1f, Vector3.Dot(Vector3.up, turners[i].transform.up), 3);
            }
            Assert.False(_game.GameState == GameState.Lose);
        }

        [Fact]
        public void APatrolWhoseStayOutlastsTheWalkLeavesTheGuardToItsAgent()
        {
            var path = new GameObject("Path").transform;
            Add<EnemyMovementPoint>("Point", path).transform.position = new Vector3(0f, 0f, -4f);
            var walk = new EnemyMovement();
            SetField(walk, "_parentPath", path);
            // The stay at the point is three seconds, longer than the single walk to it.
            SetField(walk, "_delayStay", 3f);
            var guard = Guard<Enemy>(Vector3.zero, null, 180f);
            SetField(guard, "_isUseModifires", true);
            guard.EnemyModifierController.EnemyModifiers.Add(new EnemyModiffiresData { EnemyModiffire = EnemyModiffire.Movement, EnemyMovement = walk });
            guard.gameObject.SetActive(true);
            Run(0.5f);
            // Without AI enabled the guard stays at z 0 for the half second.
            Assert.Equal(0f, guard.transform.position.z, 1);

            guard.SetEnableAI(true);
            Run(1f);
            // Once AI is on, one second at walk speed 2 moves it about two units toward z -4, into
            // the range -1.5 to -2.5.
            Assert.InRange(guard.transform.position.z, -2.5f, -1.5f);
        }

        [Fact]
        public void AGuardSeesThePlayerInItsConeAndItsConeTurnsToTheAlertColour()
        {
            var guard = Awake(Guard<Enemy>(Vector3.zero));
            Run(0.2f);
            var cone = guard.EnemyBase.FieldOfView;
            var calm = cone.CurrentColor;

            // At (1, 0, 6) the player is about 6.1 units away and about 9.5 degrees off the
            // guard's forward axis, inside the 10-unit, 45-degree half-angle cone.
            _player.position = new Vector3(1f, 0f, 6f);
            Run(0.5f);

            Assert.True(guard.IsAlert);
            // The calm colour captured before the sighting must differ from the red alert colour.
            Assert.Equal(Color.red, cone.CurrentColor);
            Assert.NotEqual(calm, cone.CurrentColor);
        }

        [Theory]
        [InlineData(8f, 5f, false)]   // outside the 90 degree angle
        [InlineData(0f, 12f, false)]  // beyond the 10 unit range
        [InlineData(0f, 6f, true)]    // in the cone, behind a wall
        public void AGuardDoesNotSeeOutsideItsAngleBeyondItsRangeOrThroughAnObstacle(float x, float z, bool wall)
        {
            var guard = Awake(Guard<Enemy>(Vector3.zero));
            if (wall)
            {
                // A 4 by 4 by 0.5 box at z 3 on the obstacle layer covers x -2 to 2 and stands
                // between the guard at the origin and a player at (0, 0, 6).
                var box = Add<BoxCollider>("Wall", null);
                box.size = new Vector3(4f, 4f, 0.5f);
                box.transform.position = new Vector3(0f, 0f, 3f);
                box.gameObject.layer = ObstacleLayer;
            }
            _player.position = new Vector3(x, 0f, z);
            Run(1f);

            Assert.False(guard.IsAlert);
        }

        // A guard seen walking away is no longer seen once out of range, so its death out there raises no alarm.
        [Fact]
        public void AGuardThatWalksOutOfAnothersRangeIsNoLongerSeenThere()
        {
            var watcher = Awake(Guard<Enemy>(Vector3.zero));
            // At z 6 the walker starts inside the watcher's cone. At z 15 it is five units beyond
            // the radius, so its death there goes unseen.
            var walker = Awake(Guard<Enemy>(new Vector3(0f, 0f, 6f)));
            Run(0.2f);

            walker.transform.position = new Vector3(0f, 0f, 15f);
            Run(0.2f);
            // The guard dies by a hit at its own position, as a shot would kill it.
            walker.Hit(KillEffect.Default, walker.gameObject, walker.transform.position, Vector3.forward, null);
            Run(0.5f);

            Assert.False(watcher.IsAlert);
        }

        [Fact]
        public void AnAlertedGuardScreamsRunsToTheButtonAlertsTheOthersAndTheCountdownLosesTheLevelOnce()
        {
            var preset = new GameObject("Preset").AddComponent<LevelPreset>();
            var button = Add<AlertButton>("AlertButton", preset.transform);
            // The alarm button stands at x -6, so the seer has to run toward -X to reach it.
            button.transform.position = new Vector3(-6f, 0f, 0f);
            SetField(button, "_movementTarget", button.transform);
            SetField(button, "_alertLight", new GameObject("Light").transform);
            SetField(button, "_alertParticle", Add<ParticleSystem>("Particle", button.transform));
            SetField(preset, "_alertButton", button);
            var seer = Awake(Guard<Enemy>(Vector3.zero, preset.transform));
            // The other guard, at x 20, faces +X, away from the player. Its alert can only come
            // from the seer raising the alarm.
            var other = Awake(Guard<Enemy>(new Vector3(20f, 0f, 0f), preset.transform, 90f));
            Run(0.2f);

            _player.position = new Vector3(0f, 0f, 6f);
            Run(0.5f);

            Assert.True(seer.IsAlert);
            Assert.True(other.IsAlert);
            Assert.Equal(EnemyEmotion.Alert, seer.EnemyBase.CurrentEmotion);
            Assert.True(_gameplayPage.EnemyAlertAnimation.gameObject.activeSelf);
            // The seer's target is the button. After half a second at run speed 4 it has already
            // moved past x -1.
            Assert.Equal(button.transform.position, seer.FollowPosition);
            Assert.True(seer.transform.position.x < -1f);
            Assert.False(IsLost);

            // The countdown runs out within the next 4.5 seconds and loses the level once. The
            // button's alert particle is then playing.
            Run(4.5f);
            Assert.True(IsLost);
            Assert.Equal(1, _losses);
            Assert.True(button.transform.Find("Particle").GetComponent<ParticleSystem>().isPlaying);
        }

        [Fact]
        public void ASimpleGuardAlarmsAtOnceAndLosesTheLevelOnlyOnceWhileItKeepsSeeingThePlayer()
        {
            Awake(Guard<SimpleEnemy>(Vector3.zero));
            Run(0.2f);

            _player.position = new Vector3(0f, 0f, 6f);
            // A simple guard loses the level within two frames of seeing the player, with no run
            // to a button.
            Run(Frame * 2);
            Assert.True(IsLost);
            // The player is still in view for two more seconds, yet the loss is counted only once.
            Run(2f);
            Assert.Equal(1, _losses);
        }

        [Fact]
        public void AGuardInACarDiesWithItsCarAndAShotDriverRaisesOnKilled()
        {
            var passenger = Awake(Guard<EnemyInCar>(Vector3.zero));
            var driver = Awake(Guard<EnemyInCar>(new Vector3(1f, 0f, 0f)));
            var killed = new List<bool>();
            driver.OnKilled += (byPlayer, _) => killed.Add(byPlayer);
            Run(0.2f);

            // The passenger dies along with its car, and the driver is then shot directly.
            passenger.KillInCar(Vector3.forward, true);
            driver.Hit(KillEffect.Default, driver.gameObject, driver.transform.position, Vector3.forward, null);

            Assert.False(passenger.IsLive);
            // Only the driver raised OnKilled, once, with player credit.
            Assert.Equal(new[] { true }, killed);
        }

        [Fact]
        public void ACameraSweepsSeesFillsAndAlarmsAndWhenShotBreaksReportsOnLostAndRepairs()
        {
            var go = new GameObject("Camera");
            go.SetActive(false);
            var camera = go.AddComponent<SurveillanceCamera>();
            // The cone hangs under the rotator, so the sweep turns the camera's view.
            var rotator = new GameObject("Rotator").transform;
            rotator.SetParent(go.transform, false);
            SetField(camera, "_rotator", rotator);
            SetField(camera, "_fieldOfView", Cone(rotator));
            // A 30-degree sweep taking one second, a half-second pause between sweeps, a
            // two-second repair and a one-second fill.
            SetField(camera, "_rotationAngle", 30f);
            SetField(camera, "_rotationTime", 1f);
            SetField(camera, "_delayBeforeNextRotation", 0.5f);
            SetField(camera, "_delayForRepair", 2f);
            SetField(camera, "_fillTimer", Timer(go.transform, 1f));
            SetField(camera, "_brokenParticle", Add<ParticleSystem>("Broken", go.transform));
            SetField(camera, "_alertParticle", Add<ParticleSystem>("Alert", go.transform));
            int lost = 0;
            camera.OnLost += () => lost++;
            go.SetActive(true);
            Run(0.5f);
            // Half a second in, the rotator has turned away from its starting yaw.
            Assert.NotEqual(0f, rotator.localEulerAngles.y, 1);

            _player.position = new Vector3(0f, 0f, 6f);
            Run(0.5f);
            Assert.True(camera.IsAlert);
            // Interacting while alert breaks the camera. A second later OnLost has fired once, the
            // camera is down and the level is not lost.
            camera.Interact(Vector3.zero);
            Run(1f);
            Assert.Equal(1, lost);
            Assert.False(camera.IsWorking);
            Assert.False(IsLost);

            // 2.2 seconds after the break, more than the repair delay, the camera is working
            // again.
            Run(1.2f);
            Assert.True(camera.IsWorking);
            // With the player still standing in its cone, the fill runs out and loses the level.
            Run(1.5f);
            Assert.True(IsLost);
        }

        [Theory]
        [InlineData(KillEffect.Default, "_hitParticle")]
        [InlineData(KillEffect.Freese, "_ice")]
        [InlineData(KillEffect.Electro, "_EmissionColor")]
        [InlineData(KillEffect.Cupid, "_loveParticle")]
        [InlineData(KillEffect.Poison, "_poisonPuddle")]
        [InlineData(KillEffect.NANO, "_nanoEffectParticle")]
        public void AShotGuardPlaysItsKillEffectFallsByTheRanksForceAndIsKilledOnce(KillEffect effect, string shows)
        {
            var guard = Awake(Guard<Enemy>(Vector3.zero));
            var killed = new List<bool>();
            guard.OnKilled += (byPlayer, _) => killed.Add(byPlayer);
            Run(0.2f);

            // The guard is hit twice, the first time with a force three units long. The second hit
            // must not kill it or raise OnKilled again.
            guard.Hit(effect, guard.gameObject, Vector3.zero, Vector3.forward * 3f, null);
            guard.Hit(effect, guard.gameObject, Vector3.zero, Vector3.forward, null);

            // Reads the private EnemyBase field named in the case. For Electro the name is the
            // shader colour "_EmissionColor", no such field exists, and shown is null.
            var field = typeof(EnemyBase).GetField(shows, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var shown = field?.GetValue(guard.EnemyBase);
            if (shown is ParticleSystem particle) Assert.True(particle.isPlaying);
            if (shown is GameObject go) Assert.True(go.activeSelf);
            Run(0.1f);
            var glow = guard.transform.Find("LookSimple").GetComponent<Renderer>().material.GetColor(shows);
            // The glow is checked only when no field matched, which is the Electro case. There the
            // look's emission colour must be non-zero.
            if (shown == null) Assert.True(glow.r + glow.g + glow.b > 0f);
            Run(1.5f);
            var hips = guard.RagdollController.CharacterHips.GetComponent<Rigidbody>();
            Assert.False(hips.isKinematic);
            // Once the ragdoll takes over, the hips move along Z at the rank's force of 50, to the
            // nearest whole unit.
            Assert.Equal(50f, hips.velocity.z, 0);
            Assert.Equal(new[] { true }, killed);
            // A dead guard is removed from the shared registry.
            Assert.Empty(EnemiesController.Instance.AllEnemeis);
        }

        [Fact]
        public void AnElectrocutedGuardFlashesBrightAtOnceThenFadesBack()
        {
            var guard = Awake(Guard<Enemy>(Vector3.zero));
            var look = guard.transform.Find("LookSimple").GetComponent<Renderer>();
            Run(0.2f);

            guard.Hit(KillEffect.Electro, guard.gameObject, Vector3.zero, Vector3.forward, null);
            Run(0.15f);
            // 0.15 seconds after the shock, the emission's red channel is above 1, a colour
            // brighter than standard range.
            Assert.True(look.sharedMaterial.GetColor("_EmissionColor").r > 1f);
            Run(1f);
            // One second later it has faded back to zero, to two decimals.
            Assert.Equal(0f, look.sharedMaterial.GetColor("_EmissionColor").r, 2);
        }

        [Fact]
        public void AFrozenGuardGlowsTheIceColourOnEveryRendererOfItsLook()
        {
            var guard = Guard<Enemy>(Vector3.zero);
            // The freeze colour is cyan: red 0, green 1 and blue 1.
            SetField(guard.EnemyBase, "_freeseEnemyColor", new Color(0f, 1f, 1f));
            var changer = ((EnemyVisualData[])GetField(guard.EnemyBase, "_enemyVisualDatas"))[0].MaterialChangers[0];
            var arm = Add<SkinnedMeshRenderer>("Arm", guard.transform);
            arm.sharedMaterial = changer.material;
            // A second renderer sharing the look's material joins the same changer, so the freeze
            // must recolour both.
            changer.Renderers = new Renderer[] { changer.Renderers[0], arm };
            Awake(guard);
            Run(0.2f);

            guard.Hit(KillEffect.Freese, guard.gameObject, Vector3.zero, Vector3.forward, null);
            Run(0.2f);
            Assert.All(changer.Renderers, r => Assert.True(r.sharedMaterial.GetColor("_EmissionColor").g > 0.5f));
        }

        [Fact]
        public void TheSuperShotKillsAPresetsGuardsWithoutThePlayersCredit()
        {
            var preset = new GameObject("Preset").AddComponent<LevelPreset>();
            var guard = Awake(Guard<Enemy>(Vector3.zero, preset.transform));
            preset._enemies = new[] { guard };
            var killed = new List<bool>();
            guard.OnKilled += (byPlayer, _) => killed.Add(byPlayer);
            Run(0.2f);

            // Killing all enemies a second time must not kill the guard again. OnKilled fires
            // once, with no player credit.
            preset.KillAllEnemies(Vector3.zero);
            preset.KillAllEnemies(Vector3.zero);

            Assert.False(guard.IsLive);
            Assert.Equal(new[] { false }, killed);
        }
    }
}
