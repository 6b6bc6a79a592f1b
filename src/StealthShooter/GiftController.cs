using Core;
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace StealthShooter
{
	/// <summary>
	/// Holds the three reward lists set in the inspector. Entries are looked up by kill effect, by
	/// hand type or by the data instance itself.
	/// </summary>
	public class GiftController : MonoBehaviour
	{
		public HandGiftData[] _handGiftDatas ;
		/// <summary>
		/// Bow list stays private but serialized, so the inspector fills it while other code reads
		/// BowWithEffectDatas.
		/// </summary>
		[SerializeField]
		private BowWithEffectData[] _bowWithEffectDatas ;
		public XpGiftData[] _xpGiftDatas ;

		public BowWithEffectData[] BowWithEffectDatas => null;
		public HandGiftData[] HandGiftDatas => null;

		public BowWithEffectData SelectedBowEffectData => null;
		public HandGiftData SelectedHandGiftData => null;


		/// <summary>
		/// Each bow entry carries one KillEffect, so the enum serves as the lookup key.
		/// </summary>
		public BowWithEffectData GetBowData(Core.KillEffect killEffect)
		{
			return null;
		}

		public HandGiftData GetHandData(Core.HandType handType)
		{
			return null;
		}

		/// <summary>
		/// Takes the shared GiftData base so any reward can be passed; the result is a position in
		/// the bow list.
		/// </summary>
		public int GetBowDataIndex(GiftData data)
		{
			int index = default;
			return index;
		}

		public int GetHandDataIndex(GiftData data)
		{
			int index = default;
			return index;
		}

		public void PlayAudioByKillEffect(KillEffect killEffect)
		{
		}

		/// <summary>
		/// Returns the base type so bow and hand skins can be handled alike by the caller.
		/// </summary>
		public GiftData GetRandomLockedSkin()
		{
			return null;
		}
	}

	/// <summary>
	/// Base for every reward. UnlockType and AdRewardType describe how it is unlocked, and
	/// DailySaveKey names its daily save entry.
	/// </summary>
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
			bool result = default;
			return result;
		}

		/// <summary>
		/// Subclasses build their own saved state from a key plus a postfix through these shared
		/// overloads.
		/// </summary>
		protected bool IsOpened(string key, string postfix)
		{
			bool result = default;
			return result;
		}

		public virtual void SetOpen(ChangeCondition changeCondition)
		{
		}

		protected void SetOpen(string key, string postfix)
		{
		}

		public virtual void Equip()
		{
		}
	}

	/// <summary>
	/// Bow skin that also brings a kill effect, its sound and a super shot effect.
	/// </summary>
	[Serializable]
	public class BowWithEffectData : GiftData
	{
		public KillEffect KillEffect;
		public SoundKillEffect SoundKillEffect;
		public PoolEnums.FX_SuperShoot SuperShootEffect;

		protected override string GetFoldountName()
		{
			return null;
		}

		public override bool IsOpened()
		{
			bool result = default;
			return result;
		}

		public override void SetOpen(ChangeCondition changeCondition)
		{
		}

		public override void Equip()
		{
		}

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
			return null;
		}

		public override bool IsOpened()
		{
			bool result = default;
			return result;
		}

		public override void SetOpen(ChangeCondition changeCondition)
		{
		}

		public override void Equip()
		{
		}

		public HandGiftData()
		{
		}
	}

	/// <summary>
	/// Carries an Xp amount and does not override Equip.
	/// </summary>
	[Serializable]
	public class XpGiftData : GiftData
	{
		public int Xp;

		protected override string GetFoldountName()
		{
			return null;
		}

		public override void SetOpen(ChangeCondition changeCondition)
		{
		}

		public override bool IsOpened()
		{
			bool result = default;
			return result;
		}

		public XpGiftData()
		{
		}
	}
}
