using System;
using UnityEngine;

namespace Core
{
	public class PoolableElement : MonoBehaviour
	{
		public Pool Pool;
		public Action OnReturned;

		/// <summary>
		/// Without a pool only this component is destroyed; the GameObject remains.
		/// </summary>
		public void Return()
		{
			if (Pool != null)
				Pool.Return(gameObject);
			else
				Destroy(this);
		}
	}
}
