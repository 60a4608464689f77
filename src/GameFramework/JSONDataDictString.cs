/*
 * Wraps a string-keyed dictionary so callers can count, read, write and search its entries; only
 * string keys work, while int and object keys throw NotSupportedException. The search methods walk
 * the dictionary in its enumeration order and pass each predicate the whole boxed KeyValuePair,
 * then return the value of the first matching entry, or of every matching entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameFramework
{
    public class JSONDataDictString : IJSONData
    {
        Dictionary<string, object> data;

        /// <summary>
        /// Keeps the given dictionary by reference, so later changes on either side show through
        /// both.
        /// </summary>
        public JSONDataDictString(Dictionary<string, object> data)
        {
            this.data = data;
        }

        public int GetCount()
        {
            return this.data.Count;
        }

        public object GetData()
        {
            return this.data;
        }

        public object this[int key]
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public object this[string key]
        {
            // A missing key and a key holding null both read as null.
            get { return this.data.ContainsKey(key) ? this.data[key] : null; }
            // Adds the key if it is absent, otherwise overwrites its value.
            set { this.data[key] = value; }
        }

        public object this[object key]
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public object Find(Predicate<object> match)
        {
            object obj;
            this.TryFind(match, out obj);
            return obj;
        }

        public bool TryFind(Predicate<object> match, out object obj)
        {
            foreach (KeyValuePair<string, object> kv in this.data)
            {
                // match receives the boxed KeyValuePair<string, object>, not the bare value, so
                // predicates must cast to that pair.
                if (match(kv))
                {
                    obj = kv.Value;
                    return true;
                }
            }
            obj = null;
            return false;
        }

        public bool TryFind<T>(int key, out T obj)
        {
            throw new NotSupportedException();
        }

        public bool TryFind<T>(string key, out T obj)
        {
            // A stored null fails the is T test, so this returns false even when the key exists.
            if (this.data.ContainsKey(key) && this.data[key] is T)
            {
                obj = (T)this.data[key];
                return true;
            }
            obj = default(T);
            return false;
        }

        public bool TryFind<T>(object key, out T obj)
        {
            throw new NotSupportedException();
        }

        public bool TryFind<T>(Predicate<object> match, out T obj)
        {
            foreach (KeyValuePair<string, object> kv in this.data)
            {
                // The entry must both match and hold a T; a matching entry of another type is
                // skipped and the walk goes on.
                if (match(kv) && kv.Value is T)
                {
                    obj = (T)kv.Value;
                    return true;
                }
            }
            obj = default(T);
            return false;
        }

        public ArrayList FindAll(Predicate<object> match)
        {
            ArrayList arrayList = new ArrayList();
            foreach (KeyValuePair<string, object> kv in this.data)
            {
                if (match(kv))
                    arrayList.Add(kv.Value);
            }
            return arrayList;
        }
    }
}
