/*
 * Caches Unity assets keyed by object name. Push ignores null and replaces any entry with the same
 * name. When unLoadOnClear is set, which the constructor does, ClearPool unloads every cached
 * asset through Resources.UnloadAsset before emptying the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
	public class CashePool<T> : ICashePool where T : UnityEngine.Object
	{
		//卸载缓存中的Object
		protected bool unLoadOnClear;
		protected Dictionary<string, T> casheMap;

		public CashePool()
		{
			unLoadOnClear = true;
			casheMap = new Dictionary<string, T>();
		}

		//获取缓存对象
		public virtual T Get(string name)
		{
			if (casheMap.ContainsKey(name))
			{
				return casheMap[name];
			}
			return null;
		}

		//输入缓存对象
		public virtual bool Push(T element) {
            //如果为空就不添加了
			if(element == null)
			{
				return false;
			}
			// A second asset with the same name overwrites the first without unloading it.
			casheMap[element.name] = element;
			return true;
		}

		//清除缓存
		public virtual void ClearPool()
		{
			if (unLoadOnClear)
			{
				foreach (var pair in casheMap)
				{
					Resources.UnloadAsset(pair.Value);
				}
			}
			casheMap.Clear();
		}
	}
}
