/*
 * Base of a download screen: the download manager on the same GameObject reports to it how much
 * there is to fetch (before fetching) and when the download is over.
 */
using UnityEngine;

public class UISceneDownload : MonoBehaviour
{
    public virtual void PreConfirmNotification(int iTotalCount, long iTotalDataSize)
    {
    }

    public virtual void CompletedNotification()
    {
    }
}
