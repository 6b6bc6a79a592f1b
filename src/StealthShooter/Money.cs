/*
 * A pickup that flies out on a DOTween sequence, then homes in on the main character and is
 * collected. Drop and DynamicDrop reset scale, kill older tweens and build a sequence whose
 * completion turns on collect mode. Update then steers toward the character, credits XP and
 * returns the object to its pool. Init has to run before Start, because Start subscribes through
 * the PoolableElement that Init fetches.
 */
using System;
using Core;
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class Money : MonoBehaviour
    {
        [SerializeField] private Transform _visual;
        private Sequence _dropSequence;
        private bool _isMoveToCollect;
        private float _movementSpeed;
        private Vector3 _movementVelocity;

        private PoolableElement _poolableElement;
        private bool _isInited;

        private void Start()
        {
            _poolableElement.OnReturned += OnReturned;
        }

        public void Init()
        {
            // State is reset before the guard so each reuse from the pool starts idle at speed 1;
            // only the component lookup happens once.
            _isMoveToCollect = false;
            _movementVelocity = Vector3.zero;
            _movementSpeed = 1;

            if (_isInited) return;
            _isInited = true;
            _poolableElement = GetComponent<PoolableElement>();
        }

        private void Update()
        {
            if (_isMoveToCollect)
            {
                _movementVelocity *= 1.25f * Time.deltaTime;
                var direction = (GameManager.Instance.MainCharacter.transform.position - transform.position).normalized;
                var delta = direction * _movementSpeed * Time.deltaTime;
                // This is the squared horizontal distance. The threshold 2 means about 1.41 units,
                // where speed jumps from 1 to 14 units per second, and 0.2 means about 0.45 units,
                // where the pickup is collected.
                var distance = Vector3.SqrMagnitude(Vector3.ProjectOnPlane(GameManager.Instance.MainCharacter.transform.position - transform.position, Vector3.up));
                if (distance < 2) _movementSpeed = 14;
                if (distance < 0.2f)
                {
                    GameManager.Instance.MainCharacter.CollectXp();
                    GameManager.Instance.GameplayPage.SetXpForLevel(GameManager.Instance.MainCharacter.XpForLevel);
                    _poolableElement.Return();
                    // Returning here skips the move below for an object that is already back in
                    // the pool.
                    return;
                }
                transform.localPosition = transform.localPosition + delta;
            }
            else if (transform.position.y > 1f) transform.position += Vector3.down * 1;
        }

        public void Drop(Vector3 endPositon, float durationOnGround = 0.5f)
        {
            transform.localScale = Vector3.zero;
            _visual.localPosition = Vector3.zero;
            _visual.DOKill();
            _dropSequence.Kill();

            // The first leg overshoots by 2 units along the direction of travel, and the second
            // leg settles back. From the origin to (6, 0, 0), it goes to (8, 0, 0) and then to (6,
            // 0, 0).
            var towardsCameraPosition = (endPositon - transform.position).normalized * 2;
            _dropSequence = DOTween.Sequence();
            _dropSequence.Append(transform.DOLocalMove(endPositon + towardsCameraPosition, UnityEngine.Random.Range(0.5f, 0.8f)).SetEase(Ease.OutCubic));
            _dropSequence.Join(transform.DOScale(Vector3.one, 0.6f));
            _dropSequence.Append(transform.DOLocalMove(endPositon, 0.2f));
            _dropSequence.Join(transform.DOPunchScale(Vector3.one * 1.4f, 0.2f, 1, 0f));
            _dropSequence.Join(transform.DOPunchScale(Vector3.one * 0.8f, 0.2f, 1, 0f));
            _dropSequence.onComplete += () => _isMoveToCollect = true;
        }

        /// <summary>
        /// Same reset as Drop but with no overshoot: it rises to the middle point, then slides to
        /// the end point over moveDuration.
        /// </summary>
        public void DynamicDrop(Vector3 middleLocalPosition, Vector3 endLocalPosition, float moveDuration)
        {
            transform.localScale = Vector3.zero;
            _visual.localPosition = Vector3.zero;
            _visual.DOKill();
            _dropSequence.Kill();

            _dropSequence = DOTween.Sequence();
            _dropSequence.Append(transform.DOLocalMove(middleLocalPosition, UnityEngine.Random.Range(0.5f, 0.8f)).SetEase(Ease.OutCubic));
            _dropSequence.Join(transform.DOScale(Vector3.one, 0.6f));
            _dropSequence.Append(transform.DOLocalMove(endLocalPosition, moveDuration));
            _dropSequence.onComplete += () => _isMoveToCollect = true;
        }

        private void OnReturned()
        {
            transform.DOKill();
        }
    }
}
