/*
 * Drives the task and achievement screen. Start caches the template row and the two tab badges and
 * wires the back and tab buttons. RefreshCurView then reads the player's task records from
 * GameData, sorts the matching config entries into daily (type 1) and achievement (type 0) lists,
 * and rebuilds the rows for the current tab. InitTask fills one row per task: it shows a go-to or
 * claim button based on progress, and it hides tasks that are already claimed or whose
 * prerequisite is still unclaimed. RefreshButtonTip lights a tab's badge when any of that tab's
 * tasks is finished but unclaimed. Start must run before RefreshCurView, because the refresh
 * depends on the template and badge objects that Start finds.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace LANVAZA.UI
{
    public class AchievementViewScript
    {
        /// <summary>
        /// Template row. RefreshCurView also adds it to taskPanelList, so it serves as the first
        /// row.
        /// </summary>
        Transform taskPanelTemp;
        /// <summary>
        /// Daily and achievement config entries. These lists grow across refreshes, and a Contains
        /// check keeps each entry only once.
        /// </summary>
        List<lanvaza_task> dayTasks = new List<lanvaza_task>();
        List<lanvaza_task> achieveTasks = new List<lanvaza_task>();
        /// <summary>
        /// Row transforms, index-aligned with whichever list was last passed to InitTask.
        /// </summary>
        List<Transform> taskPanelList = new List<Transform>();

        /// <summary>
        /// Tab button whose "Select" child is currently shown.
        /// </summary>
        Button curSelectPageButton;
        List<Button> pageButtons = new List<Button>();

        GameObject dayPrompt;
        GameObject achiPrompt;

        /// <summary>
        /// Decides which list RefreshCurView redraws.
        /// </summary>
        TaskType curTaskView;


        /// <summary>
        /// The player's per-task records as last read by RefreshCurView. While this is null,
        /// InitTask skips the progress, button and lock logic and only fills the award slots.
        /// </summary>
        TaskInfo[] tasksData;

        public void Start(CustomView view)
        {
            taskPanelTemp = view.transform.Find("Center/PanelBg/ScrollView/Viewport/Tasks/Task");
            dayPrompt = view.transform.Find("Center/PanelBg/DayButton/Prompt").gameObject;
            achiPrompt = view.transform.Find("Center/PanelBg/AchiButton/Prompt").gameObject;
            curTaskView = TaskType.DayTask;

            InitButtonEvent(view);
        }

        void InitTask(List<lanvaza_task> taskList)
        {
            // The loop below assumes that taskPanelList then holds at least taskList.Count rows.
            ZFXDUIUtil.InitPanelCount(ref taskPanelList, taskList.ToArray(), taskPanelTemp);

            for (int i = 0; i < taskList.Count; i++)
            {

                Text nameText = taskPanelList[i].transform.Find("TaskName").GetComponent<Text>();
                Text targetText = taskPanelList[i].transform.Find("TargetText").GetComponent<Text>();
                Image icon = taskPanelList[i].transform.Find("Icon/Image").GetComponent<Image>();

                Button confirmButton = taskPanelList[i].transform.Find("ConfirmButton").GetComponent<Button>();
                Button goToButton = taskPanelList[i].transform.Find("GoToButton").GetComponent<Button>();
                Transform awards = taskPanelList[i].transform.Find("AwardList");

                // Each row starts visible and is hidden further down if it is claimed or locked.
                taskPanelList[i].gameObject.SetActive(true);

                if (tasksData != null)
                {
                    TaskInfo currentTaskInfo = Array.Find(tasksData, c => c.id == taskList[i].id);

                    // Example: a record of 3 against a target of 5 shows only the go-to button,
                    // and that button closes this screen and reopens the main menu.
                    if (currentTaskInfo.progress < taskList[i].progress)
                    {
                        confirmButton.gameObject.SetActive(false);
                        goToButton.gameObject.SetActive(true);

                        // Rows are reused across refreshes and tab switches, so old handlers are
                        // cleared first; otherwise one click would run several stacked handlers.
                        goToButton.onClick.RemoveAllListeners();
                        goToButton.onClick.AddListener(() =>
                        {
                            UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Achievement/Resources/Achievement/UI_Achievement.prefab", true);
                            UIManager.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                        });
                    }
                    else
                    {
                        if (!currentTaskInfo.is_received)
                        {
                            goToButton.gameObject.SetActive(false);
                            confirmButton.gameObject.SetActive(true);

                            confirmButton.onClick.RemoveAllListeners();
                            confirmButton.onClick.AddListener(() =>
                            {
                                // The handler finds its row through the clicked button's parent
                                // instead of the loop index. It then sends the claim request and
                                // the analytics event with that row's task id.
                                Transform button = EventSystem.current.currentSelectedGameObject.transform;
                                for (int j = 0; j < taskPanelList.Count; j++)
                                {
                                    if (button.parent == taskPanelList[j])
                                    {
                                        TcpSendMsgFunc.SendTaskAward(taskList[j].id);

                                        Dictionary<string, object> para = new Dictionary<string, object>();
                                        para.Add("task_id", taskList[j].id);
                                        TalkingDataGA.OnEvent("version_1.0", para);
                                    }
                                }
                            });

                            // Claimable rows move to the top of the list.
                            taskPanelList[i].SetAsFirstSibling();
                        }
                        else
                        {
                            taskPanelList[i].gameObject.SetActive(false);
                        }
                    }

                    // A task is locked when its preid is nonzero but has no record, or when the
                    // prerequisite's record is not yet received. A preid of 0 with no record
                    // leaves the row visible.
                    TaskInfo preTaskInfo = Array.Find(tasksData, c => c.id == taskList[i].preid);
                    if (((preTaskInfo == null) && taskList[i].preid != 0) || ((preTaskInfo != null) && (!preTaskInfo.is_received)))
                    {
                        taskPanelList[i].gameObject.SetActive(false);
                    }

                    nameText.text = taskList[i].content;
                    // Example: context "Win", progress 3 and target 5 give "Win( 3/5 )".
                    targetText.text = taskList[i].context + "( " + currentTaskInfo.progress + "/" + taskList[i].progress + " )";
                    LANVAZAUtil.SetAssetIcon(icon, taskList[i].icon_asset);
                }

                // All award slots are hidden first, so a row reused from a task with more awards
                // shows no leftover slots.
                for (int j = 0; j < awards.childCount; j++)
                {
                    awards.GetChild(j).gameObject.SetActive(false);
                }

                for (int j = 0; j < taskList[i].awards.Length; j++)
                {
                    // Slots are looked up by name, so a task with three awards needs Award0 to
                    // Award2 under AwardList.
                    Transform awardSlot = awards.Find("Award" + j);
                    LANVAZAUtil.SetMoneyIcon(awardSlot.Find("Icon").GetComponent<Image>(), taskList[i].awards[j].money_type);
                    awardSlot.Find("Num").GetComponent<Text>().text = "x " + taskList[i].awards[j].money_number;

                    awardSlot.gameObject.SetActive(true);
                }
            }
        }

        void InitButtonEvent(CustomView view)
        {
            //返回按钮
            Button backButton = view.transform.Find("Top/BackButton").GetComponent<Button>();
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Achievement/Resources/Achievement/UI_Achievement.prefab", true);
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
            });

            //每日任务按钮
            Button dayButton = view.transform.Find("Center/PanelBg/DayButton").GetComponent<Button>();
            //成就任务按钮
            Button achiButton = view.transform.Find("Center/PanelBg/AchiButton").GetComponent<Button>();

            pageButtons.Add(dayButton);
            pageButtons.Add(achiButton);

            // The daily tab starts selected, which matches the curTaskView set in Start.
            curSelectPageButton = dayButton;
            curSelectPageButton.transform.Find("Select").gameObject.SetActive(true);

            dayButton.onClick.RemoveAllListeners();
            dayButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                curTaskView = TaskType.DayTask;
                InitTask(dayTasks);

                //取消原按钮的选中状态
                curSelectPageButton.transform.Find("Select").gameObject.SetActive(false);

                //获取新的被选中的按钮
                curSelectPageButton = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();

                //新按钮的选中状态打开
                curSelectPageButton.transform.Find("Select").gameObject.SetActive(true);
            });

            achiButton.onClick.RemoveAllListeners();
            achiButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                curTaskView = TaskType.AchiTask;
                InitTask(achieveTasks);

                //取消原按钮的选中状态
                curSelectPageButton.transform.Find("Select").gameObject.SetActive(false);

                //获取新的被选中的按钮
                curSelectPageButton = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();

                //新按钮的选中状态打开
                curSelectPageButton.transform.Find("Select").gameObject.SetActive(true);
            });
        }

        public void RefreshCurView(CustomView view, IMessage message)
        {
            tasksData = null;
            
            // Always re-read here, so a refresh picks up records changed since the last call.
            tasksData = GameData.MainMenuStateData.TaskInfos;
            
            // When no records exist, the message box is shown and the rows and badges are left
            // untouched.
            if (tasksData == null)
            {
                UIManager.Instance.OpenMessageBox("无法获取玩家任务信息", "确定", UIManager.Instance.CloseMessageBox, string.Empty, null);
                return;
            }

            // The template is added as row zero only once, so InitPanelCount can build the other
            // rows from it.
            if (!taskPanelList.Contains(taskPanelTemp))
            {
                taskPanelList.Add(taskPanelTemp);
            }

            // The lists are rebuilt from these records alone, so a task missing from them is not listed
            dayTasks.Clear();
            achieveTasks.Clear();

            for (int i = 0; i < tasksData.Length; i++)
            {
                // Player records without a config entry are skipped, and entries with a type other
                // than 0 or 1 go into neither list.
                lanvaza_task currTaskData = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_tasks,c => c.id == tasksData[i].id);

                if (currTaskData != null)
                {
                    if (currTaskData.type == 0)
                    {
                        if (!achieveTasks.Contains(currTaskData))
                        {
                            achieveTasks.Add(currTaskData);
                        }
                    }
                    else if (currTaskData.type == 1)
                    {
                        if (!dayTasks.Contains(currTaskData))
                        {
                            dayTasks.Add(currTaskData);
                        }

                    }
                }
            }


            // Redraws the tab that was last chosen, so a refresh does not jump back to daily
            // tasks.
            switch (curTaskView)
            {
                case TaskType.DayTask:
                    InitTask(dayTasks);
                    break;
                case TaskType.AchiTask:
                    InitTask(achieveTasks);
                    break;
                default:
                    InitTask(dayTasks);
                    break;
            }

            RefreshButtonTip();
        }

        void RefreshButtonTip()
        {
            // Both badges are cleared first, so a badge stays lit only while at least one task
            // still qualifies.
            dayPrompt.SetActive(false);
            achiPrompt.SetActive(false);

            TaskInfo[] taskInfos = GameData.MainMenuStateData.TaskInfos;

            for (int i = 0; i < taskInfos.Length; i++)
            {
                TaskInfo currentTaskInfo = taskInfos[i];
                lanvaza_task currentTaskData = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_tasks, c => c.id == currentTaskInfo.id);

                // Example: progress 5 against a target of 5, not yet received, lights the badge
                // for that task's type; progress 4 does not.
                if(currentTaskData != null && currentTaskInfo.progress >= currentTaskData.progress && !currentTaskInfo.is_received)
                {
                    if(currentTaskData.type == 1 && dayPrompt != null)
                    {
                        dayPrompt.SetActive(true);
                    }
                    else if(currentTaskData.type == 0 && achiPrompt != null)
                    {
                        achiPrompt.SetActive(true);
                    }
                }
            }
        }
    }
}
