/*
 * Declares serializable rows for the task, trigger and weather tables that ConfigData reads. It
 * also declares the nested TaskAward and weather_size types, which JsonUtility fills from objects
 * inside those rows.
 */
using UnityEngine;

namespace LANVAZA
{
    [System.Serializable]
    public class lanvaza_task
    {
        public int id;
        public SpriteAssetConfig icon_asset;
        public int preid;
        public string content;
        public int type;
        public string context;
        public int field;
        public int progress;
        public int extra_parm;
        /// <summary>
        /// Each award is a money type and amount pair, written as a nested JSON object.
        /// </summary>
        public TaskAward[] awards;

    }

    [System.Serializable]
    public class TaskAward
    {
        public int money_type;
        public int money_number;
    }

    [System.Serializable]
    public class lanvaza_trigger
    {
        public int id;
        public int belong_type;
        public int object_type;
        public int[] conditions;
        public string ui_asset;
        public string ui_content;
        public string sound_asset;
        public int[] buff_ids;
    }

    [System.Serializable]
    public class lanvaza_weather
    {
        public int id;
        public int type;
        public string asset;
        public weather_size size;
        public int parm1;
        public int parm2;
    }

    [System.Serializable]
    public class weather_size
    {
        public int x1;
        public int y1;
    }
}
