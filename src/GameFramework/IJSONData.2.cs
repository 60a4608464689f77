using System;

namespace GameFramework
{
	public interface IJSONData
	{
		int GetCount();
		object GetData();
		object this[int key] { get; set; }
		object this[string key] { get; set; }
		object this[object key] { get; set; }

		object Find(Predicate<object> match);

		System.Collections.ArrayList FindAll(Predicate<object> match);

		bool TryFind<T>(int key, out T obj);
		bool TryFind<T>(string key, out T obj);
		bool TryFind<T>(object key, out T obj);
		bool TryFind<T>(Predicate<object> match, out T obj);
	}
}
