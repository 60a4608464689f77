/*
 * Serializable configuration data: loading-screen tips with a display interval and language flag,
 * a server ID with its directory list, and download server entries. In ProgressTips, Init and
 * Reset differ only in Interval, -1 versus 3, and Clear calls Init.
 */
using System;
using System.Collections.Generic;

namespace Upload
{
    // 进度条提示处理
    [Serializable]
    public class ProgressTips : Common.AssetInfo
    {
        // 是否采用语言配置表
        public bool LanguagePakage = false;
        // 显示间隔
        public int Interval = 3;
        // 显示小提示信息
        public List<string> Tips = new List<string>();

        public override void Init()
        {
            LanguagePakage = false;
            Interval = -1;
            // The null check lets this run when Tips has been set to null.
            if (Tips != null) Tips.Clear();
        }

        public override void Reset()
        {
            LanguagePakage = false;
            Interval = 3;
            if (Tips != null) Tips.Clear();
        }

        public override void Clear()
        {
            Init();
        }
    }

    // 服务器目录信息
    [Serializable]
    public class ServerDirInfo
    {
        public TServerID ID;
        public List<string> Dirs = new List<string>();
    }

    // 外网下载服务器配置
    [Serializable]
    public class DownloadServerInfo : Common.AssetInfo
    {
        public TServerID ID;
        public string Url;
        public bool Disable = false;

        public override void Init()
        {
            // Clear goes through Init, so a cleared entry ends up enabled with no URL and the
            // default ID.
            ID = TServerID.Default;
            Url = null;
            Disable = false;
        }

        public override void Clear()
        {
            Init();
        }
    }
}
