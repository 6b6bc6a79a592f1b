/*
 * Drives one pooled background car. StartMove places it at the spawner and shows one random skin.
 * It then tweens the car linearly along the spawner's forward direction and returns it to the pool
 * when the tween completes.
 */
using Core;
using DG.Tweening;
using UnityEngine;
namespace StealthShooter{
public class BackgroundCar:MonoBehaviour{
public void StartMove(Transform spawner,float duration,float lenght){
_poolableElement=GetComponent<PoolableElement>();
transform.position=spawner.position;
transform.rotation=spawner.rotation;
int skin=Random.Range(0,_skins.Length);
for(int i=0;i<_skins.Length;i++)_skins[i].SetActive(i==skin);
transform.DOMove(spawner.position+spawner.forward*lenght,duration).SetEase(Ease.Linear).OnComplete(_poolableElement.Return);
// For example, a length of 20 over a duration of 4 gives a speed of 5 units per second.
_speed=lenght/duration;
}
/// <summary>
/// Multiplying speed by Rad2Deg gives wheel spin in degrees per second, which assumes a wheel
/// radius of one unit.
/// </summary>
void Update(){foreach(var wheel in _wheels)wheel.Rotate(Vector3.right*(_speed*Mathf.Rad2Deg*Time.deltaTime));}
float _speed;
[SerializeField]GameObject[] _skins;
[SerializeField]Transform[] _wheels;
PoolableElement _poolableElement;
}
}
