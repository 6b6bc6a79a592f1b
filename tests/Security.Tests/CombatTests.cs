/*
 * Tests combat on the game's first level: bow shots and reload, pooled arrows and what stops them,
 * the super shot, kill effects, coins that turn into level XP, the tutorial markers and the slow
 * motion of the last kill. Each test first gets an empty scene and no running tweens from the
 * constructor. Most tests then reach gameplay through StartLevel, which taps the start page and
 * waits. Guards are shot by tapping their screen position, or the weapon is driven directly
 * through OnTouchHold, AimAt, Shoot and OnTouchReleased. Private fields are set and read by
 * reflection wherever the test needs state the game does not expose.
 */
using System.Linq;
using Core;
using DG.Tweening;
using StealthShooter;
using TMPro;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    public class CombatTests : TestPrefs
    {

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Loading the
        /// registered empty scene 99 leaves the previous test's scene, and KillAll stops the tweens
        /// still left over from it.
        /// </summary>
        public CombatTests()
        {
            SceneManager.Register(99, "CombatEmpty", () => { });
            SceneManager.LoadScene(99);
            DOTween.KillAll();
        }

        // Loads the game's scene, taps the start page and waits until the character stands at the first preset
        // and the camera has turned back.
        private static Level StartLevel()
        {
            Host.SceneBuilder.Load();
            Host.Program.Frames(5);
            Host.Program.Tap(new Vector3(540, 900, 0));
            WaitForGameplay();
            return (Level)GameManager.Instance.LevelManager.CurrentLevel.LevelBase;
        }

        private static void WaitForGameplay()
        {
            // Steps single frames for at most 600 frames until the state is Gameplay. If that
            // never comes, the loop ends without failing and later asserts fail instead. The 0.6 s
            // afterwards covers the character's move and the camera's turn.
            for (int i = 0; i < 600 && GameManager.Instance.GameState != GameState.Gameplay; i++) PlayerLoop.Step(Frame);
            Run(0.6f);
        }

        private static void TapGuard(Enemy guard)
        {
            // Taps the screen point one unit above the guard's position. The 1 s run gives the
            // arrow time to land.
            Host.Program.Tap(Camera.main.WorldToScreenPoint(guard.transform.position + Vector3.up));
            Run(1f);
        }

        // Shoots the equipped bow straight up, where the arrow hits nothing.
        private static ArrowAmmo ShootAtTheSky(CharacterWeapon bow)
        {
            var touch = new TouchData(0, Vector2.zero);
            bow.OnTouchHold(touch);
            bow.AimAt(bow.transform.position + Vector3.up * 100f);
            bow.Shoot();
            bow.OnTouchReleased(touch);
            // Single throws unless exactly one active arrow exists, so every earlier arrow must be
            // back in its pool, inactive.
            return Object.FindObjectsOfType<ArrowAmmo>().Single();
        }

        [Fact]
        public void TheReloadDelayBlocksASecondShotUntilItEnds()
        {
            StartLevel();
            var bow = GameManager.Instance.MainCharacter.CharacterWeapon;
            var touch = new TouchData(0, Vector2.zero);
            ShootAtTheSky(bow);
            // After 0.4 s the bow is still reloading, but after 0.9 s in all it is reloaded, so
            // the delay ends between those two times.
            Run(0.4f);

            bow.OnTouchHold(touch);
            Assert.False(bow.IsReloaded);
            bow.OnTouchReleased(touch);

            Run(0.5f);
            bow.OnTouchHold(touch);
            Assert.True(bow.IsReloaded);
        }

        [Fact]
        public void AnArrowThatHitsNothingComesBackToItsPoolAndFliesAgain()
        {
            StartLevel();
            var bow = GameManager.Instance.MainCharacter.CharacterWeapon;
            var arrow = ShootAtTheSky(bow);
            Run(1f);
            Assert.True(arrow.transform.position.y > 30f);

            // The same object coming back shows the arrow was reused from the pool. 0.1 s later it
            // is 3 to 10 units above the bow, so it restarted from the bow.
            Assert.Same(arrow, ShootAtTheSky(bow));
            Run(0.1f);
            Assert.InRange(arrow.transform.position.y - bow.transform.position.y, 3f, 10f);
        }

        private static BoxCollider Box(string name, Transform parent, Vector3 position)
        {
            var box = new GameObject(name).AddComponent<BoxCollider>();
            box.transform.SetParent(parent, false);
            box.transform.position = position;
            // 4 by 4 wide and 1 high, so a box placed 10 units up has its lower face at 9.5,
            // inside the 9 to 10 range the arrow tests check.
            box.size = new Vector3(4f, 1f, 4f);
            return box;
        }

        [Fact]
        public void AnArrowStopsAtAWallStandingAtTheSceneRoot()
        {
            StartLevel();
            var bow = GameManager.Instance.MainCharacter.CharacterWeapon;
            // No parent puts the wall at the scene root, and the obstacle layer is set so the
            // arrow treats it as a wall.
            Box("Wall", null, bow.transform.position + Vector3.up * 10f).gameObject.layer = Host.SceneBuilder.ObstacleLayer;

            var arrow = ShootAtTheSky(bow);
            Run(1f);
            Assert.InRange(arrow.transform.position.y - bow.transform.position.y, 9f, 10f);
        }

        [Fact]
        public void AnArrowInASkinnedTargetStopsAtTheBodyPartItMeetsFirst()
        {
            StartLevel();
            var bow = GameManager.Instance.MainCharacter.CharacterWeapon;
            var body = new GameObject("Body").transform;
            body.SetParent(new GameObject("Target").transform, false);
            new GameObject("Skin").transform.SetParent(body, false);
            var near = Box("Near", body, bow.transform.position + Vector3.up * 10f);
            // Far sits 0.05 above Near, so the two boxes overlap. The arrow meets Near first and
            // must end up parented to it.
            Box("Far", near.transform, near.transform.position + Vector3.up * 0.05f);

            var arrow = ShootAtTheSky(bow);
            Run(1f);
            Assert.Same(near.transform, arrow.transform.parent);
            Assert.InRange(arrow.transform.position.y - bow.transform.position.y, 9f, 10f);
        }

        [Fact]
        public void TheSuperShotChargesOnItsTimerAndIgnoresAPressWhileCharging()
        {
            var super = new GameObject("SuperShoot").AddComponent<SuperShoot>();
            var fill = new GameObject("Fill").AddComponent<Image>();
            var counter = new GameObject("Counter").AddComponent<TextMeshProUGUI>();
            var button = new GameObject("Button").AddComponent<Button>();
            // Builds a SuperShoot by hand, filling its private fields by reflection with a 10 s
            // charge. A frame is stepped before StartCharge.
            SetField(super, "_timeToCharge", 10f);
            SetField(super, "_fillCharging", fill);
            SetField(super, "_rewardIcon", new GameObject("Icon").AddComponent<Image>());
            SetField(super, "_counter", counter);
            SetField(super, "_chargetParticle", super.gameObject.AddComponent<ParticleSystem>());
            SetField(super, "_shoot", button);
            SetField(super, "_tutorialFinger", new GameObject("Finger"));
            var started = 0;
            super.OnStartSuperShoot += () => started++;
            PlayerLoop.Step(Frame);

            super.StartCharge();
            Run(3f);
            button.Press();
            Assert.Equal(0, started);
            Assert.False(super.IsContainSuperShoot);
            // After 3 s of a 10 s charge, 10 - 3 = 7 seconds remain, shown as "07" with a fill of
            // 7/10 = 0.7. The red fill marks charging, and the press in this state started
            // nothing.
            Assert.Equal("07", counter.text);
            Assert.InRange(fill.fillAmount, 0.69f, 0.71f);
            Assert.Equal(Color.red, fill.color);

            // 3 + 7.1 = 10.1 s passes the 10 s charge, so the fill turns green and one press
            // starts the super shot. The charge percent then drops to about 0.
            Run(7.1f);
            Assert.Equal(Color.green, fill.color);
            button.Press();
            Assert.Equal(1, started);
            Assert.True(super.IsContainSuperShoot);
            Assert.InRange(super.PercentCharging, 0f, 0.01f);
        }
    

        [Fact]
        public void TappingAGuardShootsAnArrowThatKillsItWithTheEquippedBowsEffectAndTheArrowFliesAgain()
        {
            // Stored before the scene loads. Bow index 1 gives the Freese effect that the later
            // asserts check.
            PrefsContainer.SelectedBowIndex = 1;
            var guards = StartLevel().CurrentPresset.Enemies;

            TapGuard(guards[0]);
            Assert.False(guards[0].IsLive);
            Assert.True(((GameObject)GetField(guards[0].EnemyBase, "_ice")).activeSelf);
            Assert.True(guards[1].IsLive);
            // Searching inactive children too finds the arrow left in the first guard. Not being
            // busy in its pool lets the second tap fly the same arrow again.
            var arrow = guards[0].Agent.GetComponentInChildren<ArrowAmmo>(true);
            Assert.Equal(KillEffect.Freese, arrow.KillEffect);
            Assert.False(arrow.GetComponent<PoolableElement>().IsBusy);

            TapGuard(guards[1]);
            Assert.False(guards[1].IsLive);
            Assert.Same(arrow, guards[1].Agent.GetComponentInChildren<ArrowAmmo>(true));
        }
    

        [Fact]
        public void TheSavedBowAndHandsAreSetUpWhenTheGameStarts()
        {
            // Both indexes are stored before loading, so the saved bow and hands are set up at
            // start without any tap.
            PrefsContainer.SelectedBowIndex = 2;
            PrefsContainer.SelectedHandIndex = 2;
            Host.SceneBuilder.Load();
            Host.Program.Frames(5);

            var player = GameManager.Instance.MainCharacter;
            var bow = (BowWeapon)player.CharacterWeapon;
            Assert.Equal(KillEffect.Electro, bow.KillEffect);
            Assert.True(bow.WeaponSkinSelector.transform.Find("BowElectro").gameObject.activeSelf);
            Assert.False(bow.WeaponSkinSelector.transform.Find("BowDefault").gameObject.activeSelf);
            Assert.True(player.Hands.transform.Find("HandsLizard").gameObject.activeSelf);
            Assert.False(player.Hands.transform.Find("HandsDefault").gameObject.activeSelf);
            Assert.Same(player.Hands.transform, bow.transform.parent);
        }

        [Fact]
        public void CoinsStillFlyingAtTheWinCountIntoTheLevelXpOnTheWinPage()
        {
            PlayerPrefs.SetInt("TargetKill", 1);
            var level = StartLevel();
            // Kills every guard of the first preset, waits for the next preset to reach gameplay,
            // then kills the second preset's guards, which brings the win.
            foreach (var guard in level.CurrentPresset.Enemies) TapGuard(guard);
            WaitForGameplay();
            foreach (var guard in level.CurrentPresset.Enemies) TapGuard(guard);
            Assert.True(Eventually(() => GameManager.Instance.GameState == GameState.Win, 10f));

            Assert.Empty(Object.FindObjectsOfType<Money>());
            // The XP must equal the drop of every enemy on the level, coins still in flight
            // included, since no coin is left when this is read.
            Assert.Equal(level.EnemiesOnLevel.Sum(guard => guard.EnemyRankData.DropXpCount), GameManager.Instance.MainCharacter.XpForLevel);
            Assert.Contains("xpForLevel: \"+ " + GameManager.Instance.MainCharacter.XpForLevel + "\"", Host.Program.Screen());
        }

        [Fact]
        public void InALevelWithCarADriversCoinsRideWithThePlayersCarAndReachThePlayer()
        {
            Random.InitState(2);
            Host.SceneBuilder.DebugLevel = "car";
            Host.SceneBuilder.Load();
            Host.Program.Frames(5);
            Host.Program.Tap(new Vector3(540, 900, 0));
            var level = GameManager.Instance.LevelManager.CurrentLevel.GetLevel<LevelWithCar>();
            // Rams don't end the level while the coins ride to the player; the driver is shot once its car is beside
            // the main car.
            SetField(level.MainCarMover, "_life", 100);
            Assert.True(Eventually(() => Vector3.Distance(level.CarsOnLevel.First(car => car).transform.position, level.MainCarMover.transform.position) < 6f, 20f));
            var driver = level.CarsOnLevel.First(car => car).enemy;
            // The driver's position in the main car's local space, which the coin positions are
            // compared with.
            Vector3 hit = level.MainCarMover.transform.InverseTransformPoint(driver.transform.position);
            driver.Hit(KillEffect.Default, driver.gameObject, driver.transform.position, Vector3.forward, null);
            // They land on a ring of 3 around the shot driver before sliding along the car.
            Run(0.9f);
            // After 0.9 s each coin's local x must be within 3, plus 0.01 for float error, of the
            // hit point's x.
            Assert.All(Object.FindObjectsOfType<Money>(), coin => Assert.InRange(coin.transform.localPosition.x - hit.x, -3.01f, 3.01f));

            Assert.True(Eventually(() => GameManager.Instance.MainCharacter.XpForLevel > 0, 30f));
        }

        [Fact]
        public void APressedSuperShotKillsEveryGuardOfThePresetAtTheNextShotThenRecharges()
        {
            var guards = StartLevel().CurrentPresset.Enemies;
            var player = GameManager.Instance.MainCharacter;
            // Runs 10 s first so the scene's super shot can charge before the private button is
            // pressed.
            Run(10f);
            ((Button)GetField(player.SuperShoot, "_shoot")).Press();
            Assert.True(((Component)GetField(player.CharacterWeapon, "_lastSuperShootEffect")).gameObject.activeInHierarchy);

            Assert.True(SuperShootEffect.IsActiveSuperShot);

            TapGuard(guards[0]);
            Assert.All(guards, guard => Assert.False(guard.IsLive));
            Assert.False(player.SuperShoot.IsContainSuperShoot);
            // After the shot the charge has restarted, and 0.05 to 0.15 of it has built up by the
            // time the 1 s tap wait ends.
            Assert.InRange(player.SuperShoot.PercentCharging, 0.05f, 0.15f);
        }

        [Fact]
        public void EachSuperShotChargeLeavesOneHitHandlerOnTheBowsVisualArrow()
        {
            StartLevel();
            var player = GameManager.Instance.MainCharacter;
            // Adds an Ammo to the bow's private visual arrow object, so its OnHitted handlers can
            // be counted after OnStartSuperShoot is invoked twice directly.
            var visualArrow = ((GameObject)GetField(player.CharacterWeapon, "_visualArrow")).AddComponent<Ammo>();

            player.SuperShoot.OnStartSuperShoot();
            player.SuperShoot.OnStartSuperShoot();
            Assert.Single(visualArrow.OnHitted.GetInvocationList());
        }

        [Fact]
        public void AThrownShurikenStopsSpinningOnceItGoesBackToItsPool()
        {
            StartLevel();
            var weapon = Object.FindObjectsOfType<ShurikenWeapon>().Single();
            var touch = new TouchData(0, Vector2.zero);
            weapon.OnTouchHold(touch);
            weapon.AimAt(weapon.transform.position + Vector3.up * 100f);
            weapon.Shoot();
            weapon.OnTouchReleased(touch);
            // The shuriken ammo's private visual transform, read through two reflected fields.
            var visual = (Transform)GetField(GetField(weapon, "_shurikenAmmo"), "_visual");
            Run(1f);

            weapon.Reload();
            Quaternion rest = visual.localRotation;
            Run(0.5f);
            // Once Reload has run, the rotation may change by less than 0.1 degrees over the next
            // 0.5 s.
            Assert.True(Quaternion.Angle(rest, visual.localRotation) < 0.1f);
        }

        /// <summary>
        /// Returns the private _target of every active TargetShoot marker, for comparison with the
        /// guards' transforms.
        /// </summary>
        private static object[] MarkedTargets() => Object.FindObjectsOfType<TargetShoot>().Select(marker => GetField(marker, "_target")).ToArray();

        [Fact]
        public void TutorialMarkersShowOverTheGuardsUntilTheFirstKill()
        {
            var guards = StartLevel().CurrentPresset.Enemies;
            Assert.All(guards, guard => Assert.Contains(guard.transform, MarkedTargets()));
            Assert.Contains("World: TutorialText", Host.Program.Screen());

            TapGuard(guards[0]);
            Assert.All(guards, guard => Assert.DoesNotContain(guard.transform, MarkedTargets()));
            Assert.DoesNotContain("World: TutorialText", Host.Program.Screen());
            Assert.False(GameManager.Instance.TutorialController.IsNeedEnemyTargets);
        }

        [Fact]
        public void AKillDropsItsCoinsOnceAndTheyFlyToThePlayerAddingToTheLevelXp()
        {
            PlayerPrefs.SetInt("TargetKill", 1);
            var guard = StartLevel().CurrentPresset.Enemies[0];
            var player = GameManager.Instance.MainCharacter;
            TapGuard(guard);
            // One Money object drops for each point of the guard's XP drop. After 30 s they are
            // all gone, the level XP equals the drop, and the gameplay page counter shows it.
            Assert.Equal(guard.EnemyRankData.DropXpCount, Object.FindObjectsOfType<Money>().Length);

            Run(30f);
            Assert.Empty(Object.FindObjectsOfType<Money>());
            Assert.Equal(guard.EnemyRankData.DropXpCount, player.XpForLevel);
            Assert.Equal(player.XpForLevel.ToString(), ((Text)GetField(GameManager.Instance.GameplayPage, "_counter")).text);
        }

        [Fact]
        public void TheLastKillSlowsTimeDownAndTheWinSetsItBackToOne()
        {
            var level = StartLevel();
            foreach (var guard in level.CurrentPresset.Enemies) TapGuard(guard);
            WaitForGameplay();
            var guards = level.CurrentPresset.Enemies;
            TapGuard(guards[0]);
            // The second guard is tapped without TapGuard's 1 s run, so the loop below can watch
            // every frame of the last kill.
            Host.Program.Tap(Camera.main.WorldToScreenPoint(guards[1].transform.position + Vector3.up));

            float slowest = 1f;
            // Steps frame by frame for at most 600 frames until the win, keeping the lowest
            // timeScale seen.
            for (int i = 0; i < 600 && GameManager.Instance.GameState != GameState.Win; i++)
            {
                PlayerLoop.Step(Frame);
                slowest = Mathf.Min(slowest, Time.timeScale);
            }
            Assert.True(GameManager.Instance.MainCharacter.IsLastKillAnimation);
            Vector3 lastGuard = Camera.main.WorldToScreenPoint(guards[1].transform.position);
            // The last guard must be in front of the camera (z > 0) and within 50 pixels of x =
            // 540 on screen. The slowest time scale must fall between 0.1 and 0.5, and after the
            // win it must be exactly 1.
            Assert.True(lastGuard.z > 0f && Mathf.Abs(lastGuard.x - 540f) < 50f);
            Assert.InRange(slowest, 0.1f, 0.5f);
            Assert.Equal(GameState.Win, GameManager.Instance.GameState);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
