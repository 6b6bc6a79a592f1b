/*
 * Holds the inspector-set lists of bow kill-effect, hand and XP rewards, and finds them by enum
 * value, by saved index or at random among locked ones. Bow and hand rewards store an unlock flag
 * in PlayerPrefs under a prefix plus their enum name. On unlock they also set their skin page's
 * new-items flag and report to analytics. Approve wraps a reward in an ApproveBehaviour whose Give
 * unlocks it, equips it and then invokes a callback with the reward kind. For XP rewards,
 * unlocking means adding XP to the rank.
 */
using Core;
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace StealthShooter
{
	public class GiftController : MonoBehaviour
	{
		public HandGiftData[] _handGiftDatas ;
		[SerializeField]
		private BowWithEffectData[] _bowWithEffectDatas ;
		public XpGiftData[] _xpGiftDatas ;

		public BowWithEffectData[] BowWithEffectDatas => _bowWithEffectDatas;
		public HandGiftData[] HandGiftDatas => _handGiftDatas;

		/// <summary>
		/// The saved selection index goes straight into the array, so it must lie within the
		/// array's bounds.
		/// </summary>
		public BowWithEffectData SelectedBowEffectData => _bowWithEffectDatas[PrefsContainer.SelectedBowIndex];
		public HandGiftData SelectedHandGiftData => _handGiftDatas[PrefsContainer.SelectedHandIndex];


		public BowWithEffectData GetBowData(Core.KillEffect killEffect)
		{
			// Array.Find returns the first matching entry, or null when no entry has this kill
			// effect.
			return Array.Find(_bowWithEffectDatas, data => data.KillEffect == killEffect);
		}

		public HandGiftData GetHandData(Core.HandType handType)
		{
			return Array.Find(_handGiftDatas, data => data.HandType == handType);
		}

		public int GetBowDataIndex(GiftData data)
		{
			// The as-cast gives null for other GiftData types, and IndexOf then yields -1 unless
			// the array holds a null entry.
			return Array.IndexOf(_bowWithEffectDatas, data as BowWithEffectData);
		}

		public int GetHandDataIndex(GiftData data)
		{
			return Array.IndexOf(_handGiftDatas, data as HandGiftData);
		}

		public void PlayAudioByKillEffect(KillEffect killEffect)
		{
			// A kill effect with no bow entry makes GetBowData return null, so this dereference
			// throws.
			AudioManager.Instance.PlaySound(GetBowData(killEffect).SoundKillEffect);
		}

		public GiftData GetRandomLockedSkin()
		{
			GiftData[] lockedBows = Array.FindAll(_bowWithEffectDatas, data => !data.IsOpened());
			GiftData[] lockedHands = Array.FindAll(_handGiftDatas, data => !data.IsOpened());
			// The persisted counter flips between 0 (bows) and 1 (hands) on each call. For
			// example, a stored 0 becomes 1, so hands are tried first this time.
			PrefsContainer.RandomIndexGiftType = (PrefsContainer.RandomIndexGiftType + 1) % 2;
			GiftData[] lockedSkins = PrefsContainer.RandomIndexGiftType == 0 ? lockedBows : lockedHands;
			// If the chosen pool has no locked items, fall back to whichever pool has some. The
			// method returns null only when both pools are empty.
			if (lockedSkins.Length == 0)
			{
				lockedSkins = lockedBows.Length > 0 ? lockedBows : lockedHands;
			}

			return lockedSkins.Length > 0 ? lockedSkins.GetRandom() : null;
		}

		/// <summary>
		/// A missing key reads as 0 from PlayerPrefs, so a page counts as having no new items until
		/// SetNewItems stores 1.
		/// </summary>
		public bool HasNewItems(SkinPage skinPage) => PlayerPrefs.GetInt("NewItems_" + skinPage) == 1;

		public void SetNewItems(SkinPage skinPage, bool hasNewItems) => PlayerPrefs.SetInt("NewItems_" + skinPage, hasNewItems ? 1 : 0);
	}

	[Serializable]
	public class GiftData
	{
		//gift type
		public UnlockGiftType UnlockType;
		public AdRewardType AdRewardType;
		[Min(0)]
		public string DailySaveKey;
		
		public string NameInUI;
		public Sprite Icon;

		protected virtual string GetFoldountName()
		{
			return null;
		}

		public virtual bool IsOpened()
		{
			return false;
		}

		protected bool IsOpened(string key, string postfix)
		{
			// Force-type gifts count as opened without any saved flag. Otherwise the key is the
			// prefix plus the postfix, e.g. "Bow_" plus the kill effect name.
			return UnlockType == UnlockGiftType.Force || PlayerPrefs.GetInt(key + postfix) == 1;
		}

		public virtual void SetOpen(ChangeCondition changeCondition)
		{
		}

		protected void SetOpen(string key, string postfix)
		{
			PlayerPrefs.SetInt(key + postfix, 1);
		}

		public virtual void Equip()
		{
		}

		public virtual ApproveBehaviour Approve() => null;
	}

	[Serializable]
	public class BowWithEffectData : GiftData
	{
		public KillEffect KillEffect;
		public SoundKillEffect SoundKillEffect;
		public PoolEnums.FX_SuperShoot SuperShootEffect;

		protected override string GetFoldountName()
		{
			return KillEffect.ToString();
		}

		public override bool IsOpened()
		{
			return IsOpened("Bow_", KillEffect.ToString());
		}

		public override void SetOpen(ChangeCondition changeCondition)
		{
			SetOpen("Bow_", KillEffect.ToString());
			// Raises the bow page's new-items flag, which HasNewItems reads.
			GameManager.Instance.GiftController.SetNewItems(SkinPage.Bow, true);
			// The null-conditional skips analytics when no AnalyticsManager instance exists.
			AnalyticsManager.Instance?.AnalyticsSendBowUnlock(NameInUI, PrefsContainer.Level, changeCondition);
		}

		public override void Equip()
		{
			// Stores this entry's position in the bow array; SelectedBowEffectData reads it back.
			PrefsContainer.SelectedBowIndex = GameManager.Instance.GiftController.GetBowDataIndex(this);
			GameManager.Instance.MainCharacter.UpdateSkins();
		}

		public override ApproveBehaviour Approve() => new SelectSkinGift(this, RewardedType.KillEffect);

		public BowWithEffectData()
		{
		}
	}

	[Serializable]
	public class HandGiftData : GiftData
	{
		public HandType HandType;

		protected override string GetFoldountName()
		{
			return HandType.ToString();
		}

		public override bool IsOpened()
		{
			return IsOpened("Hand_", HandType.ToString());
		}

		public override void SetOpen(ChangeCondition changeCondition)
		{
			SetOpen("Hand_", HandType.ToString());
			GameManager.Instance.GiftController.SetNewItems(SkinPage.Hand, true);
			AnalyticsManager.Instance?.AnalyticsSendHandUnlock(NameInUI, PrefsContainer.Level, changeCondition);
		}

		public override void Equip()
		{
			PrefsContainer.SelectedHandIndex = GameManager.Instance.GiftController.GetHandDataIndex(this);
			GameManager.Instance.MainCharacter.Hands.UpdateSkin(HandType);
		}

		public override ApproveBehaviour Approve() => new SelectSkinGift(this, RewardedType.Hand);

		public HandGiftData()
		{
		}
	}

	[Serializable]
	public class XpGiftData : GiftData
	{
		public int Xp;

		protected override string GetFoldountName()
		{
			return Xp.ToString();
		}

		public override void SetOpen(ChangeCondition changeCondition)
		{
			// Unlocking grants the Xp amount to the rank controller instead of saving a flag, and
			// IsOpened always returns false for this type.
			GameManager.Instance.RankController.AddXP(Xp);
		}

		public override bool IsOpened()
		{
			return false;
		}

		public override ApproveBehaviour Approve() => new XpGift(this);

		public XpGiftData()
		{
		}
	}

	public enum RewardedType { KillEffect, Hand, Xp }

	public class ApproveBehaviour
	{
		private readonly GiftData _gift;
		public RewardedType _rewardType;

		public ApproveBehaviour(GiftData gift, RewardedType rewardType)
		{
			_gift = gift;
			_rewardType = rewardType;
		}

		public virtual void Give(Action<RewardedType> callback)
		{
			// Unlock is always reported with the milestone condition, then Equip runs before the
			// callback. XpGiftData keeps the empty base Equip.
			_gift.SetOpen(ChangeCondition.milestone);
			_gift.Equip();
			callback?.Invoke(_rewardType);
		}
	}

	public class SelectSkinGift : ApproveBehaviour
	{
		public SelectSkinGift(GiftData gift, RewardedType rewardType) : base(gift, rewardType)
		{
		}
	}

	public class XpGift : ApproveBehaviour
	{
		public int Xp;

		public XpGift(XpGiftData gift) : base(gift, RewardedType.Xp)
		{
			// Copies the amount so the XP box can display it from the behaviour alone.
			Xp = gift.Xp;
		}
	}
}
