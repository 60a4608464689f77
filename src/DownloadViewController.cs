/*
 * Start fetches the sibling download manager and begins the HTTP download; showing the progress
 * bar in PreConfirmNotification is what later makes CompletedNotification take the delayed close
 * path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadViewController : UISceneDownload
{
    private Download.DownloadManager downloadManager;

    public static System.Action DownloadCompleted;

    private void Start()
    {
        // The manager must sit on the same GameObject, since every later call reads it without a
        // null check.
        downloadManager = GetComponent<Download.DownloadManager>();
        downloadManager.DownloadByHttp(false, false);
    }

    public override void PreConfirmNotification(int iTotalCount, long iTotalDataSize)
    {
        downloadManager._downloadBar.gameObject.SetActive(true);
        base.PreConfirmNotification(iTotalCount, iTotalDataSize);
    }

    public override void CompletedNotification()
    {
        // If PreConfirmNotification never ran, the bar stays hidden and the screen closes at once.
        if (downloadManager._downloadBar.gameObject.activeSelf)
        {
            StartCoroutine(CloseUI());
        }
        else
        {
            OnDownloadCompleted();
        }
    }

    private IEnumerator CloseUI()
    {
        yield return new WaitForSeconds(1);
        OnDownloadCompleted();
    }

    private void OnDownloadCompleted()
    {
        GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/Download/Resources/Download/UI_Download.prefab", true);
        if (DownloadCompleted != null)
        {
            DownloadCompleted();
            // Clearing the event after the call means a second completion never reruns handlers,
            // and any handler added during the call is dropped.
            DownloadCompleted = null;
        }
    }
}
