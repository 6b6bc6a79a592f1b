/*
 * Applies a trigger of type T with struct value V to an Animator.
 */
using UnityEngine;

namespace Core
{
    internal interface IAnimatorController<T, V> where V : struct
    {
        void Call(Animator animator, T trigger, V value);
    }
}
