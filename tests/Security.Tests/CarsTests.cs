/*
 * Tests the levels with cars, the two bonus levels, the night theme and the two weighted random
 * pickers, driving the game through the shared GameManager.Instance. Most tests enter play through
 * Start<T>, which names a debug level, loads the scene, starts the match and hands back the typed
 * level. From there each test runs game time, kills enemies through Enemy.Hit, and reads private
 * fields by reflection to check state. Tests that depend on spawn or pick order fix Random's seed
 * first. Some also store a "TargetKill" pref before loading, so that value is in place when the
 * scene loads.
 */
using System.Linq;
using System.Reflection;
using Core;
using DG.Tweening;
using StealthShooter;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    public class CarsTests : TestPrefs
    {
        /// <summary>
        /// The level name must be set before Load so the built scene uses it. The first short run
        /// lets the scene settle before StartMatch, and the second lets the match begin before the
        /// level is fetched. GetLevel&lt;T&gt; gives the current level as T.
        /// </summary>
        private static T Start<T>(string level) where T : LevelBase
        {
            Host.SceneBuilder.DebugLevel = level;
            Host.SceneBuilder.Load();
            Run(0.2f);
            GameManager.Instance.StartMatch();
            Run(0.2f);
            return GameManager.Instance.LevelManager.CurrentLevel.GetLevel<T>();
        }

        /// <summary>
        /// Hits the enemy with the default kill effect at its own position, aimed forward, with the
        /// enemy's own object passed as the second argument.
        /// </summary>
        private static void Shoot(Enemy enemy) =>
            enemy.Hit(KillEffect.Default, enemy.gameObject, enemy.transform.position, Vector3.forward, null);

        // Waiting without shooting, cars heading out to their points ram the main car until its lives are gone; no car
        // spawns while the lose page shows, a revive spawns them again, and shooting the drivers wins.
        [Fact]
        public void RamsLoseTheLevelWithCarAndSpawningWaitsForARevive()
        {
            // Seed 2 makes the car spawns repeat the same way on every run, which the later counts
            // rely on.
            Random.InitState(2);
            var level = Start<LevelWithCar>("car");
            Assert.True(Eventually(() => GameManager.Instance.GameState == GameState.Lose, 30f));
            // Snapshot of the cars alive at the loss. After 5 more seconds, every car found must
            // be one of these, so none spawned meanwhile. An empty find also passes Assert.All.
            CarBot[] cars = Object.FindObjectsOfType<CarBot>();
            Run(5f);
            Assert.All(Object.FindObjectsOfType<CarBot>(), c => Assert.Contains(c, cars));

            GameManager.Instance.Revive();
            Run(1.2f);
            Assert.Equal(GameState.Gameplay, GameManager.Instance.GameState);
            // Each pass shoots the driver of the first live car, then the loop's increment runs
            // 0.2 s. Four passes give the four kills the next line expects. First throws if no
            // live car is left.
            for (int i = 0; i < 4; i++, Run(0.2f)) Shoot(level.CarsOnLevel.First(c => c && c.IsLive).enemy);
            Assert.Equal(4, level.KilledCars);
            Assert.Equal(GameState.Win, GameManager.Instance.GameState);
        }

        // A car killed with the poison effect is dead at once, so it no longer drives or rams, and going it stops only
        // its own tweens.
        [Fact]
        public void ACarKilledWithPoisonIsDeadAtOnceAndGoesWithoutPausingOtherTweens()
        {
            Random.InitState(2);
            var level = Start<LevelWithCar>("car");
            CarBot car = level.CarsOnLevel.First(c => c && c.IsLive);
            // An unrelated 10 s tween. At about 4.5 s it has not finished, so IsPlaying can only
            // be false if the car's removal stopped it.
            Tween other = DOVirtual.Float(0f, 1f, 10f, _ => { });

            car.KillWithEffect(KillEffect.Poison);
            Assert.False(car.IsLive);
            Run(4.5f);
            // A destroyed Unity object compares as false, so this checks that the car is gone
            // after 4.5 s.
            Assert.False(car);
            Assert.True(other.IsPlaying());
        }

        [Fact]
        public void TheBonusLevelsGuardsGiveXpUntilItsTimerWinsOnce()
        {
            PlayerPrefs.SetInt("TargetKill", 1);
            Random.InitState(2);
            var level = Start<BonusLevel>("bonus");
            Assert.Equal(LevelType.Bonus, GameManager.Instance.LevelManager.CurrentLevel.LevelType);
            int wins = 0;
            // Counts every OnLevelWin raise, so a second win from the timer would show as 2.
            level.OnLevelWin += () => wins++;
            Assert.True(level.transform.Find("ThemeObjectBonus").gameObject.activeSelf);
            Run(3f);
            Enemy[] guards = Object.FindObjectsOfType<Enemy>().Where(e => e.IsLive).ToArray();
            Assert.Equal(3, guards.Length);
            Assert.Equal("17", GameManager.Instance.BonusLevelTimer.GetComponentInChildren<UnityEngine.UI.Text>().text);

            // The others walk on at their speed, never past their points at x -12 and 12, and take no alarm from the body.
            Shoot(guards[0]);
            // Eventually is expected to fail. For 6 s the state stays Gameplay, and no
            // live-or-dead guard (a destroyed one reads false) goes past |x| = 12.01, which allows
            // 0.01 for float error.
            Assert.False(Eventually(() => GameManager.Instance.GameState != GameState.Gameplay || guards.Any(g => g && Mathf.Abs(g.transform.position.x) > 12.01f), 6f));
            level.KillAllEnemies(Vector3.zero);
            Assert.DoesNotContain(guards, g => g && g.IsLive);

            Run(12f);
            Assert.Equal(GameState.Win, GameManager.Instance.GameState);
            // The XP must come to one guard's drop only, so the guards removed by KillAllEnemies
            // add nothing.
            Assert.True(Eventually(() => GameManager.Instance.MainCharacter.XpForLevel == guards[0].EnemyRankData.DropXpCount, 15f));
            ((Timer)GetField(level, "_timerLevelDuratuion")).ResetTimer(0f);
            Run(0.1f);
            Assert.Equal(1, wins);
            Assert.Equal(GameState.Win, GameManager.Instance.GameState);
        }

        // In the bonus level an arrow that misses the guards lands on the ground and goes back to its pool.
        [Fact]
        public void AMissedArrowLandsInTheBonusLevel()
        {
            Start<BonusLevel>("bonus");
            var bow = GameManager.Instance.MainCharacter.CharacterWeapon;
            bow.OnTouchHold(new TouchData(0, Vector2.zero));
            // Aims 3 down and 5 forward from the bow, so the arrow heads for the ground rather
            // than a guard.
            bow.AimAt(bow.transform.position + new Vector3(0f, -3f, 5f));
            bow.Shoot();
            Run(1f);
            // FindObjectsOfType skips inactive objects, so an arrow back in its pool, inactive,
            // counts as gone.
            Assert.Empty(Object.FindObjectsOfType<ArrowAmmo>());
        }

        [Fact]
        public void TheBonusLevelWithCarRespawnsShotCarsUntilItsTimerEnds()
        {
            PlayerPrefs.SetInt("TargetKill", 1);
            var level = Start<BonusLevelWithCar>("bonuscar");
            // The private car array is read again on later lines because the level replaces its
            // contents as cars respawn.
            CarBot[] cars = ((CarBot[])GetField(level, "_carsOnLevel"));
            Assert.Equal(2, cars.Length);
            // Read before the shot, because the destroyed car's driver can't be read afterwards.
            int xp = cars[0].enemy.EnemyRankData.DropXpCount;

            Shoot(cars[0].enemy);
            Run(1f);
            Assert.False(cars[0]);
            // A respawn shows as a car in the array that was not in the first snapshot.
            Assert.True(Eventually(() => ((CarBot[])GetField(level, "_carsOnLevel")).Any(c => !cars.Contains(c)), 4f));
            Assert.True(Eventually(() => cars[1].transform.position.x < -18f, 6f));

            Run(20f);
            Assert.Equal(GameState.Win, GameManager.Instance.GameState);
            // Once the timer wins, the level keeps no cars. The XP then equals a single driver's
            // drop, because only one was shot.
            Assert.Empty(((CarBot[])GetField(level, "_carsOnLevel")));
            Assert.True(Eventually(() => GameManager.Instance.MainCharacter.XpForLevel == xp, 15f));
        }

        [Fact]
        public void TheNightThemeLightsTheLevelAndBackgroundTrafficReturnsToItsPool()
        {
            var level = Start<LevelWithCar>("car");
            Assert.Equal(LevelThemeType.Night, level.LevelThemeData.Theme);
            Assert.True(RenderSettings.fog);
            Assert.Equal(level.LevelThemeData.FogColor, RenderSettings.fogColor);
            Assert.True(level.transform.Find("ThemeObjectDefault").gameObject.activeSelf);
            Assert.False(level.transform.Find("ThemeObjectBonus").gameObject.activeSelf);
            Transform roadside = level.transform.Find("DynamicEnvironment/Roadside");
            Assert.True(roadside.Find("LampNight/Visual").gameObject.activeSelf);
            Assert.False(roadside.Find("LampDay/Visual").gameObject.activeSelf);

            Run(3.5f);
            // The car with the smallest z is picked. Half a second later its z must have grown,
            // then it must turn inactive and sit under the pool's transform again.
            BackgroundCar car = Object.FindObjectsOfType<BackgroundCar>().OrderBy(c => c.transform.position.z).First();
            Vector3 from = car.transform.position;
            Run(0.5f);
            Assert.True(car.transform.position.z > from.z);
            Assert.True(Eventually(() => !car.gameObject.activeSelf, 4.5f));
            Assert.Same(GameManager.Instance.LevelManager.BackgroundCarPool.transform, car.transform.parent);
        }

        [Fact]
        public void ChanceSelectorAndControlledRandomKeepToTheirWeights()
        {
            // Seed 8 fixes both 4000-draw runs. With weights 1 and 3, "rare" is expected 4000 ×
            // 1/4 = 1000 times, and 850 to 1150 allows ±150.
            Random.InitState(8);
            var chances = new ChanceSelector<string>();
            chances.AddChance(1f, "rare");
            chances.AddChance(3f, "common");
            var weights = new ControlledRandom<string>();
            weights.AddElement("rare", 1, false);
            weights.AddElement("common", 3, false);

            int rareChances = Enumerable.Range(0, 4000).Count(_ => chances.GetRandom() == "rare");
            int rareWeights = Enumerable.Range(0, 4000).Count(_ => weights.GetRandom() == "rare");

            Assert.InRange(rareChances, 850, 1150);
            Assert.InRange(rareWeights, 850, 1150);

            var once = new ControlledRandom<string>();
            // With the third argument true, the element can be drawn once: the first Get returns
            // it and the second returns false.
            once.AddElement("only", 5, true);
            Assert.True(once.Get(out var picked));
            Assert.Equal("only", picked);
            Assert.False(once.Get(out _));
        }
    }
}
