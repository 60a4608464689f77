/*
 * Wrappers give the factory's output a single IJSONData face: JSONData holds one value,
 * JSONDataArray a list, JSONDataTable a Hashtable the factory did not turn into a string
 * dictionary, and JSONDataDictInt rows keyed by their integer id. Each keeps the object it was
 * given and hands it back from GetData, so writes through an indexer change that object. Lookups
 * miss by returning null, or false with a default value, rather than throwing. The predicate
 * searches stop at the first hit in enumeration order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// json数据类
    /// </summary>
    public class JSONData : IJSONData
    {
        private object data;

        public JSONData(object data)
        {
            this.data = data;
        }

        public int GetCount()
        {
            // Always 1, since the wrapper stands for one value; the factory never builds it around
            // null.
            return 1;
        }

        public object GetData()
        {
            return data;
        }

        public object this[int key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object this[string key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object this[object key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object Find(Predicate<object> match)
        {
            throw new NotImplementedException();
        }

        public bool TryFind(Predicate<object> match, out object obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(int key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(string key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(object key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(Predicate<object> match, out T obj)
        {
            throw new NotImplementedException();
        }

        public ArrayList FindAll(Predicate<object> match)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// json数组类
    /// </summary>
    public class JSONDataArray : IJSONData
    {
        /// <summary>
        /// When built by the factory, this is a fresh ArrayList copied from the converted list, so
        /// appending here does not change the parsed input.
        /// </summary>
        private ArrayList data;

        public JSONDataArray(ArrayList data)
        {
            this.data = data;
        }

        public int GetCount()
        {
            return data.Count;
        }

        public object GetData()
        {
            return data;
        }

        public object this[int key]
        {
            get
            {
                // Out-of-range indexes give null instead of throwing, so null can mean either a
                // missing index or a stored null.
                if (key >= 0 && key < data.Count)
                {
                    return data[key];
                }
                return null;
            }
            set
            {
                // Writing at Count appends and any other out-of-range index is ignored; with three
                // items, index 3 adds a fourth and index 5 changes nothing.
                if (key >= 0 && key < data.Count)
                {
                    data[key] = value;
                }
                else if (key == data.Count)
                {
                    data.Add(value);
                }
            }
        }

        public object this[string key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object this[object key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object Find(Predicate<object> match)
        {
            // Returns null on no match, which cannot be told apart from matching a null element;
            // use TryFind when that matters.
            object obj;
            TryFind(match, out obj);
            return obj;
        }

        public bool TryFind(Predicate<object> match, out object obj)
        {
            // Scans in index order and stops at the first element the predicate accepts.
            foreach (object item in this.data)
            {
                if (match(item))
                {
                    obj = item;
                    return true;
                }
            }
            obj = null;
            return false;
        }

        public bool TryFind<T>(int key, out T obj)
        {
            // Example: with [5, "a"], TryFind<int>(0) gives true and 5, while TryFind<string>(0)
            // gives false and null.
            if (key >= 0 && key < data.Count && data[key] is T)
            {
                obj = (T)data[key];
                return true;
            }
            obj = default(T);
            return false;
        }

        public bool TryFind<T>(string key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(object key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(Predicate<object> match, out T obj)
        {
            foreach (object item in this.data)
            {
                // The predicate runs before the type test, so an earlier accepted element of
                // another type is skipped and the search goes on.
                if (match(item) && item is T)
                {
                    obj = (T)item;
                    return true;
                }
            }
            obj = default(T);
            return false;
        }

        public ArrayList FindAll(Predicate<object> match)
        {
            // Always returns a new list, empty when nothing matches, in index order.
            ArrayList findList = new ArrayList();
            foreach (object item in this.data)
            {
                if (match(item))
                {
                    findList.Add(item);
                }
            }
            return findList;
        }
    }
    /// <summary>
    /// json表
    /// </summary>
    public class JSONDataTable : IJSONData
    {
        /// <summary>
        /// The factory passes the parsed Hashtable itself, so writes through the indexer change it.
        /// </summary>
        private Hashtable data;

        public JSONDataTable(Hashtable data)
        {
            this.data = data;
        }

        public int GetCount()
        {
            return data.Count;
        }

        public object GetData()
        {
            return data;
        }

        public object this[int key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object this[string key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object this[object key]
        {
            get
            {
                // A missing key gives null rather than throwing; a null key makes the Hashtable
                // lookup throw ArgumentNullException.
                if(data.ContainsKey(key))
                {
                    return data[key];
                }
                return null;
            }
            // Adds the key or overwrites its value.
            set { data[key] = value; }
        }

        public object Find(Predicate<object> match)
        {
            object obj;
            TryFind(match, out obj);
            return obj;
        }

        public bool TryFind(Predicate<object> match, out object obj)
        {
            // Enumerating a Hashtable yields DictionaryEntry values, so the predicate receives
            // each key/value pair boxed and obj returns that pair, not the value; the order is
            // unspecified.
            foreach (object item in this.data)
            {
                if (match(item))
                {
                    obj = item;
                    return true;
                }
            }
            obj = null;
            return false;
        }

        public bool TryFind<T>(int key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(string key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(object key, out T obj)
        {
            // Looks the key up directly, then requires the stored value to be a T.
            if (data.ContainsKey(key) && data[key] is T)
            {
                obj = (T)data[key];
                return true;
            }
            obj = default(T);
            return false;
        }

        public bool TryFind<T>(Predicate<object> match, out T obj)
        {
            foreach (object item in this.data)
            {
                // Both the predicate and the type test see the whole DictionaryEntry rather than
                // its value.
                if (match(item) && item is T)
                {
                    obj = (T)item;
                    return true;
                }
            }
            obj = default(T);
            return false;
        }

        public ArrayList FindAll(Predicate<object> match)
        {
            ArrayList findList = new ArrayList();
            // Collects the matching DictionaryEntry pairs into a new list.
            foreach (object item in this.data)
            {
                if (match(item))
                {
                    findList.Add(item);
                }
            }
            return findList;
        }
    }
    /// <summary>
    /// json字典 int关键字
    /// </summary>
    public class JSONDataDictInt : IJSONData
    {
        /// <summary>
        /// Built by the factory from a list of rows, keyed by each row's int id.
        /// </summary>
        private Dictionary<int, object> data;

        public JSONDataDictInt(Dictionary<int, object> data)
        {
            this.data = data;
        }

        public int GetCount()
        {
            return data.Count;
        }

        public object GetData()
        {
            return data;
        }

        public object this[int key]
        {
            get
            {
                // An id that is not present gives null.
                if (data.ContainsKey(key))
                {
                    return data[key];
                }
                return null;
            }
            // Adds the id or replaces its row.
            set { data[key] = value; }
        }

        public object this[string key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object this[object key]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public object Find(Predicate<object> match)
        {
            object obj;
            TryFind(match, out obj);
            return obj;
        }

        public bool TryFind(Predicate<object> match, out object obj)
        {
            // The predicate receives the boxed KeyValuePair<int, object>, but obj gets only its
            // Value; e.g. p => ((KeyValuePair<int, object>)p).Key > 10 finds the first row with an
            // id above 10.
            foreach (KeyValuePair<int, object> item in this.data)
            {
                if (match(item))
                {
                    obj = item.Value;
                    return true;
                }
            }
            obj = null;
            return false;
        }

        public bool TryFind<T>(int key, out T obj)
        {
            // Looks the id up directly, then requires the row to be a T.
            if (data.ContainsKey(key) && data[key] is T)
            {
                obj = (T)data[key];
                return true;
            }
            obj = default(T);
            return false;
        }

        public bool TryFind<T>(string key, out T obj)
        {
            throw new NotImplementedException();
        }

        public bool TryFind<T>(object key, out T obj)
        {
            throw new NotImplementedException();
        }


        public bool TryFind<T>(Predicate<object> match, out T obj)
        {
            foreach (KeyValuePair<int, object> item in this.data)
            {
                // The predicate sees the pair while the type test sees only the Value.
                if (match(item) && item.Value is T)
                {
                    obj = (T)item.Value;
                    return true;
                }
            }
            obj = default(T);
            return false;
        }

        public ArrayList FindAll(Predicate<object> match)
        {
            ArrayList findList = new ArrayList();
            // Unlike the table's FindAll, this list holds the matched values, not the pairs.
            foreach (KeyValuePair<int, object> item in this.data)
            {
                if (match(item))
                {
                    findList.Add(item.Value);
                }
            }
            return findList;
        }
    }
}
