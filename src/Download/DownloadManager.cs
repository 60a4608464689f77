/*
 * Fetches the files the download server (the center service) lists and this machine lacks:
 *   GET {center}download/manifest?version=beta -> {"files":[{"name":"a.txt","size":12}]}
 *   GET {center}download/file?name=a.txt       -> the file's bytes, saved as SaveFolder/a.txt
 * A file already saved with the listed size is not fetched again. The network runs on a background
 * task; Update hands the progress to the sibling UISceneDownload and the bar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Download
{
    [Serializable]
    public class download_manifest
    {
        public List<download_file> files = new List<download_file>();
    }

    [Serializable]
    public class download_file
    {
        public string name;
        public long size;
    }

    public class DownloadManager : MonoBehaviour
    {
        public static string SaveFolder = Path.Combine(Path.GetTempPath(), "download");

        public Slider _downloadBar;

        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly object sync = new object();
        private int count;
        private long totalBytes, doneBytes;
        private bool finished, announced, completed;
        private string error;

        // The view passes (false, false); what the flags meant is not known, and they are unused.
        public void DownloadByHttp(bool iFlagA, bool iFlagB)
        {
            string center = CYNOVIA.CenterService.CenterService.Instance.CenterAddress;
            string version = CYNOVIA.CenterService.CenterService.Instance.GameVersion;
            Task.Run(() => Fetch(new Uri(center), version));
        }

        private async Task Fetch(Uri center, string version)
        {
            try
            {
                var manifest = new download_manifest();
                string json = await http.GetStringAsync(new Uri(center, "download/manifest?version=" + Uri.EscapeDataString(version)));
                JsonUtility.FromJsonOverwrite(json, manifest);
                List<download_file> wanted = manifest.files.FindAll(f => !IsSaved(f));
                lock (sync)
                {
                    count = wanted.Count;
                    totalBytes = wanted.Sum(f => f.size);
                }
                foreach (download_file file in wanted)
                {
                    byte[] bytes = await http.GetByteArrayAsync(new Uri(center, "download/file?name=" + Uri.EscapeDataString(file.name)));
                    Directory.CreateDirectory(SaveFolder);
                    File.WriteAllBytes(Path.Combine(SaveFolder, Path.GetFileName(file.name)), bytes);
                    lock (sync) doneBytes += bytes.LongLength;
                }
            }
            catch (Exception e)
            {
                // Server unreachable or failing: complete anyway, so the game still reaches the login screen.
                error = e.Message;
            }
            lock (sync) finished = true;
        }

        private static bool IsSaved(download_file file)
        {
            var info = new FileInfo(Path.Combine(SaveFolder, Path.GetFileName(file.name)));
            return info.Exists && info.Length == file.size;
        }

        private void Update()
        {
            if (completed) return;
            int files;
            long total, done;
            bool end;
            lock (sync)
            {
                files = count;
                total = totalBytes;
                done = doneBytes;
                end = finished;
            }
            UISceneDownload scene = GetComponent<UISceneDownload>();
            if (!announced && files > 0)
            {
                announced = true;
                scene.PreConfirmNotification(files, total);
            }
            if (announced) _downloadBar.value = total > 0 ? (float)done / total : 1f;
            if (end)
            {
                completed = true;
                if (error != null) Debug.Log("download skipped: " + error);
                scene.CompletedNotification();
            }
        }
    }
}
