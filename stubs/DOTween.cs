// A small working replacement for DOTween (DG.Tweening), written from how the game's scripts call it.
using UnityEngine;
using UnityEngine.Audio;

namespace DG.Tweening;

public enum LoopType { Restart, Yoyo }
public enum RotateMode { Fast, FastBeyond360 }
public enum LogBehaviour { ErrorsOnly }
public delegate void TweenCallback();

// At the first update, begin reads the start and gives the setter of the fraction done.
public class Tween
{
    internal float duration, elapsed;
    internal int loops = 1;
    internal LoopType loopType;
    internal bool relative, started;
    readonly Func<bool, Action<float>> begin;
    Action<float> set;
    internal float Full => loops < 0 ? float.MaxValue : duration * loops;

    internal Tween(float duration, Func<bool, Action<float>> begin)
    {
        (this.duration, this.begin) = (duration, begin);
        DOTween.tweens.Add(this);
    }

    /// <summary>
    /// Gives one cycle's length with loops left out, whereas DOTween's Duration() counts loops by
    /// default.
    /// </summary>
    public float Duration() => duration;

    public Tween SetRelative()
    {
        relative = true;
        return this;
    }

    public Tween SetLoops(int loops, LoopType loopType)
    {
        (this.loops, this.loopType) = (loops, loopType);
        return this;
    }

    internal void Goto(float time)
    {
        started = true;
        int cycle = Math.Min((int)(time / duration), loops < 0 ? int.MaxValue : loops - 1);
        float at = Math.Min(time - cycle * duration, duration);
        Apply(loopType == LoopType.Yoyo && cycle % 2 == 1 ? duration - at : at);
    }

    /// <summary>
    /// The fraction done is applied as it is, so every tween here runs linearly, while DOTween
    /// eases by default.
    /// </summary>
    internal virtual void Apply(float at) => (set ??= begin(relative))(at / duration);
}

public class Sequence() : Tween(0, null)
{
    readonly List<(float start, Tween tween, TweenCallback call)> items = new();
    float lastStart, played = -1;

    public Sequence Append(Tween t) => Insert(lastStart = duration, t);
    public Sequence Join(Tween t) => Insert(lastStart, t);
    public Sequence AppendInterval(float interval) => Insert(duration, null, interval);
    public Sequence AppendCallback(TweenCallback callback) => Insert(duration, null, 0, callback);

    public Sequence Insert(float atPosition, Tween t, float length = 0, TweenCallback call = null)
    {
        DOTween.tweens.Remove(t);
        items.Add((atPosition, t, call));
        duration = Math.Max(duration, atPosition + (t?.Full ?? length));
        return this;
    }

    internal override void Apply(float at)
    {
        foreach (var (start, tween, call) in items)
        {
            if (call != null && played < start && start <= at) call();
            if (tween != null && (at >= start || tween.started)) tween.Goto(Math.Clamp(at - start, 0, tween.Full));
        }
        played = at;
    }
}

public static class DOTween
{
    internal static readonly List<Tween> tweens = new();

    static DOTween() => UnityEngine.Object.DontDestroyOnLoad(new GameObject("[DOTween]", typeof(DOTweenComponent)));

    /// <summary>
    /// Does nothing here; DOTween's Init applies the recycling, safe-mode and logging settings
    /// passed in.
    /// </summary>
    public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

    public static Sequence Sequence() => new();

    public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
        new(duration, relative =>
        {
            var a = getter();
            var b = relative ? a + endValue : endValue;
            return p => setter(a + (b - a) * p);
        });

    internal static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
        To(() => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(endValue, 0, 0), duration);
}

class DOTweenComponent : MonoBehaviour
{
    void Update()
    {
        foreach (var t in DOTween.tweens.ToList())
        {
            t.elapsed += Time.deltaTime;
            t.Goto(Math.Min(t.elapsed, t.Full));
            if (t.elapsed >= t.Full) DOTween.tweens.Remove(t);
        }
    }
}

public static class ShortcutExtensions
{
    public static Tween DOMove(this Transform target, Vector3 endValue, float duration) => DOTween.To(() => target.position, v => target.position = v, endValue, duration);
    public static Tween DOMoveX(this Transform target, float endValue, float duration) => DOTween.To(() => target.position.x, x => target.position = target.position with { x = x }, endValue, duration);
    public static Tween DOMoveY(this Transform target, float endValue, float duration) => DOTween.To(() => target.position.y, y => target.position = target.position with { y = y }, endValue, duration);
    public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);
    public static Tween DOScaleY(this Transform target, float endValue, float duration) => DOTween.To(() => target.localScale.y, y => target.localScale = target.localScale with { y = y }, endValue, duration);
    public static Tween DOFade(this AudioSource target, float endValue, float duration) => DOTween.To(() => target.volume, v => target.volume = v, endValue, duration);
    public static Tween DOIntensity(this Light target, float endValue, float duration) => DOTween.To(() => target.intensity, v => target.intensity = v, endValue, duration);

    public static Tween DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration) =>
        DOTween.To(() => target.GetFloat(floatName, out var v) ? v : 0, v => target.SetFloat(floatName, v), endValue, duration);

    // Both modes turn straight through the angles: no script turns Fast past 180 degrees.
    public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
        DOTween.To(() => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);

    /// <summary>
    /// Grows by the punch and shrinks back once, ignoring vibrato and elasticity, where DOTween's
    /// punch vibrates about the start scale.
    /// </summary>
    public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) => OutAndBack(target.DOScale, punch, duration);

    /// <summary>
    /// Makes one out-and-back move to a random offset, ignoring vibrato, randomness and snapping,
    /// where DOTween shakes through many random points.
    /// </summary>
    public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping) =>
        OutAndBack(target.DOMove, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength, duration);

    static Tween OutAndBack(Func<Vector3, float, Tween> move, Vector3 by, float duration) =>
        DOTween.Sequence().Append(move(by, duration / 2).SetRelative()).Append(move(by * -1, duration / 2).SetRelative());

    public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration) =>
        new(duration, relative =>
        {
            var a = target.color;
            return p => target.color = new(a.r + (endValue.r - a.r) * p, a.g + (endValue.g - a.g) * p, a.b + (endValue.b - a.b) * p, a.a + (endValue.a - a.a) * p);
        });
}
