// Stand-in for DOTween (DG.Tweening.Core, DG.Tweening.Plugins.Options): the value tweener and the option tags of its type. Not the real library (see README.md).
using System;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct QuaternionOptions
    {
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// Tweens one value read and written through a getter and a setter. The start value is read the
    /// first time the tween is rendered (after its delay); <c>evaluate</c> gives the value at an eased
    /// ratio (0 = start, 1 = end, beyond for eases that overshoot).
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue;
        internal T2 endValue;
        internal Func<T1, T2, float, T1> evaluate;
        private bool isFrom;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> evaluate)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
        }

        internal override void Startup()
        {
            base.Startup();
            if (!isFrom) startValue = getter();
        }

        internal override void RenderLoop(float position, bool backwards)
        {
            if (TargetDestroyed) return;
            setter(evaluate(startValue, endValue, EasedRatio(position)));
        }

        internal override void SetFrom()
        {
            if (typeof(T1) != typeof(T2)) return;
            T1 current = getter();
            startValue = (T1)(object)endValue;
            endValue = (T2)(object)current;
            isFrom = true;
            startupDone = true;
            setter(startValue);
        }
    }
}
