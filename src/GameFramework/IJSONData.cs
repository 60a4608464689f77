/*
 * Common surface of the JSON wrappers: count, raw data, indexers by int, string or any key, and
 * first-match or all-match searches, with TryFind variants that report success and, when typed,
 * check the value's type.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// json 数据接口
    /// </summary>
    public interface IJSONData
    {
        int GetCount();
        object GetData();
        object this[int key] { get; set; }
        object this[string key] { get; set; }
        object this[object key] { get; set; }
        object Find(Predicate<object> match);
        bool TryFind(Predicate<object> match, out object obj);
        bool TryFind<T>(int key, out T obj);
        bool TryFind<T>(string key, out T obj);
        bool TryFind<T>(object key, out T obj);
        bool TryFind<T>(Predicate<object> match, out T obj);
        ArrayList FindAll(Predicate<object> match);
    }
}
