/*
 * Shows a series of pages under "Center" one at a time, each with a Spine character, and advances
 * them with the next button. Start collects the pages, shows the first one and wires the button. A
 * click on the last page closes the view and sends the game profile.
 */
using GameFramework;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LANVAZA.GameState;

namespace LANVAZA.UI
{
    /* Class: OverViewViewScript */
    public class OverViewViewScript
    {
        #region Variable
        private int curPageIndex = 0;
        private Button nextBtn;
        private List<Transform> pageList = new List<Transform>();
        #endregion

        #region Unity
        public void Start(CustomView view)
        {
            // Pages are looked up by the names step1, step2 and so on, not by child order, so the
            // count of Center's children has to match the named steps.
            for (int i = 0; i < view.transform.Find("Center").childCount; i++)
            {
                pageList.Add(view.transform.Find("Center/step" + (i + 1)));
            }

            nextBtn = view.transform.Find("Bottom/nextbutton").GetComponent<Button>();
            nextBtn.onClick.AddListener(() =>
            {
                // 播放音效
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                if (curPageIndex + 1 >= view.transform.Find("Center").childCount)
                {
                    Singleton<UIManager>.Instance.CloseUI("UI_OverView", true);
                    //关闭当前对话界面
                    TcpSendMsgFunc.SendGameProfile();

                    // Disabling the Button stops later clicks from closing the view and sending
                    // the profile a second time.
                    nextBtn.enabled = false;
                    return;
                }

                pageList[curPageIndex].gameObject.SetActive(false);
                curPageIndex++;
                pageList[curPageIndex].gameObject.SetActive(true);

                SkeletonGraphic girl = pageList[curPageIndex].Find("girl").GetComponent<SkeletonGraphic>();
                // Each newly shown page plays talk looping on track 0, with stand queued after it
                // on the same track.
                girl.AnimationState.SetAnimation(0, "talk", true);
                girl.AnimationState.AddAnimation(0, "stand", true, 0);
            });


            pageList[curPageIndex].gameObject.SetActive(true);
            SkeletonGraphic firstPageGirl = pageList[curPageIndex].Find("girl").GetComponent<SkeletonGraphic>();
            firstPageGirl.AnimationState.SetAnimation(0, "talk", true);
            firstPageGirl.AnimationState.AddAnimation(0, "stand", true, 0);
        }
        #endregion
    }
}
