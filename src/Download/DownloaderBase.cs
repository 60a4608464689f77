// A downloader, as the download callbacks (DownloadCommon.cs) name it; nothing here calls those callbacks.
namespace Download
{
    public class DownloaderBase
    {
    }
}
