// A small working replacement for the HOTween tweening library: the plugins that read, blend and
// write a tweened property of Vector3 or Quaternion type.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    public abstract class ABSTweenPlugin
    {
        protected PropertyInfo property;
        protected object to;

        internal static ABSTweenPlugin For(object target, string name, object to)
        {
            var property = target.GetType().GetProperty(name);
            // Only Vector3 and Quaternion end values get a plugin here, and any other value
            // throws; HOTween also tweens floats, colours and more.
            ABSTweenPlugin plugin = to switch
            {
                Vector3 _ => new PlugVector3(),
                Quaternion _ => new PlugQuaternion(),
                _ => throw new ArgumentException("no plugin tweens " + name)
            };
            plugin.property = property;
            plugin.to = to;
            return plugin;
        }

        internal object Get(object target) => property.GetValue(target);
        internal void Set(object target, object value) => property.SetValue(target, value);
        internal abstract object Lerp(object from, float factor);
    }

    public class PlugVector3 : ABSTweenPlugin
    {
        internal override object Lerp(object from, float factor) => Vector3.Lerp((Vector3)from, (Vector3)to, factor);
    }

    public class PlugQuaternion : ABSTweenPlugin
    {
        internal override object Lerp(object from, float factor) => Quaternion.Lerp((Quaternion)from, (Quaternion)to, factor);
    }
}
