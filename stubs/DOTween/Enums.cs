// Stands in for DOTween (DG.Tweening): the enums and delegates the game names.
namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash,
        INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum UpdateType { Normal, Late, Fixed, Manual }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }
    public struct FloatOptions : IPlugOptions { public bool snapping; }
    public struct NoOptions : IPlugOptions { }
    /// <summary>
    /// Only snapping here; DOTween's VectorOptions also holds an axis constraint.
    /// </summary>
    public struct VectorOptions : IPlugOptions { public bool snapping; }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; }
    public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; }
}
