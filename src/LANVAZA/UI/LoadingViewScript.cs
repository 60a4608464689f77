/*
 * Drives the loading screen: it caches the progress bar and tip text, resets the bar and shows a
 * random help tip each time it is enabled, runs a loading coroutine passed in a message, and shows
 * progress values from later messages as a clamped percentage.
 */
using GameFramework;
using CYNOVIA.CenterService;
using System;
using System.Collections;
using System.Collections.Generic;
using UnitySocket;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class LoadingViewScript
    {
        private GameFramework.CustomView loadingView;
        
        private Slider progressBar;
        private Text percentNum, tipText;

        public void Awake(CustomView view)
        {
            loadingView = view;
            progressBar = view.transform.Find("Bottom/ProgressBar").GetComponent<Slider>();
            percentNum = view.transform.Find("Bottom/ProgressBar/PercentBg/percent").GetComponent<Text>();
            tipText = view.transform.Find("Center/TipBg/content").GetComponent<Text>();
        }

        public void OnEnable(CustomView view)
        {
            progressBar.value = 0f;
            // Random.Range with ints excludes the upper bound, so index lies in 0 to Length-1; the
            // tip list must have at least one entry.
            int index = UnityEngine.Random.Range(0, ConfigData.Instance.lanvaza_helptips.Length);
            tipText.text = ConfigData.Instance.lanvaza_helptips[index].helptip_content;
        }

        public void StartLoading(CustomView view, IMessage message)
        {
            // The message body must be an IEnumerator, and it runs as a coroutine owned by the
            // view.
            loadingView.StartCoroutine((IEnumerator)message.Body);
        }

        public void UpdateLoadingProgress(CustomView view, IMessage message)
        {
            progressBar.value = (float)message.Body;
            // The body must be a boxed float. The cast truncates, so 0.456 shows as 45%, and 1.02
            // gives 102, which is then clamped to 100.
            int percent = (int)((float)message.Body * 100f);
            percent = percent > 100 ? 100 : percent;
            percentNum.text = percent.ToString() + "%";
        }

    }
}
