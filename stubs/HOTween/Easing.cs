// A small working replacement for the HOTween tweening library: the linear ease.
namespace Holoville.HOTween.Core.Easing
{
    public static class Linear
    {
        /// <summary>time t of duration d, from b by change c.</summary>
        public static float EaseNone(float t, float b, float c, float d) => c * t / d + b;
    }
}
