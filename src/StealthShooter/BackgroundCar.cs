using Core;
using DG.Tweening;
using UnityEngine;
namespace StealthShooter{
public class BackgroundCar:MonoBehaviour{
/// <summary>
/// The spawner transform sets the start point; length is covered over duration seconds.
/// </summary>
public void StartMove(Transform spawner,float duration,float lenght){}
void Update(){}
[SerializeField]GameObject[] _skins;
[SerializeField]Transform[] _wheels;
/// <summary>
/// Lets the car return to its pool instead of being destroyed.
/// </summary>
PoolableElement _poolableElement;
}
}
