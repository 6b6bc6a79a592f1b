/*
 * Rank progress bar with current and next rank icons. ResetMenu and UpdateRank place the icons and
 * fill between the XP thresholds of the two ranks; with no next rank the bar stays full and shows
 * only the XP. NextRankAnimation fills to full, then swaps the icon, plays particles and empties
 * the bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
	public class RankProgressMenu : MonoBehaviour
	{
		[SerializeField] private Image _rankIcon;
		[SerializeField] private Image _nextRankIcon;
		[SerializeField] private Image _progressionFill;
		[SerializeField] private Text _progressText;

		[SerializeField] private ParticleSystem _newRankParticle;

		private Sequence _nexRankSequence;

		public void ResetMenu(int xp, int nextRankXp, int beforeRankXp, Sprite rankIcon, Sprite nextRankIcon)
		{
			_nextRankIcon.enabled = true;

			// Stops a running rank-up sequence, so its callbacks can't later overwrite the icon
			// and fill set here.
			_nexRankSequence.Kill();

			_rankIcon.sprite = rankIcon;
			_nextRankIcon.sprite = nextRankIcon;

			SetFill(xp, nextRankXp, beforeRankXp);
		}

		public void SetFill(int xp, int nextRankXp, int beforeRankXp)
		{
			// Fraction of the way between ranks: xp 150 with thresholds 100 and 200 gives 50 / 100
			// = 0.5; the two thresholds must differ.
			_progressionFill.fillAmount = (xp - beforeRankXp) / (float) (nextRankXp - beforeRankXp);
			_progressText.text = xp + "/" + nextRankXp;
		}

		public void UpdateRank(RankData rankData, int xp)
		{
			RankData nextRankData = GameManager.Instance.RankController.GetNextRankData(rankData);
			_rankIcon.sprite = rankData.RankIcon;
			_nextRankIcon.enabled = nextRankData != null;
			if (nextRankData == null)
			{
				_progressionFill.fillAmount = 1f;
				_progressText.text = xp.ToString();
				return;
			}

			_nextRankIcon.sprite = nextRankData.RankIcon;
			SetFill(xp, nextRankData.ReachAfter, rankData.ReachAfter);
		}

		public void UpdateRankNextLevel(RankData rankData, RankData nextRankData, int xp)
		{
			NextRankAnimation(rankData.RankIcon);
		}

		public void NextRankAnimation(Sprite icon)
		{
			_nextRankIcon.enabled = false;
			_nexRankSequence = DOTween.Sequence();

			_nexRankSequence.Append(_progressionFill.DOFillAmount(1f, 0.5f));

			_nexRankSequence.AppendCallback(() =>
			{
				_rankIcon.sprite = icon;
				_newRankParticle.Play(true);
				_progressText.text = "";
				_progressionFill.fillAmount = 0f;
			});
			// Particles play for 0.2 seconds before being stopped.
			_nexRankSequence.AppendInterval(0.2f);
			_nexRankSequence.AppendCallback(() => _newRankParticle.Stop(true));
		}
	}
}
