// Stand-in for UnityEngine.Serialization (FormerlySerializedAs): a marker attribute with no runtime effect; src's `using UnityEngine.Serialization;` needs the namespace.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
