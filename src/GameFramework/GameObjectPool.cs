/*
 * Pools inactive instances of one prefab under poolRoot, prefilled with initCount instances. Get
 * creates an instance when the stack is empty and always returns an active object. Push parks the
 * object again, or destroys it once maxSize is reached. ClearPool destroys the root together with
 * every parked object.
 */
using UnityEngine;

namespace GameFramework
{
	//GameObject对象池
	public class GameObjectPool : ObjectPool<GameObject>
	{
		private int maxSize;
		private int poolSize;
		private GameObject objectPrefab;
		private Transform poolRoot;

		public GameObjectPool(string poolName, GameObject objectPrefab, int initCount, int maxSize, Transform poolRoot)
		{
			this.maxSize = maxSize;
			this.poolSize = initCount;
			this.poolRoot = poolRoot;
			this.objectPrefab = objectPrefab;

			for (int i = 0; i < initCount; i++)
			{
				AddObjectToPool(CreateInstance());
			}
		}

		public Transform PoolRoot
		{
			get { return poolRoot; }
		}

		//添加对象入对象池
		private void AddObjectToPool(GameObject go)
		{
			go.SetActive(false);
			objectStack.Push(go);
			// Passing true keeps the object's world position when it is moved under the root.
			go.transform.SetParent(poolRoot, true);
		}

		//创建实例
		private GameObject CreateInstance()
		{
			return UnityEngine.Object.Instantiate(objectPrefab);
		}

		//获取对象池中的对象
		public override GameObject Get()
		{
			if (objectStack.Count == 0)
			{
				AddObjectToPool(CreateInstance());
			}
			GameObject go = objectStack.Pop();
			go.gameObject.SetActive(true);
			return go;
		}

		//重写添加
		public override bool Push(GameObject element)
		{
			// Unity's bool conversion also rejects objects that were already destroyed.
			if(!element)
			{
				return false;
			}
			// A maxSize of zero or less means the pool has no limit.
			if (maxSize <= 0 || objectStack.Count < maxSize)
			{
				AddObjectToPool(element);
				return true;
			}
			else
			{
				element.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(element);
				return false;
			}
		}

		//销毁对象池
		public override void ClearPool()
		{
			// Parked objects are children of the root, so they are destroyed with it; the pool
			// cannot be used afterwards because the stack is null.
			Object.Destroy(poolRoot.gameObject);
			objectStack = null;
			objectPrefab = null;
		}
	}
}
