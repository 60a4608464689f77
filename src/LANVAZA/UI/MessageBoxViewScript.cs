/*
 * Fills a reused message box from a message whose body is an object array. In that array, index 0
 * is the text, 2 is the first button's action, and 3 and 4 are the second button's label and
 * action. A single line of text is centered and longer text is left-aligned, judged against one
 * line's height measured in Awake.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class MessageBoxViewScript
    {
        private CustomView view;
        private Text contentText;
        private float lineHeight;   // 一行文字的高度
        private Button button1;
        private Button button2;

        public MessageBoxViewScript()
        {
        }

        public void Awake(CustomView view)
        {
            contentText = view.transform.Find("Center/Content").GetComponent<Text>();
            contentText.text = string.Empty;
            // With the text empty, preferredHeight gives one line's height; later text taller than
            // this counts as several lines.
            lineHeight = contentText.preferredHeight;
            button1 = view.transform.Find("Center/Button1").GetComponent<Button>();
            button2 = view.transform.Find("Center/Button2").GetComponent<Button>();
        }

        public void SetMessageBox(CustomView view, IMessage message)
        {
            object[] paras = message.Body as object[];
            contentText.text = paras[0] as string;
            contentText.alignment = contentText.preferredHeight > lineHeight ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;
            // Old listeners are cleared because the same box is filled again on each call.
            button1.onClick.RemoveAllListeners();
            // The click sound is chained after the caller's action; if that action is null nothing
            // is added, so the button neither acts nor plays a sound.
            var onButton1Clicked = paras[2] as UnityEngine.Events.UnityAction;
            onButton1Clicked += ()=>{
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
            };
            if(paras[2] != null)
                button1.onClick.AddListener(onButton1Clicked);
            
            // No second label and no second action gives one centered button; otherwise button1
            // sits at x 180 and button2 at x -180.
            if (string.IsNullOrEmpty(paras[3] as string) && paras[4] == null)
            {
                button1.transform.localPosition = new Vector3(0.0f, -120.0f, 0.0f);
                button2.gameObject.SetActive(false);
            }
            else
            {
                button1.transform.localPosition = new Vector3(180.0f, -120.0f, 0.0f);
                button2.transform.localPosition = new Vector3(-180.0f, -120.0f, 0.0f);
                button2.gameObject.SetActive(true);
                button2.onClick.RemoveAllListeners();
                var onButton2Clicked = paras[4] as UnityEngine.Events.UnityAction;
                onButton2Clicked += () =>
                {
                    AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                };
                if(paras[4] != null)
                    button2.onClick.AddListener(onButton2Clicked);
            }
        }
    }
}
