/*
 * Keeps reusable instances of one prefab in three sets: every instance it created, those handed
 * out, and those idle. It also maps each instance to its PoolableElement. Instances are created
 * inactive by Construct, by Create, in Start, or on first use. Get moves an idle instance, or a
 * newly made one, into the handed-out set and marks it busy; the overloads that take a callback
 * also activate it. Return deactivates an instance, moves it back, invokes its OnReturned and
 * clears the busy flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core
{
	public class Pool : MonoBehaviour
	{
		[SerializeField] private PoolType _poolContainerType;
		[SerializeField] private GameObject _prefab;
		[SerializeField] private int _initElementsCount;
		/// <summary>
		/// Instances are never removed from this set, so Return uses it to check that an object
		/// belongs to this pool.
		/// </summary>
		private HashSet<GameObject> _allItems;
		private HashSet<GameObject> _activeItems;
		private HashSet<GameObject> _disabledItems;
		private Dictionary<GameObject, PoolableElement> _goToPoolableElement;
		public GameObject Prefab => _prefab;
		public Transform Parent => transform;

		private void Start()
		{
			// A pool already filled by Construct or Create is not filled a second time here.
			if (_allItems == null) InitItems();
		}

		public void Construct(GameObject prefab, int count)
		{
			_prefab = prefab;
			_initElementsCount = count;
			InitItems();
		}

		private void InitItems()
		{
			_allItems = new HashSet<GameObject>();
			_disabledItems = new HashSet<GameObject>();
			_activeItems = new HashSet<GameObject>();
			_goToPoolableElement = new Dictionary<GameObject, PoolableElement>();
			// Creates _initElementsCount inactive instances; a count of zero or less creates none.
			for (var w = 0; w < _initElementsCount; w++) GetInstance(false);
		}

		public static Pool Create(GameObject prefab, int initElementsCount = 4, string poolName = "Pool",
			Transform parent = null, PoolType poolContainerType = PoolType.Default)
		{
			var poolGo = new GameObject(poolName);
			var pool = poolGo.AddComponent<Pool>();
			var poolGoTransform = poolGo.transform;
			poolGoTransform.SetParent(parent);
			poolGoTransform.Reset();
			pool._prefab = prefab;
			pool._initElementsCount = initElementsCount;
			pool._poolContainerType = poolContainerType;
			pool.InitItems();
			return pool;
		}

		private GameObject GetInstance(bool isActive)
		{
			var go = Object.Instantiate(_prefab);
			var poolableElement = go.GetComponent<PoolableElement>();
			if (poolableElement == null) poolableElement = go.GetOrAddComponent<PoolableElement>();

			poolableElement.Pool = this;
			// With the second argument true, the instance keeps its world position, rotation and
			// scale when it is placed under the pool.
			go.transform.SetParent(transform, true);
			_allItems.Add(go);
			go.gameObject.SetActive(isActive);
			if (isActive) _activeItems.Add(go);
			else _disabledItems.Add(go);
			_goToPoolableElement[go] = poolableElement;
			return go;
		}

		public T Get<T>(Action<T> onBeforeEnable) where T : class
		{
			// The callback gets the T component while the object is still inactive; the result is
			// null when the object has no T.
			var go = Get(g => onBeforeEnable?.Invoke(g.GetComponent<T>()));
			return go == null ? null : go.GetComponent<T>();
		}

		public GameObject Get(Action<GameObject> onBeforeEnable)
		{
			var go = Get();
			// The callback runs before SetActive, so setup is finished before the object's
			// OnEnable runs.
			onBeforeEnable?.Invoke(go);
			go.SetActive(true);

			return go;
		}

		/// <summary>
		/// This overload does not activate the object; the caller must call SetActive.
		/// </summary>
		public GameObject Get()
		{
			if (_allItems == null) InitItems();
			GameObject go;
			// With no idle instance the pool grows by one, left inactive as an idle one is; there is no upper limit.
			// An idle item destroyed with an object it was left under (an arrow in a destroyed car) is dropped.
			_disabledItems.RemoveWhere(g => g == null);
			if (_disabledItems.Count == 0) go = GetInstance(false);
			else go = _disabledItems.First();

			// Both branches leave go in _disabledItems, so this removal applies in either case.
			_disabledItems.Remove(go);
			_activeItems.Add(go);

			Debug.Log($"{_goToPoolableElement == null} {_goToPoolableElement} {go}");

			if (_goToPoolableElement != null && _goToPoolableElement.ContainsKey(go))
				_goToPoolableElement[go].IsBusy = true;

			return go;
		}

		public T Get<T>() where T : class
		{
			var go = Get();
			return go == null ? null : go.GetComponent<T>();
		}

		public void Return(GameObject go)
		{
			// Objects this pool did not create are ignored. A second Return of the same object
			// deactivates it again and invokes OnReturned again.
			if (_allItems.Contains(go))
			{
				_activeItems.Remove(go);
				_disabledItems.Add(go);
				go.SetActive(false);

				if (_goToPoolableElement != null && _goToPoolableElement.ContainsKey(go))
				{
					// OnReturned runs after the object has been deactivated.
					_goToPoolableElement[go].OnReturned?.Invoke();
					_goToPoolableElement[go].IsBusy = false;
				}
			}
		}

		public void Free<T>(T element, Action<T> onBeforeReturn) where T : Component
		{
			// The callback runs while the element is still active, before it goes back to the
			// pool.
			onBeforeReturn?.Invoke(element);
			Return(element.gameObject);
		}

		public void ReturnAll()
		{
			if (_allItems == null) InitItems();
			// Return removes items from _activeItems, so iterating that set directly while
			// returning would throw; the loop uses a copy.
			var itemsToReturn = new HashSet<GameObject>();
			foreach (var item in _activeItems) itemsToReturn.Add(item);

			foreach (var item in itemsToReturn) Return(item);
		}
	}
}
