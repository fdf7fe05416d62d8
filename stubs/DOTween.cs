// Stand-in for DOTween (DG.Tweening): tweens that move and turn transforms frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening;

public enum PathType { Linear }
public enum PathMode { Full3D }
public enum Ease { OutQuad, Linear }
public enum LoopType { Restart, Yoyo }

public class Tween
{
    internal static readonly List<Tween> active = new();
    internal readonly Transform target;
    readonly float duration;
    readonly Func<Action<float>> setup;
    Action<float> apply;
    float elapsed;
    int loops = 1;
    LoopType loopType;
    Ease ease;
    bool lookAt, independentUpdate;

    internal Tween(Transform target, float duration, Func<Action<float>> setup)
    {
        (this.target, this.duration, this.setup) = (target, duration, setup);
        active.Add(this);
    }

    /// <summary>
    /// lookAhead is ignored in this stub: the target faces along its movement during the last
    /// frame. DOTween instead looks ahead along the path by that fraction.
    /// </summary>
    public Tween SetLookAt(float lookAhead) => Set(() => lookAt = true);
    public Tween SetEase(Ease ease) => Set(() => this.ease = ease);
    public Tween SetLoops(int loops, LoopType loopType) => Set(() => (this.loops, this.loopType) = (loops, loopType));
    public Tween SetUpdate(bool isIndependentUpdate) => Set(() => independentUpdate = isIndependentUpdate);

    Tween Set(Action change)
    {
        change();
        return this;
    }

    internal static void UpdateAll()
    {
        foreach (var tween in active.ToList()) tween.Update();
    }

    void Update()
    {
        if (target.gameObject.destroyed)
        {
            active.Remove(this);
            return;
        }
        elapsed += independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
        var round = (int)(elapsed / duration);
        var progress = elapsed / duration - round;
        if (loops >= 0 && round >= loops)
        {
            active.Remove(this);
            (round, progress) = (0, 1);
        }
        if (loopType == LoopType.Yoyo && round % 2 == 1) progress = 1 - progress;
        var before = target.position;
        apply ??= setup();
        apply(ease == Ease.Linear ? progress : 1 - (1 - progress) * (1 - progress));
        if (lookAt && target.position != before) target.rotation = Quaternion.LookRotation(target.position - before);
    }
}

public static class ShortcutExtensions
{
    public static Tween DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution) => new Tween(target, duration, () =>
    {
        var points = path.Prepend(target.position).ToArray();
        var lengths = points.Skip(1).Select((p, i) => (p - points[i]).magnitude).ToArray();
        var total = lengths.Sum();
        return t =>
        {
            var (distance, i) = (t * total, 0);
            while (i < lengths.Length - 1 && distance > lengths[i]) distance -= lengths[i++];
            target.position = points[i] + (points[i + 1] - points[i]) * (lengths[i] > 0 ? distance / lengths[i] : 1);
        };
    });

    public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration) => new Tween(target, duration, () =>
    {
        var start = target.localPosition;
        return t => target.localPosition = start + (endValue - start) * t;
    });

    public static Tween DORotate(this Transform target, Vector3 endValue, float duration) => new Tween(target, duration, () =>
    {
        var start = target.eulerAngles;
        var turn = new Vector3(Turn(start.x, endValue.x), Turn(start.y, endValue.y), Turn(start.z, endValue.z));
        return t => target.eulerAngles = start + turn * t;
    });

    public static int DOKill(this Transform target) => Tween.active.RemoveAll(t => t.target == target);

    static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;
}
