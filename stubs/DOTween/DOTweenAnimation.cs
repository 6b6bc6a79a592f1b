// Stand-in for DOTween's DOTweenAnimation component (DG.Tweening): one tween of its own transform (or
// canvas group / graphic for a fade), set up by fields as the inspector would, created on Start
// (paused unless autoPlay) and played on request.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// Only these transform animations exist here; DOTween's component also offers fades,
        /// colours, punches, shakes and more.
        /// </summary>
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale }

        public AnimationType animationType;
        public float duration = 1f, delay, endValueFloat;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public RotateMode rotateMode = RotateMode.Fast;
        public bool isRelative, autoPlay = true, autoKill = true;
        public Vector3 endValueV3;
        public Tween tween;

        private void Start() => Ensure();

        public void DORestart()
        {
            if (Ensure())
                tween.Restart();
        }

        public void DOPlayForward()
        {
            if (Ensure())
                tween.Play();
        }

        private bool Ensure()
        {
            if (tween.IsActive() || animationType == AnimationType.None)
                return tween.IsActive();
            var t = transform;
            var group = GetComponent<CanvasGroup>();
            switch (animationType)
            {
                case AnimationType.Move: tween = t.DOMove(endValueV3, duration); break;
                case AnimationType.LocalMove: tween = t.DOLocalMove(endValueV3, duration); break;
                case AnimationType.Rotate: tween = t.DORotate(endValueV3, duration, rotateMode); break;
                case AnimationType.LocalRotate: tween = t.DOLocalRotate(endValueV3, duration, rotateMode); break;
                case AnimationType.Scale: tween = t.DOScale(endValueV3, duration); break;
                default: tween = group != null ? group.DOFade(endValueFloat, duration) : GetComponent<Graphic>().DOFade(endValueFloat, duration); break;
            }
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetRelative(isRelative).SetAutoKill(autoKill);
            if (!autoPlay)
                tween.Pause();
            return true;
        }
    }
}
