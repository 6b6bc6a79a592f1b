/*
 * Shows an XP gain as "+N", picks a random multiplier container and plays the tween; the picked
 * value stays in LastMuiltiplier for other code to read.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

namespace StealthShooter
{
	public class MultiplierXp : MonoBehaviour
	{
		[SerializeField] private DOTweenAnimation _animation;
		[SerializeField] private MultiplierContainer[] _multiplierContainers;
		[SerializeField] private Text _xpCountText;

		private int _xp;
		public float LastMuiltiplier { get; private set; }

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.V)) Enable(100);
		}

		private void OnEnable()
		{
			// Zero means Enable has not run yet, so re-enabling replays only a gain that was
			// already shown.
			if (_xp == 0)
				return;

			Enable(_xp);
		}

		public void Enable(int xp)
		{
			_xp = xp;
			_xpCountText.text = "+" + xp;
			SelectMultiplier();
			_animation.DOPlayForward();
		}

		public void SelectMultiplier()
		{
			var container = _multiplierContainers[Random.Range(0, _multiplierContainers.Length)];
			LastMuiltiplier = container.MultiplyValue;
		}
	}
}
