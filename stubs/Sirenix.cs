// Stand-in for Odin Inspector (Sirenix.OdinInspector): the editor attributes src uses (no effect at run time)
// and SerializedMonoBehaviour, a plain MonoBehaviour here.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Unlike Odin's SerializedMonoBehaviour, this class adds no serialization of its own, so
    /// fields that Unity cannot serialize are not saved here.
    /// </summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class PropertyGroupAttribute : Attribute
    {
        public string GroupID;
        public string GroupName;
        public float Order;

        public PropertyGroupAttribute(string groupId, float order = 0f)
        {
            GroupID = groupId;
            GroupName = groupId?.Substring(groupId.LastIndexOf('/') + 1);
            Order = order;
        }
    }

    public class BoxGroupAttribute : PropertyGroupAttribute
    {
        /// <summary>
        /// Here showLabel and centerLabel are dropped, while Odin's BoxGroupAttribute keeps both.
        /// </summary>
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0f) : base(group, order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public object Value;

        public ShowIfAttribute(string condition, object optionalValue, bool animate = true)
        {
            Condition = condition;
            Value = optionalValue;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class EnableIfAttribute : Attribute
    {
        public string Condition;

        public EnableIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class RequiredAttribute : Attribute
    {
    }
}
