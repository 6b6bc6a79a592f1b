/*
 * Shows this object only while the gift controller reports new items for at least one listed skin
 * page.
 */
using UnityEngine;

namespace StealthShooter
{
	public class NewItemAlert : MonoBehaviour
	{
		[SerializeField] private Core.SkinPage[] _hasNewItems;

		public bool Check()
		{
			foreach (var type in _hasNewItems)
				if (GameManager.Instance.GiftController.HasNewItems(type))
					return true;
			return false;
		}

		public void UpdateActive()
		{
			gameObject.SetActive(Check());
		}
	}
}
