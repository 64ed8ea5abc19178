using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FrozenFramework.ReusableObject
{
	public interface IReusableObject<T>
	{
		T Type { get; }
		bool IsActive { get; }
		void Activate();
		void Deactivate();
	}

	/// <summary>
	/// Pool of objects made from prefabs, one prefab for each type.
	/// </summary>
	public class ReusableObjectsFactory<T>
	{
		private readonly IDictionary<T, GameObject> _prefabs = new Dictionary<T, GameObject>();
		private readonly List<IReusableObject<T>> _inUse = new List<IReusableObject<T>>();
		private readonly List<IReusableObject<T>> _pooled = new List<IReusableObject<T>>();
		private readonly HashSet<IReusableObject<T>> _risen = new HashSet<IReusableObject<T>>();

		/// <summary>
		/// Each prefab's IReusableObject component gives its type.
		/// </summary>
		public ReusableObjectsFactory(IEnumerable<GameObject> prefabs)
		{
			foreach (var prefab in prefabs)
			{
				_prefabs[Reusable(prefab).Type] = prefab;
			}
		}

		private static IReusableObject<T> Reusable(GameObject gameObject)
		{
			return (IReusableObject<T>)gameObject.GetComponents(typeof(IReusableObject<T>))[0];
		}

		/// <summary>
		/// Hands out a pooled object of the type, or a new copy of the type's prefab.
		/// </summary>
		public IReusableObject<T> RiseReusableObject(T type)
		{
			var reusable = _pooled.FirstOrDefault(o => o.Type.Equals(type));
			if (reusable != null)
			{
				_pooled.Remove(reusable);
			}
			else
			{
				reusable = Reusable((GameObject)Object.Instantiate(_prefabs[type]));
			}
			_inUse.Add(reusable);
			_risen.Add(reusable);
			return reusable;
		}

		public void DownReusableObject(IReusableObject<T> reusable)
		{
			_inUse.Remove(reusable);
			if (!_pooled.Contains(reusable)) _pooled.Add(reusable);
		}

		/// <summary>
		/// Deactivate hands each object back through DownReusableObject, so this runs on a copy.
		/// </summary>
		public void DeactivateAll()
		{
			foreach (var reusable in _inUse.ToList())
			{
				reusable.Deactivate();
			}
			_risen.Clear();
		}

		/// <summary>
		/// The pooled objects not risen since the last DeactivateAll; the pool forgets them.
		/// </summary>
		public IList<IReusableObject<T>> GetNotUsedObjects()
		{
			var notUsed = _pooled.Where(o => !_risen.Contains(o)).ToList();
			_pooled.RemoveAll(notUsed.Contains);
			return notUsed;
		}
	}
}
