// A small working replacement for the HOTween tweening library, which can't be had here: only the
// members that the game calls. HOTween.To moves a named property of its target every frame.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { Linear }

    public enum LoopType { Restart, Yoyo }

    public class TweenParms
    {
        internal readonly List<(string property, object value)> props = new List<(string, object)>();
        internal EaseType ease = EaseType.Linear;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;

        public TweenParms Prop(string propName, object endVal)
        {
            props.Add((propName, endVal));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        /// <summary>-1 loops for ever.</summary>
        public TweenParms Loops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal TweenParms parms;
        internal List<(ABSTweenPlugin plugin, object from)> plugs = new List<(ABSTweenPlugin, object)>();
        internal float elapsed;
        public bool isComplete;
    }

    public static class HOTween
    {
        static TweenDriver driver;

        /// <summary>Tweens each named property of target from its value now to the given one.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener { target = target, duration = duration, parms = parms };
            foreach (var (property, value) in parms.props)
            {
                var plugin = ABSTweenPlugin.For(target, property, value);
                tweener.plugs.Add((plugin, plugin.Get(target)));
            }
            if (!driver) driver = new GameObject("HOTween").AddComponent<TweenDriver>();
            driver.tweens.Add(tweener);
            return tweener;
        }
    }
}
