/*
 * Runs a timed bonus round in which each spawner entry keeps one car in play. A car is spawned at
 * the entry's point, pushed forward and sent towards its destination; when killed, it is destroyed
 * and replaced from the same entry after a random delay. Init fills the weighted selector of car
 * groups and creates the countdown timer, and LevelStart resets the timer and starts one loop per
 * entry. At zero the timer handler despawns every live car and calls LevelWin. Live cars are
 * tracked in the _carsOnLevel array, which is reassigned after each add or removal.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Core;

namespace StealthShooter
{
    public class BonusLevelWithCar : LevelBase
    {
        [SerializeField] private Transform _lookPoint;
        [SerializeField] private AlertButton[] _alertButtons;
        [SerializeField] private float _torqueMultiplayer;
        [SerializeField] private float _maxTorque;
        [SerializeField] private float _maxVelocity;

        [Space]
        [SerializeField] private float _levelDuration;
        [SerializeField] private BonusLevelWithCarSpawnerData[] _spawnerDatas;
        [SerializeField] private BonusLevelWithCarObjectsData[] _spawnObjectsDatas;

        private CarBot[] _carsOnLevel = new CarBot[0];
        private Timer _timerLevelDuratuion;
        private ChanceSelector<BonusLevelWithCarObjectsData> _spawnChanceSelector;

        public Transform LookPoint => _lookPoint;

        private void OnDestroy()
        {
            _timerLevelDuratuion.Dispose();
        }

        public override void Init()
        {
            LevelType = LevelType.BonusWithCar;
            base.Init();
            _spawnChanceSelector = new ChanceSelector<BonusLevelWithCarObjectsData>();
            foreach (var data in _spawnObjectsDatas)
                _spawnChanceSelector.AddChance(data.Chance, data);

            _timerLevelDuratuion = new Timer();
            _timerLevelDuratuion.TimerDuratuionUpdated += (x) =>
            {
                GameManager.Instance.BonusLevelTimer.SetTime(Mathf.CeilToInt(x));
                if(x <= 0)
                {
                    KillAllCars();
                    LevelWin();
                }
            };
        }

        public override void LevelStart()
        {
            base.LevelStart();
            _timerLevelDuratuion.ResetTimer(_levelDuration);
            StartSpawnCars();
        }

        private void StartSpawnCars()
        {
            foreach (var spawnerData in _spawnerDatas)
            {
                LoopSpawnCar(spawnerData);
            }
        }

        /// <summary>
        /// Spawns a car that schedules its own replacement from the same data when killed, while the
        /// level timer still runs.
        /// </summary>
        private CarBot LoopSpawnCar(BonusLevelWithCarSpawnerData data)
        {
            Vector3 position = data.SpawnPoint.position;
            Vector2 rangeSpawnTime = data.RangeSpawnTime;

            CarBot car = SpawnCar(data, position);
            // The push is (_maxVelocity - 5) * 1000 along the car's forward, for example 15000 for
            // a maximum velocity of 20, applied in ForceMode.Force.
            car.Rigidbody.AddForce((_maxVelocity - 5) * 1000 * car.transform.forward, ForceMode.Force);

            car.OnKilled += (isKilledByPlayer, killedCar) =>
            {
                Destroy(killedCar.gameObject);
                _carsOnLevel = _carsOnLevel.Remove(killedCar);

                System.Action onAway = () =>
                {
                    // Respawns stop once the timer is no longer ticking, so delays still running
                    // at the end of the level add no car.
                    if (!_timerLevelDuratuion.IsTicking) return;
                    CarBot newCar = LoopSpawnCar(data);
                    newCar.Rigidbody.AddForce((_maxVelocity - 5) * 1000 * newCar.transform.forward, ForceMode.Force);
                };

                // Player and non-player kills use the same delay: both bounds are truncated to int
                // and the maximum is excluded, so (1, 4) gives 1, 2 or 3 seconds.
                if (isKilledByPlayer)
                    DOVirtual.DelayedCall(Random.Range((int)rangeSpawnTime.x, (int)rangeSpawnTime.y), () => onAway.Invoke());
                else
                    DOVirtual.DelayedCall(Random.Range((int)rangeSpawnTime.x, (int)rangeSpawnTime.y), () => onAway.Invoke());
            };

            return car;
        }

        private CarBot SpawnCar(BonusLevelWithCarSpawnerData data, Vector3 position)
        {
            // A car group is chosen by weight, then one prefab is picked uniformly from its Cars.
            CarBot[] cars = _spawnChanceSelector.GetRandom().Cars;
            CarBot car = Instantiate(cars[Random.Range(0, cars.Length)], position, Quaternion.identity);
            car.Init(_torqueMultiplayer, _maxTorque, _maxVelocity);

            car.enemy.OnKilled += (a, b) =>
            {
                UpdateUI();
            };

            // Without a destination the car is still spawned and tracked but gets no target.
            if (!data.DestinationPoint)
                Debug.LogError("SPAWNER DATA HAVE NULL PATH (" + car.name + " - " + name + ")");
            else
                car.SetNewTarget(data.DestinationPoint.position, Core.CarCompleteDestinationType.Nan);

            car.transform.SetParent(transform, true);

            _carsOnLevel = _carsOnLevel.Include(car);

            UpdateUI();

            return car;
        }

        public void KillAllCars()
        {
            foreach (CarBot car in _carsOnLevel)
                if(car)
                    DespawnCar(car);
        }

        public override void KillAllEnemies(Vector3 AmmoHitPosition)
        {
            // Unlike KillAllCars, this goes through each car's enemy Kill and does not itself
            // change the array.
            foreach (CarBot car in _carsOnLevel)
                if (car)
                    car.enemy.Kill(AmmoHitPosition);
        }

        private void DespawnCar(CarBot car)
        {
            // Clearing OnKilled before destroying keeps this car from scheduling a replacement
            // through the handler added in LoopSpawnCar.
            car.OnKilled = null;
            Destroy(car.gameObject);
            _carsOnLevel = _carsOnLevel.Remove(car);
        }
    }
}
