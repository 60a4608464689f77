/*
 * Base of the serializable asset settings (Upload.ProgressTips, Upload.DownloadServerInfo): Init,
 * Reset and Clear bring an entry back to its defaults; each does nothing until a subclass says how.
 */
using System;

namespace Common
{
    [Serializable]
    public abstract class AssetInfo
    {
        public virtual void Init() { }

        public virtual void Reset() { }

        public virtual void Clear() { }
    }
}
