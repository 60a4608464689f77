/*
 * Keeps one shared settings object, read lazily from config.json on first Instance access and
 * written back only by SaveConfig; loading fills defaults for missing data.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;

public class ConfigInfo
{
    const string configFile = "config.json";
    /// <summary>
    /// Null until Instance or LoadConfig first runs.
    /// </summary>
    static ConfigInfo instance;

    public string configDataPath;
    public List<string> scriptDefines;

    private ConfigInfo()
    {
    }
    public static ConfigInfo Instance
    {
        get
        {
            if (instance == null)
            {
                LoadConfig();
            }
            return instance;
        }
    }

    public static void LoadConfig()
    {
        // OpenOrCreate leaves an empty file when none exists, so reading never fails for a missing
        // file.
        using( var file = new FileStream (configFile, FileMode.OpenOrCreate))
        {
            using(var sr = new StreamReader (file, Encoding.UTF8))
            {
                instance = JsonUtility.FromJson<ConfigInfo> (sr.ReadToEnd ());
                // An unparsable or empty file gives null, replaced by defaults.
                if(instance == null)
                {
                    instance = new ConfigInfo ();
					instance.configDataPath = "../../../../lanvaza/share/Excel/config_client";
                }
                // A file without scriptDefines still gets ASYNC_MODE.
                if (instance.scriptDefines == null)
                {
                    instance.scriptDefines = new List<string>();
                    instance.scriptDefines.Add("ASYNC_MODE");
                }
            }
        }
    }

    public static void SaveConfig()
    {
        // Create truncates the existing file before writing.
        using (var file = new FileStream(configFile, FileMode.Create))
        {
            using (var sw = new StreamWriter(file, Encoding.UTF8))
            {
                sw.Write(JsonUtility.ToJson(instance));
            }
        }
    }
}
