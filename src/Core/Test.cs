/*
 * Scene component that draws a green SolidCircle of radius 1 at the assigned transform, using the
 * inspector's angle and from-center flag.
 */
using Core.CustomGizmos;
using UnityEngine;

namespace Core
{
    public class Test : MonoBehaviour
    {
        [SerializeField] private Transform _testCircle;
        [SerializeField] private float _circleAngle;
        [SerializeField] private bool _circleFromCenter;
        
        private void OnDrawGizmos()
        {
            // Unity's bool conversion treats an unassigned or destroyed transform as false, so
            // nothing is drawn.
            if(_testCircle == false)
            {
                return;
            }
            
            SolidCircle.Draw(_testCircle.position, Vector3.up, _testCircle.position, _circleFromCenter, _circleAngle, 1f, Color.green);
        }
    }
}
