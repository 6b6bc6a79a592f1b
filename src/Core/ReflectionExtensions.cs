using System;
using System.Reflection;
using UnityEngine;
using Component = UnityEngine.Component;
using FieldAttributes = System.Reflection.FieldAttributes;

namespace Core
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Reuses an existing component of the same type, otherwise adds one, then copies public
        /// instance fields and writable properties, but not those of Component and Object (name, tag),
        /// which would rename and retag the destination game object.
        /// </summary>
        public static Component CopyComponent(this GameObject destination, Component original)
        {
            Type type = original.GetType();
            var dst = destination.GetComponent(type) ?? destination.AddComponent(type);
            var fields = type.GetFields();
            foreach (var field in fields)
            {
                if (field.IsStatic) continue;
                field.SetValue(dst, field.GetValue(original));
            }

            var props = type.GetProperties();
            foreach (var prop in props)
            {
                // Static or abstract getters are skipped because they have no per-instance value
                // to copy.
                if (!prop.CanRead || prop.GetGetMethod(true).IsStatic || prop.GetGetMethod(true).IsAbstract) continue;
                if (!prop.CanWrite) continue;
                if (prop.DeclaringType == typeof(Component) || prop.DeclaringType == typeof(UnityEngine.Object)) continue;
                try
                {
                    prop.SetValue(dst, prop.GetValue(original, null), null);
                }
                catch
                {
                    // On any setter failure the target component is destroyed and null returned,
                    // even if it existed before.
                    UnityEngine.Object.Destroy(dst);
                    return null;
                }
            }

            return dst;
        }
    }
}
