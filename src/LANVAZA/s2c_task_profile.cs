/*
 * Replaces MainMenuStateData.TaskInfos with the server's list as it is, null included, then sends
 * the RefreshCurView command.
 */
using UnityEngine;
using System;
using GameFramework;

namespace LANVAZA
{
    [Serializable]
    public class TaskInfo
    {
        public int id;          // 任务id
        public int progress;    // 进度
        public bool is_received; // 是否已领取该任务奖励
    }

    public class s2c_task_profile : TcpReceiveMsgLANVAZA
    {
        public TaskInfo[] args;

        public s2c_task_profile()
        {
        }

        public override bool ProcessAction()
        {
			GameData.MainMenuStateData.TaskInfos = args;
            Facade.Instance.SendMessageCommand("RefreshCurView");
            return true;
        }
    }
}
