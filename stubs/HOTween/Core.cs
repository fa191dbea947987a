// A small working replacement for the HOTween tweening library: the driver that advances every
// tween once a frame, with the loop and yoyo rules.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core.Easing;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public class TweenDriver : MonoBehaviour
    {
        internal readonly List<Tweener> tweens = new List<Tweener>();

        void Update()
        {
            foreach (var t in tweens.ToArray()) Advance(t, Time.deltaTime);
            tweens.RemoveAll(t => t.isComplete);
        }

        static void Advance(Tweener t, float deltaTime)
        {
            if (t.target is UnityEngine.Object o && !o)
            {
                t.isComplete = true;
                return;
            }
            t.elapsed += deltaTime;
            int cycle = (int)Math.Floor(t.elapsed / t.duration);
            float position = t.elapsed - cycle * t.duration;
            if (t.parms.loops >= 0 && cycle >= t.parms.loops)
            {
                t.isComplete = true;
                cycle = t.parms.loops - 1;
                position = t.duration;
            }
            // A yoyo runs its odd cycles backwards.
            if (t.parms.loopType == LoopType.Yoyo && cycle % 2 == 1) position = t.duration - position;
            float factor = Linear.EaseNone(position, 0, 1, t.duration);
            foreach (var (plugin, from) in t.plugs) plugin.Set(t.target, plugin.Lerp(from, factor));
        }
    }
}
