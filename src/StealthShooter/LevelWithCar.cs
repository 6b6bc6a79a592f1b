/*
 * Runs a driving level in which pooled traffic cars are spawned around a player car, pushed along
 * the road in step with its speed, and counted as they are killed until the level is won. Init
 * builds one pool per car prefab and fills the fixed _carsOnLevel array. SpawnCar takes cars from
 * the pools, wires their OnKilled event to KilledCar and places them. FixedUpdate and KilledCar
 * keep the array topped up. Win and lose clear _isSpawnNewCar, Revive sets it again and pulls the
 * tracked cars back in beside the player, and AddCarOnLevel lowers the kill counter when a car
 * rejoins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace StealthShooter
{
    public class LevelWithCar : LevelBase
    {
        /// <summary>
        /// Gates Init's fill loop past the first car and KilledCar's replacement spawn; LevelWin
        /// and LevelLose clear it and Revive sets it again.
        /// </summary>
        [SerializeField] private bool _isSpawnNewCar;
        [SerializeField] private MainCarMover _mainCarMover;
        [SerializeField] private RuntimeEnvironmantController _runtimeEnvironmantController;
        [SerializeField] private float _carSpawnX;
        [SerializeField] private CarBot[] _cars;
        [SerializeField] private int _maxCarsOnLevel;
        [SerializeField] private Transform _dynamicEnvironment;
        [SerializeField] private float _torqueMultiplayer;
        [SerializeField] private float _maxTorque;
        [SerializeField] private float _maxVelocity;
        /// <summary>
        /// Slot array of _maxCarsOnLevel entries; null slots are free and get filled by SpawnCar,
        /// and FixedUpdate reorders it by distance to the player car.
        /// </summary>
        [SerializeField] private CarBot[] _carsOnLevel;
        /// <summary>
        /// Counts down once per player kill; reaching zero calls LevelWin.
        /// </summary>
        [SerializeField] private int _carsOnLevelLeft;
        [SerializeField] private int _killedCars;
        [SerializeField] private List<CarBot> _waitForAtackCars;
        private Core.ControlledRandom<Core.Pool> _randomCarPools;
        /// <summary>
        /// Per-pool capacity, also reused as the spacing factor for the random z offsets.
        /// </summary>
        private int _carsInGroupCount;
        public MainCarMover MainCarMover => _mainCarMover;
        public CarBot[] CarsOnLevel => _carsOnLevel;
        public int KilledCars => _killedCars;
        public int CarsOnLevelLeft => _carsOnLevelLeft;

        public override void Init()
        {
            base.Init();
            // The empty check makes this setup run only once, so a repeated Init keeps the
            // existing cars and counters.
            if (_carsOnLevel == null || _carsOnLevel.Length == 0)
            {
                _carsOnLevelLeft = _maxCarsOnLevel;
                _randomCarPools = new Core.ControlledRandom<Core.Pool>(UnityEngine.Random.Range(0.85f, 1.15f));
                _waitForAtackCars = new List<CarBot>();
                _killedCars = 0;
                // Integer division, e.g. 20 cars over 3 prefabs gives 20 / 3 + 5 = 11 per pool and
                // a z spread of 20 * 11 = 220.
                _carsInGroupCount = _maxCarsOnLevel / _cars.Length + 5;

                for (int i = 0; i < _cars.Length; i++)
                {
                    _randomCarPools.AddElement(Core.Pool.Create(_cars[i].gameObject, _maxCarsOnLevel / _cars.Length + 5, $"Pool({_cars[i].name})", transform), (_maxCarsOnLevel / _cars.Length + 5), false);
                }
                _carsOnLevel = new CarBot[_maxCarsOnLevel];

                for (int i = 0; i < _maxCarsOnLevel; i++)
                {
                    Vector3 spawnPosition = new Vector3(_carSpawnX, 0, UnityEngine.Random.Range(transform.position.z - (float)(_maxCarsOnLevel * _carsInGroupCount) / 2, transform.position.z + (float)(_maxCarsOnLevel * _carsInGroupCount) / 2));
                    spawnPosition -= Vector3.up * spawnPosition.y;
                    int sideMovement = GetSpawnSide();
                    // The first car is always spawned; with respawning off the loop stops after
                    // it, otherwise it runs until _maxCarsOnLevel cars have been spawned.
                    if (i == 0)
                    {
                        SpawnCar(spawnPosition, sideMovement);
                        if (_isSpawnNewCar == false)
                            break;
                        continue;
                    }
                    SpawnCar(spawnPosition, sideMovement);
                }
                // Stays hidden until LevelStart turns it back on.
                _dynamicEnvironment.gameObject.SetActive(false);
            }
        }
        private void Update()
        {
            // sqrMagnitude of a vector holding only z is z squared, so a z speed of 3 gives 9,
            // which is then capped at _maxVelocity.
            float currentVelocity = Mathf.Clamp(new Vector3(0, 0, _mainCarMover.CurrentVelocity.z).sqrMagnitude, 0, _maxVelocity);
            foreach (var car in _carsOnLevel)
            {
                if (car != null && car.gameObject.activeSelf)
                {
                    // Applied every frame while the car is active; RightMoving cars are pushed
                    // toward negative z and the rest toward positive z, with the fixed factor 150
                    // on top of the clamped value.
                    car.Rigidbody.AddForce(Vector3.forward * currentVelocity * 150 * (car.RightMoving ? -1 : 1));
                }
            }
        }
        private void FixedUpdate()
        {
            // Null slots sort as float.MaxValue, so they end up behind every live car.
            _carsOnLevel = _carsOnLevel.OrderBy(p => p ? (p.transform.position - _mainCarMover.transform.position).magnitude : float.MaxValue).ToArray();
            int totalItemsOnLevel = _carsOnLevel.Where(p => p && p.gameObject.activeSelf).Count();
            // Walks as many leading entries as there are non-active slots and spawns a pooled car
            // for each entry that exists but is inactive.
            for (int i = 0; i < _carsOnLevel.Length - totalItemsOnLevel; i++)
            {
                if (_carsOnLevel[i] && _carsOnLevel[i].gameObject.activeSelf == false)
                {
                    Vector3 spawnPosition = new Vector3(_carSpawnX, 0, UnityEngine.Random.Range(transform.position.z - (float)(_maxCarsOnLevel * _carsInGroupCount) / 2, transform.position.z + (float)(_maxCarsOnLevel * _carsInGroupCount) / 2));
                    spawnPosition -= Vector3.up * spawnPosition.y;
                    SpawnCar(spawnPosition, GetSpawnSide());
                }
            }
        }
        private int GetSpawnSide()
        {
            // The int overload excludes its upper bound, so the draw is -1 or 0; 0 is taken as the
            // positive side, as GetRandomFollowPoint reads it.
            return UnityEngine.Random.Range(-1, 1) < 0 ? -1 : 1;
        }

        /// <summary>
        /// The final position is the player car's position plus _carSpawnX sideways and a random z
        /// offset of up to half of _maxCarsOnLevel * _carsInGroupCount either way; the car is
        /// recorded only if the array still has a null slot.
        /// </summary>
        private void SpawnCar(Vector3 spawnPosition, int side)
        {
            var car = _randomCarPools.GetRandom().Get<CarBot>();
            car.gameObject.SetActive(true);

            car.Init(_torqueMultiplayer, _maxTorque, _maxVelocity);
            // The follow offset is the side-specific follow point taken relative to the player
            // car.
            car.SetNewTarget(_mainCarMover.transform, _mainCarMover.GetRandomFollowPoint(side) - _mainCarMover.transform.position, Core.CarCompleteDestinationType.Nan);
            car.OnKilled += KilledCar;
            int slot = Array.FindIndex(_carsOnLevel, c => c == null);
            if (slot >= 0) _carsOnLevel[slot] = car;
            // Faces world forward for side 1 and backward for side -1.
            car.transform.rotation = Quaternion.LookRotation(Vector3.forward * (side > 0 ? 1 : -1));
            car.transform.position = _mainCarMover.transform.position + new Vector3(_carSpawnX, 0, UnityEngine.Random.Range(_maxCarsOnLevel * _carsInGroupCount / 2, -_maxCarsOnLevel * _carsInGroupCount / 2));
        }
        private void KilledCar(bool isKilledByPlayer, CarBot carBot)
        {
            Vector3 spawnPosition = _mainCarMover.transform.position + new Vector3(_carSpawnX, 0, UnityEngine.Random.Range(_maxCarsOnLevel * _carsInGroupCount / 2, -_maxCarsOnLevel * _carsInGroupCount / 2));
            // Clearing the slot frees it for the replacement spawned below.
            int slot = Array.IndexOf(_carsOnLevel, carBot);
            if (slot >= 0) _carsOnLevel[slot] = null;
            // Only player kills count toward the win; other deaths just free the slot.
            if (isKilledByPlayer)
            {
                _killedCars++;
                _carsOnLevelLeft--;
                if (_carsOnLevelLeft == 0) LevelWin();
            }

            if (_isSpawnNewCar)
            {
                SpawnCar(spawnPosition, GetSpawnSide());
            }
        }
        public void Revive(int killedCars, int carsLeft)
        {
            // A negative carsLeft makes the whole revive do nothing.
            if (carsLeft >= 0)
            {
                _killedCars -= killedCars;
                _carsOnLevelLeft += carsLeft;
                _mainCarMover.Revive();
                _isSpawnNewCar = true;
                foreach (var item in _carsOnLevel.Where(p => p))
                {
                    if (item.gameObject.activeInHierarchy == false)
                        item.gameObject.SetActive(true);

                    // Kept kinematic during the tween so physics does not act against DOMove; the
                    // completion callback restores it.
                    item.Rigidbody.isKinematic = true;
                    // RightMoving cars go to +_carSpawnX and the others to -_carSpawnX; e.g. with
                    // _carSpawnX 20 a RightMoving car starts 20 to the right and the tween below
                    // moves it 5 inward over one second, to 15.
                    item.transform.position = _mainCarMover.transform.position + new Vector3(x: item.RightMoving ? _carSpawnX : -_carSpawnX, y: 0, UnityEngine.Random.Range(_maxCarsOnLevel * _carsInGroupCount / 2, -_maxCarsOnLevel * _carsInGroupCount / 2));

                    item.Rigidbody.DOMove(new Vector3(item.transform.position.x - (item.RightMoving ? 5 : -5), item.transform.position.y, item.transform.position.z), 1).OnComplete(() =>
                    {
                        item.Rigidbody.isKinematic = false;
                    });
                }
            }
        }

        public override void LevelStart()
        {
            base.LevelStart();
            // Reverses the deactivation done at the end of Init.
            _dynamicEnvironment.gameObject.SetActive(true);
            _runtimeEnvironmantController.Init();
        }

        public override void LevelWin()
        {
            base.LevelWin();
            // Stops KilledCar from spawning replacements once the level is over; Revive turns it
            // back on.
            _isSpawnNewCar = false;
        }

        public override void LevelLose()
        {
            base.LevelLose();
            _isSpawnNewCar = false;
        }

        public void KillAllCars()
        {
            foreach (var car in _carsOnLevel.Where(p => p && p.gameObject.activeSelf))
            {
                // The occupants are killed first and are given the car's current velocity.
                Array.ForEach(car.EnemiesInCar, e => e.KillInCar(car.Rigidbody.velocity, true));
                car.Kill();
                car.gameObject.SetActive(false);
            }
        }

        public override void KillAllEnemies(Vector3 AmmoHitPosition)
        {
            base.KillAllEnemies(AmmoHitPosition);
            KillAllCars();
        }

        public void AddCarOnLevel(CarBot carBot)
        {
            // A car that is added no longer waits for attack.
            if (_waitForAtackCars.Find(p => p == carBot) is var car && car != null)
            {
                _waitForAtackCars.Remove(car);
            }
            // Runs only when no tracked car is both inactive and not following the player; carBot
            // is then brought in from the side as in Revive, and the kill count drops by one with
            // no floor.
            if (_carsOnLevel.Where(p => p && p.gameObject.activeSelf == false && !p.IsFollowPlayer).Count() == 0)
            {
                Vector3 offset = Vector3.zero;
                if (_maxCarsOnLevel < 10)
                    offset = _mainCarMover.transform.position - _mainCarMover.transform.position;
                carBot.Rigidbody.isKinematic = true;
                carBot.transform.position = _mainCarMover.transform.position + new Vector3(x: carBot.RightMoving ? _carSpawnX : -_carSpawnX, y: 0,
                    UnityEngine.Random.Range(_maxCarsOnLevel * _carsInGroupCount / 2, -_maxCarsOnLevel * _carsInGroupCount / 2));

                carBot.Rigidbody.DOMove(new Vector3(carBot.transform.position.x - (carBot.RightMoving ? 5 : -5), carBot.transform.position.y, carBot.transform.position.z), 1).OnComplete(() =>
                {
                    carBot.Rigidbody.isKinematic = false;
                });
                _killedCars--;
            }

            // This decrement happens only while the count is positive, so 2 becomes 0 when the
            // block above ran and 1 when it did not.
            if (_killedCars > 0)
            {
                _killedCars--;
            }
        }
    }
}
