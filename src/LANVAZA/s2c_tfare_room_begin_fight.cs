/*
 * Reacts to the server's reply for starting a team room's fight; fields are filled before
 * ProcessAction runs. Only a success code drives the UI, lockstep, voice and analytics steps, in
 * that order, and every code ends as handled.
 */
using GameFramework;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using System.IO.Compression;
using UnityEngine;

namespace LANVAZA
{
  public class s2c_tfare_room_begin_fight : TcpReceiveMsgLANVAZA
  {

    public int code;//code 1.个人当前不是组队状态。2.该房间不存在3.该房间已满员4.该房间不属于你创建的

    public int room_id;
    
    public s2c_tfare_room_begin_fight()
    {
    }

    public override bool ProcessAction()
    {
        // Only 200 counts as success; codes 1 to 4 from the field's note fall through with no
        // action taken.
        if(this.code == 200)
        {
            //当接收到游戏开始的消息后，如果当前有loading界面，先关闭它
            UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading_Background.prefab", true);
            UIManager.Instance.CloseUI("Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Loading.prefab", true);
            //发送游戏开始的命令
            Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START", null);
            //发送初始化完成的消息，服务器收到以后才开始起秒
            Facade.Instance.SendMessageCommand("BattleInitCompleted", null);
            //加入语聊房间
            GameData.BattleStateData.GvoiceRoomId = this.room_id; //风火轮模式下，游戏战斗语言ID设置为房间ID
            // The channel name is the room id in decimal, so room 1234 joins channel "1234".
            AgoraGamingManager.Instance.JoinChannel("" + this.room_id.ToString());

            //发送一条统计数据，标记用户开始了游戏
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("tfare_fight", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//设置数据的名字
            TalkingDataGA.OnEvent("version_1.0", dictionary);
        }

        // Returns true for failure codes as well.
        return true;
    }
  }

}
