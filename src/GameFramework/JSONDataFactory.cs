/*
 * Converts deserialized JSON into IJSONData wrappers by runtime type. With changeChildren set,
 * nested lists and Hashtables are converted first and written back into their parent, so the input
 * changes in place. A list made entirely of id-keyed rows becomes a dictionary keyed by id. Null
 * and empty containers give null.
 */
using System.Collections;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// json数据工厂
    /// </summary>
    public class JSONDataFactory
    {
        /// <summary>
        /// 获取json数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IJSONData GetJSONData(object data)
        {
            // The one-argument form always converts children, which is how JSONDataManager builds
            // its tables.
            return GetJSONData(data, true);
        }
        /// <summary>
        /// 获取json数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="changeChildren"></param>
        /// <returns></returns>
        public static IJSONData GetJSONData(object data, bool changeChildren)
        {
            if (data == null)
            {
                return null;
            }

            if (data is IList)
            {
                return GetJSONData(data as IList, changeChildren);
            }
            else if (data is Hashtable)
            {
                return GetJSONData(data as Hashtable, changeChildren);
            }
            else
            {
                // Anything that is neither IList nor Hashtable, such as a string, a number or a
                // Dictionary, becomes a single-value JSONData.
                return new JSONData(data);
            }
        }
        /// <summary>
        /// 获取json数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="changeChildren"></param>
        /// <returns></returns>
        public static IJSONData GetJSONData(IList data, bool changeChildren)
        {
            // An empty list gives null, so a nested empty array becomes a null entry in its
            // parent.
            if (data == null || data.Count == 0)
            {
                return null;
            }

            // isDict starts as changeChildren and drops to false at the first element that is not
            // an id-keyed row; after that, elements are still converted but no longer collected.
            bool isDict = changeChildren;
            Dictionary<int, object> dict = new Dictionary<int, object>();

            if (changeChildren)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    if (data[i] is IList || data[i] is Hashtable)
                    {
                        // Replaces the element in the caller's list with its wrapper, so both the
                        // result and the input hold converted children.
                        data[i] = GetJSONData(data[i], changeChildren);
                    }

                    if (isDict)
                    {
                        if (data[i] is JSONDataDictString)
                        {
                            Dictionary<string, object> row = (data[i] as JSONDataDictString).GetData() as Dictionary<string, object>;
                            // Only a boxed int id counts, so a string id or a number of another
                            // type sends the list to the array form; a repeated id keeps the later
                            // row.
                            if (row.ContainsKey("id") && row["id"] is int)
                            {
                                dict[(int)row["id"]] = data[i];
                                continue;
                            }
                        }
                        isDict = false;
                    }
                }
            }

            // Example: rows with ids 3 and 7 give a JSONDataDictInt keyed 3 and 7, while any row
            // lacking an id gives a JSONDataArray over a shallow copy of the converted list.
            if (isDict)
            {
                return new JSONDataDictInt(dict);
            }
            else
            {
                return new JSONDataArray(new ArrayList(data));
            }
        }
        /// <summary>
        /// 获取json数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="changeChildren"></param>
        /// <returns></returns>
        public static IJSONData GetJSONData(Hashtable data, bool changeChildren)
        {
            if (data == null || data.Count == 0)
            {
                return null;
            }

            bool isDictString = changeChildren;
            Dictionary<string, object> dict = new Dictionary<string, object>();

            if (changeChildren)
            {
                // Keys are copied first because assigning through the Hashtable indexer while
                // enumerating its live key collection would invalidate that enumerator.
                ArrayList keys = new ArrayList(data.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    if (data[keys[i]] is IList || data[keys[i]] is Hashtable)
                    {
                        data[keys[i]] = GetJSONData(data[keys[i]], changeChildren);
                    }

                    if (isDictString)
                    {
                        if (keys[i] is string)
                        {
                            dict[keys[i] as string] = data[keys[i]];
                            continue;
                        }
                        isDictString = false;
                    }
                }
            }

            if (isDictString)
            {
                return new JSONDataDictString(dict);
            }
            else
            {
                return new JSONDataTable(data);
            }
        }
    }
}
