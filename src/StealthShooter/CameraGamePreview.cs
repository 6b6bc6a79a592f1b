/*
 * Empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace StealthShooter
{
    public class CameraGamePreview : MonoBehaviour
    {
    }
}
