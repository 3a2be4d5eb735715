// Stand-in for the two outside packages the scripts use: DG.Tweening (scale tweens run frame by
// frame in scaled time, every ease linear) and EasyMobile (no real ad or store: an interstitial
// closes on the next frame, and a rating request is logged).
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear
    }

    /// <summary>
    /// Plays from the scale at its first update to the end scale over its duration.
    /// </summary>
    public class Tween
    {
        public TweenCallback onComplete;
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal bool started, playing = true, backwards, autoKill = true, killed;

        public Tween SetEase(Ease ease)
        {
            // The ease argument is ignored, so every tween is linear, unlike DOTween, whose
            // default ease is OutQuad.
            return this;
        }

        public Tween SetAutoKill(bool autoKillOnCompletion)
        {
            autoKill = autoKillOnCompletion;
            return this;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayForward()
        {
            backwards = false;
            playing = true;
        }

        public void PlayBackwards()
        {
            backwards = true;
            playing = true;
        }

        public void Goto(float to, bool andPlay = false)
        {
            Begin();
            elapsed = Math.Clamp(to, 0, duration);
            Apply();
            playing = andPlay;
        }

        void Begin()
        {
            if (!started)
            {
                started = true;
                from = target.localScale;
            }
        }

        void Apply()
        {
            target.localScale = Vector3.Lerp(from, to, duration <= 0 ? 1 : elapsed / duration);
        }

        internal void Update(float dt)
        {
            if (!target)
            {
                killed = true;
                return;
            }
            Begin();
            elapsed = Math.Clamp(elapsed + (backwards ? -dt : dt), 0, duration);
            Apply();
            if (backwards && elapsed <= 0)
            {
                playing = false;
            }
            else if (!backwards && elapsed >= duration)
            {
                playing = false;
                killed = autoKill;
                onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            var tween = new Tween { target = target, to = new Vector3(endValue, endValue, endValue), duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Reset()
        {
            tweens.Clear();
        }

        internal static void Update(float dt)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.playing && !tween.killed)
                {
                    Engine.Guard(() => tween.Update(dt));
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}

namespace EasyMobile
{
    public class AdClientImpl
    {
        public event Action<AdClientImpl, string> InterstitialAdCompleted;

        internal void Close()
        {
            InterstitialAdCompleted?.Invoke(this, "Default");
        }
    }

    public static class AdManager
    {
        /// <summary>
        /// Shows no real ad: the client reports it closed on the next frame.
        /// </summary>
        public static AdClientImpl ShowInterstitialAd()
        {
            Debug.Log("EasyMobile: interstitial ad requested");
            var client = new AdClientImpl();
            Engine.NextFrame(client.Close);
            return client;
        }
    }

    public static class StoreReview
    {
        public static bool CanRequestRating()
        {
            return true;
        }

        public static void RequestRating()
        {
            Debug.Log("EasyMobile: store rating requested");
        }
    }
}
