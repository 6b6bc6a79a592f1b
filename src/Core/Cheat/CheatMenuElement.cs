/*
 * Empty abstract MonoBehaviour that concrete components derive from.
 */
using UnityEngine;

namespace Core.Cheat
{
    public abstract class CheatMenuElement : MonoBehaviour
    {
    }
}
