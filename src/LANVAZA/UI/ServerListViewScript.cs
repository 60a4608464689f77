/*
 * Fills the server list popup with one button per server record from the center service, reusing
 * the scene's template item for the first record and cloning it for the rest. Clicking an item
 * makes that server current, tells the login screen through the ChangeCurrentServer message, and
 * closes the popup; the back button only closes it.
 */
using GameFramework;
using CYNOVIA.CenterService;
using System;
using System.Collections.Generic;
using UnitySocket;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LANVAZA.UI
{
    public class ServerListViewScript
    {
        private List<Transform> serverItemList;

        public void Start(CustomView view)
        {
            List<ServerList> serverList = CenterService.Instance.ServerList.data.records;
            serverItemList = new List<Transform>(serverList.Count);
            
            // The template is always added, so the later label loop reads serverList[0]; the
            // record list must not be empty.
            Transform server = view.transform.Find("Center/Grid/Server");
            serverItemList.Add(server);
            for (int i = 1; i < serverList.Count; i++)
            {
                Transform cloneItem = MonoBehaviour.Instantiate(server);
                cloneItem.SetParent(server.parent);
                cloneItem.localScale = server.localScale;
                serverItemList.Add(cloneItem);
            }
            for (int i = 0; i < serverItemList.Count; i++)
            {
                serverItemList[i].Find("Tip").GetComponent<Text>().text = string.Format("{0}服", serverList[i].id);
                serverItemList[i].Find("Name").GetComponent<Text>().text = serverList[i].server_name;
                serverItemList[i].GetComponent<Button>().onClick.RemoveAllListeners();
                serverItemList[i].GetComponent<Button>().onClick.AddListener(()=> 
                {
                    GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                    // The handler does not use i, because all closures in a for loop share one
                    // variable and would read its final value. It finds the clicked item's
                    // position in serverItemList instead, and that position indexes serverList.
                    Transform currentServer = EventSystem.current.currentSelectedGameObject.transform;
                    CenterService.Instance.SetCurrentServerWithID(serverList[serverItemList.FindIndex((c) => c == currentServer)].id);
                    Facade.Instance.SendMessageCommand("ChangeCurrentServer", null);
                    // The change message is sent before closing so the login screen relabels its
                    // server button while the popup animates away.
                    UIManager.Instance.CloseUI(true, UIManager.PopUI_CloseRoutine());
                });
            }

            Button back = view.transform.Find("Top/Back").GetComponent<Button>();
            back.onClick.RemoveAllListeners();
            back.onClick.AddListener(() => 
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Login/Resources/Login/UI_ServerList.prefab", true, UIManager.PopUI_CloseRoutine()); 
            });
        }
    }
}
