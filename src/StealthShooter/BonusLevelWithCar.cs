using ZALTADOR.Levels;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Core;

namespace StealthShooter
{
    /// <summary>
    /// Bonus stage where cars drive along spawner paths until the level timer expires.
    /// </summary>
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

        private CarBot[] _carsOnLevel;
        private Timer _timerLevelDuratuion;
        private ChanceSelector<BonusLevelWithCarObjectsData> _spawnChanceSelector;

        public Transform LookPoint => _lookPoint;

        private void OnDestroy()
        {
            _timerLevelDuratuion.Dispose();
        }

        public override void Init()
        {
            base.Init();
            foreach (var button in _alertButtons)
            {
                button.PriorityChanged = (x) =>
                {
                    if (x >= 0)
                        button.gameObject.SetActive(true);
                    else
                        button.gameObject.SetActive(false);
                };

                button.OnClick = (x) =>
                {
                    foreach (var alertButton in _alertButtons)
                        alertButton.gameObject.SetActive(false);
                };
            }

            _timerLevelDuratuion = new Timer();
            _timerLevelDuratuion.TimerDuratuionUpdated += (x) =>
            {
                if(x <= 0)
                {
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
                CarBot car = SpawnCar(spawnerData, spawnerData.StartTransform.position);
                // Pushes each car forward at spawn; with max velocity 20 the force is 15000 along
                // its forward axis.
                car.AddForce((_maxVelocity - 5) * 1000 * car.transform.forward, ForceMode.Force);
            }
        }

        /// <summary>
        /// Spawns a car that schedules its own replacement from the same data when killed, without
        /// checking whether the level has already been won.
        /// </summary>
        private CarBot LoopSpawnCar(BonusLevelWithCarSpawnerData data)
        {
            Vector3 position = data.StartTransform.position;
            Vector2 rangeSpawnTime = data.RangeSpawnTime;

            CarBot car = SpawnCar(data, position);
            car.AddForce((_maxVelocity - 5) * 1000 * car.transform.forward, ForceMode.Force);

            car.OnKilled += (isKilledByPlayer, killedCar) =>
            {
                killedCar.Destroy();
                // Remove and Include return new arrays, so the field is reassigned on every
                // change.
                _carsOnLevel = _carsOnLevel.Remove(killedCar);

                System.Action onAway = () =>
                {
                    CarBot newCar = LoopSpawnCar(data);
                    // LoopSpawnCar already applies this force, so a respawned car receives it
                    // twice.
                    newCar.AddForce((_maxVelocity - 5) * 1000 * newCar.transform.forward, ForceMode.Force);
                };

                if (isKilledByPlayer)
                    MonoBehaviorHelper.CommitActionWithDelay(onAway, Random.Range((int)rangeSpawnTime.x, (int)rangeSpawnTime.y));
                else
                    DOVirtual.DelayedCall(Random.Range((int)rangeSpawnTime.x, (int)rangeSpawnTime.y), () => onAway.Invoke());
            };

            return car;
        }

        private CarBot SpawnCar(BonusLevelWithCarSpawnerData data, Vector3 position)
        {
            CarBot car = Instantiate(data.CarPrefab, position, Quaternion.identity);
            car.Init(new CarParams()
            {
                TorqueMultiplayer = _torqueMultiplayer,
                MaxTorque = _maxTorque,
                MaxVelocity = _maxVelocity
            }, data.Path);

            // Refreshes the UI on the inner enemy's kill, separately from the car's own OnKilled
            // handler.
            car.enemy.OnKilled += (a, b) =>
            {
                UpdateUI();
            };

            // The missing path is only logged; the car still spawns and is added to the list.
            if (!data.Path)
                Debug.LogError("SPAWNER DATA HAVE NULL PATH (" + data.CarPrefab + " - " + name + ")");

            SetParent(car.gameObject, data.ContainerTransform);

            _carsOnLevel = _carsOnLevel.Include(car);

            UpdateUI();

            return car;
        }

        public void KillAllCars()
        {
            // Removing a car replaces the array, so the loop continues over the previous array.
            foreach (CarBot car in _carsOnLevel)
                if(car)
                    DespawnCar(car);
        }

        public override void KillAllEnemies(Vector3 AmmoHitPosition)
        {
            foreach (CarBot car in _carsOnLevel)
                if (car)
                    car.enemy.Kill(false, AmmoHitPosition);
        }

        private void DespawnCar(CarBot car)
        {
            // Clearing OnKilled first stops the despawn from triggering a respawn.
            car.OnKilled = null;
            car.Destroy();
            _carsOnLevel = _carsOnLevel.Remove(car);
        }
    }
}
