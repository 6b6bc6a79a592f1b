/*
 * Carried by every pooled instance. It links the instance back to its Pool, holds a return
 * callback and a busy flag, and sends the instance back.
 */
using System;
using UnityEngine;

namespace Core
{
	public class PoolableElement : MonoBehaviour
	{
		public Pool Pool;
		public Action OnReturned;
		public bool IsBusy { get; set; }

		public void Init(Transform parent, Transform point)
		{
			transform.position = point.position;
			transform.rotation = point.rotation;
		}

		public void Return()
		{
			if (Pool != null)
				Pool.Return(gameObject);
			else
				Destroy(this);
		}
	}
}
