/*
 * Shows an XP reward: Activate enables the object, writes the amount as "+N" and restarts the
 * animator's current state on layer 0 from time zero. Enabling the object restarts it as well.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace StealthShooter
{
	public class GiftXpBox : MonoBehaviour
	{
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private TextMeshPro _xpCount;

		private void OnEnable()
		{
			PlayAnimation();
		}

		public void Activate(XpGift xpGift)
		{
			gameObject.SetActive(true);
			SetValue(xpGift.Xp);
			PlayAnimation();
		}

		public void SetValue(int xp)
		{
			_xpCount.text = "+" + xp;
		}

		public void PlayAnimation()
		{
			_animator.Play(0, 0, 0);
		}
	}
}
