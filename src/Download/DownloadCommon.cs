namespace Download
{
    /// <summary>
    /// 下载任务状态
    /// </summary>
    public enum TDownloadState
    {
        Init = 0,       //初始化
        Start,          //开始下载
        Failed,         //下载失败
        SuccessCompleted,    //下载成功
        Max,
    }

    /// <summary>
    /// 下载开始时外部回调
    /// </summary>
    public delegate void OnStart(string iState);

    /// <summary>
    /// 下载成功时回调
    /// </summary>
    public delegate void OnSuccessed(DownloaderBase iDownloader, DownloadTargetInfo iTargetInfo, int iRetries);

    /// <summary>
    /// 下载失败时回调
    /// </summary>
    public delegate void OnFailed(DownloaderBase iDownloader, DownloadTargetInfo iTargetInfo, bool iIsManifest, System.Collections.Generic.List<Common.ErrorDetail> iErrors);

    /// <summary>
    /// 下载成功时回调
    /// </summary>
    public delegate void OnSuccessedByUrl(DownloaderBase iDownloader, string iDownloadUrl);

    /// <summary>
    /// 下载失败时回调
    /// </summary>
    public delegate void OnFailedByUrl(DownloaderBase iDownloader, string iDownloadUrl, System.Collections.Generic.List<Common.ErrorDetail> iErrors);
}
