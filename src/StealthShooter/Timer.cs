/*
 * Counts down from a set duration to zero on a linear DOTween virtual float. Every remaining-time
 * update goes to both tick listeners, and every start and finish goes to the state listener.
 * Setting Time, or calling ResetTimer, restarts the countdown and replaces any running tween;
 * Dispose stops it and drops all listeners.
 */
using System;
using DG.Tweening;

namespace StealthShooter
{
    public class Timer
    {
        private Tween _tween;
        private float _time;
        private Action<float> _onTick;
        private Action _onStateChanged;

        public Action<float> TimerDuratuionUpdated;

        public float LeftTime { get; private set; }
        public bool IsTicking { get; private set; }
        /// <summary>
        /// A new timer is ready, while one disposed mid-count is neither ticking nor ready.
        /// </summary>
        public bool IsReady => !IsTicking && LeftTime <= 0;

        public float Time
        {
            get => _time;
            set
            {
                _time = value;
                Run(value);
            }
        }

        public Timer()
        {
        }

        public Timer(Action<float> onTick, Action onStateChanged)
        {
            SetListeners(onTick, onStateChanged);
        }

        public void SetListeners(Action<float> onTick, Action onStateChanged)
        {
            _onTick = onTick;
            _onStateChanged = onStateChanged;
        }

        public void ResetTimer(float duration) => Time = duration;

        public void Dispose()
        {
            _tween?.Kill();
            _tween = null;
            IsTicking = false;
            _onTick = null;
            _onStateChanged = null;
            TimerDuratuionUpdated = null;
        }

        private void Run(float duration)
        {
            // Killing without completion skips the old tween's OnComplete, so a restart fires one
            // state change instead of an extra finish.
            _tween?.Kill();
            LeftTime = duration;
            IsTicking = true;
            _onStateChanged?.Invoke();

            _tween = DOVirtual.Float(duration, 0f, duration, Tick)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    _tween = null;
                    // Guarantees the listeners a final 0 when the last update stopped above zero.
                    if (LeftTime > 0)
                        Tick(0f);
                    IsTicking = false;
                    _onStateChanged?.Invoke();
                });
        }

        private void Tick(float timeLeft)
        {
            LeftTime = timeLeft;
            _onTick?.Invoke(timeLeft);
            TimerDuratuionUpdated?.Invoke(timeLeft);
        }
    }
}
