/*
 * Empty MonoBehaviour that adds no data or behavior of its own.
 */
using UnityEngine;

namespace StealthShooter
{
    public class EnemyMovementPoint : MonoBehaviour
    {
    }
}
