/*
 * Enemy that ignores all StartAlert arguments and calls Alert at once.
 */
using UnityEngine;

namespace StealthShooter
{
    public class SimpleEnemy : Enemy
    {
        public override void StartAlert(Vector3 alertObjectPosition, bool isSeeBody, bool isInst)
        {
            Alert();
        }
    }
}
