/*
 * Enums and callbacks for asset upload: server, method, file kind, compression, check mode,
 * directory state and download method. The success and failure callbacks get the Uploader, the
 * UploadItem and iRetries; the failure callback also gets a list of Common.ErrorDetail items.
 */
using System.Collections.Generic;

namespace Upload
{
    public enum TServerID
    {
        Invalid = -1,
        Default = 0, // default server
        /// <summary>
        /// Max is 1, one past Default, the only valid id.
        /// </summary>
        Max,
    }

    public enum TUploadWay
    {
        Invalid = 0,
        Ftp = 1,
        /// <summary>
        /// Default aliases Ftp (both are 1), so Max is 2, and the value 1 may print as either name.
        /// </summary>
        Default = Ftp, // sever default upload way
        Max,
    }

    public enum TUploadFileType
    {
        MainManifest = 0,
        NormalManifest,
        Bundle,
    }

    public enum TCompressFormat
    {
        None = 0,
        Zip,
        LZ4,
    }

    public enum TCheckMode
    {
        Unity3d_Hash128 = 0,
        Custom_Md5      = 1,
    }

    public enum TDirState
    {
        None = 0,
        Exist,                  // 目录存在
        NotExist,               // 打开文件或者目录失败 不存在目录
        Created,                // 创建成功
        Error,                  // 其它错误  
        Exception,              // 异常    
    }

    public enum TDownloadWay
    {
        None = 0,
        WWW,
        Http,
    }

    #region delegate define

    public delegate void OnStart     (string iPath);
    public delegate void OnSuccessed (Uploader iUploader, UploadItem iTargetInfo, int iRetries);
    public delegate void OnFailed    (Uploader iUploader, UploadItem iTargetInfo, int iRetries, List<Common.ErrorDetail> iErrors);

    #endregion
}
