/*
 * Loads every text asset under the Resources folder ConfigData once, parses each as JSON and keeps
 * the wrapped result in a pool keyed by table name, which GetData serves.
 */
using System;
using System.IO;
using System.Collections.Generic;
using JSON;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// json数据管理类
    /// </summary>
    public class JSONDataManager : GameManagerBase<JSONDataManager>
    {
        private Dictionary<string, IJSONData> dataPool;

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void SingletonAwake()
        {
            // The pool exists before loading, and initialized is set afterwards, so Initialized
            // stays false until every table has been tried.
            dataPool = new Dictionary<string, IJSONData>();
            LoadAllConfigData();
            initialized = true;
        }
        /// <summary>
        /// 加载所有配置数据
        /// </summary>
        private void LoadAllConfigData()
        {
            TextAsset[] configAssets = Resources.LoadAll<TextAsset>("ConfigData");
            for (int i = 0; i < configAssets.Length; i++)
            {
                // An exception from one asset is caught and logged, so that table is absent
                // while the remaining assets still load.
                try
                {
                    LoadConfigData(configAssets[i]);
                }
                catch (Exception e)
                {
                    Debug.LogError("can not load config " + configAssets[i].name + ": " + e.Message);
                }
            }
        }
        /// <summary>
        /// 加载配置数据
        /// </summary>
        /// <param name="configAsset"></param>
        private void LoadConfigData(TextAsset configAsset)
        {
            object obj = MiniJSON.Deserialize(configAsset.text);
            IJSONData jdata = JSONDataFactory.GetJSONData(obj);
            if (jdata != null)
            {
                // The asset name is the table key; JSON converting to null, such as an empty array
                // or object, is left out, and a repeated name keeps the later table.
                dataPool[configAsset.name] = jdata;
            }
        }
        /// <summary>
        /// 加载配置数据
        /// </summary>
        /// <param name="configFile"></param>
        private void LoadConfigData(FileInfo configFile)
        {
            using (StreamReader reader = configFile.OpenText())
            {
                object obj = MiniJSON.Deserialize(reader.ReadToEnd());
                IJSONData jdata = JSONDataFactory.GetJSONData(obj);
                // Example: items.json with extension .json gives the key items.
                string tableName = configFile.Name.Replace(configFile.Extension, string.Empty);
                if (jdata != null)
                {
                    dataPool[tableName] = jdata;
                }
            }
        }
        /// <summary>
        /// 根据表名key获取配置数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IJSONData GetData(string key)
        {
            if (dataPool.ContainsKey(key))
            {
                return dataPool[key];
            }
            return null;
        }
    }
}
