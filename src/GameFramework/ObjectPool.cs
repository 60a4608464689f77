/*
 * Last-in first-out pool: Get returns default(T) when empty, Push always accepts, and ClearPool
 * does nothing here.
 */
using System.Collections.Generic;

namespace GameFramework
{
	//通用对象池类
	public class ObjectPool<T> : IObjectPool
	{
		protected Stack<T> objectStack;

		public ObjectPool()
		{
			objectStack = new Stack<T>();
		}

		//获取对象池中的对象
		public virtual T Get()
		{
			if (objectStack.Count > 0)
			{
				return objectStack.Pop();
			}
			return default(T);
		}

		//向对象池中输入对象
		public virtual bool Push(T element)
		{
			objectStack.Push(element);
			return true;
		}

		//清除对象池
		public virtual void ClearPool()
		{
		}
	}
}
