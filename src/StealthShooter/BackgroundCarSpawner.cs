/*
 * Spawns background cars from the shared pool at random delays between the two bounds, optionally
 * only during gameplay. Each car starts at this transform.
 */
using UnityEngine;
namespace StealthShooter{
public class BackgroundCarSpawner:MonoBehaviour{
[SerializeField]bool _isSpawnOnlyInGameplay;
[SerializeField]float _durationMovement;
[SerializeField]float _lenghtMovement;
[SerializeField]Vector2 _delayBetweenSpawn;
float _timer;
void Update(){
if(_isSpawnOnlyInGameplay&&GameManager.Instance.GameState!=Core.GameState.Gameplay)return;
// The timer starts at zero, so the first car appears on the first frame that counts.
_timer-=Time.deltaTime;
if(_timer>0)return;
_timer=Random.Range(_delayBetweenSpawn.x,_delayBetweenSpawn.y);
GameManager.Instance.LevelManager.BackgroundCarPool.Get<BackgroundCar>(car=>car.StartMove(transform,_durationMovement,_lenghtMovement));
}
}
}
