/*
 * Drives the chat panel by sending the player's typed text as a JSON-encoded ChatMessage over the
 * world chat channel and turning each received JSON message into a row cloned from a hidden
 * template row. The free and paid send buttons share that send path. A TimerBehaviour added to the
 * view calls OnTimerUpdate, which counts down only while the free-send cooldown is active; during
 * that cooldown the paid button takes the place of the free one. Awake must run before any click
 * or incoming message, because it looks up the buttons, the template row and the timer that the
 * other methods use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

namespace LANVAZA.UI
{
    public class ChatViewScript
    {
        /// <summary>
        /// Hidden template row inside the scroll content; each received message clones its
        /// RectTransform and parents the copy next to it.
        /// </summary>
        private ChatContentElement ChatContentElementTemp;

        private TimerBehaviour timerBehaviour;
        private Image freeCD;
        private Button freeButton;
        private Button showButton;
        private Button costButton;
        private InputField inputText;

        /// <summary>
        /// Rows currently shown, oldest first; ReceviedChatMessage trims from the front of this
        /// list.
        /// </summary>
        private List<ChatContentElement> chatContentElementList = new List<ChatContentElement>();

        public ChatViewScript() { }

        public void Awake(GameFramework.CustomView view)
        {
            // Buttons are looked up first because SetLocalComponentAndTransform toggles freeButton
            // and costButton and reads costButton's children; reversing these two calls would
            // touch null fields.
            InitButtonEvent(view);
            SetLocalComponentAndTransform(view);
        }

        // 设置局部的组件和变量
        private void SetLocalComponentAndTransform(GameFramework.CustomView view)
        {
            freeCD = view.transform.Find("Bottom/FreeCD").GetComponent<Image>();
            inputText = view.transform.Find("Bottom/InputField").GetComponent<InputField>();


            // The template is set inactive so it never shows as a message itself; clones start out
            // inactive the same way and are switched on once filled.
            ChatContentElementTemp = new ChatContentElement();
            ChatContentElementTemp.contentTransform = view.transform.Find("Bottom/Scroll View/Viewport/ChatContent/OtherContent").GetComponent<RectTransform>();
            ChatContentElementTemp.avatar = ChatContentElementTemp.contentTransform.Find("avatar").GetComponent<Image>();
            ChatContentElementTemp.level = ChatContentElementTemp.contentTransform.Find("level").GetComponent<Text>();
            ChatContentElementTemp.name = ChatContentElementTemp.contentTransform.Find("name").GetComponent<Text>();
            ChatContentElementTemp.chatBgTransform = ChatContentElementTemp.contentTransform.Find("chatBG").GetComponent<RectTransform>();
            ChatContentElementTemp.chatText = ChatContentElementTemp.contentTransform.Find("chatBG/Text").GetComponent<Text>();
            ChatContentElementTemp.contentTransform.gameObject.SetActive(false);
           
            // The timer is left stopped here; a successful free send starts it, and OnTimerUpdate
            // stops it again when the cooldown ends.
            timerBehaviour = view.gameObject.AddComponent<TimerBehaviour>();
            timerBehaviour.Init(OnTimerUpdate, "Assets/LANVAZA/UI/Chat/Resources/Chat/UI_Chat.prefab");
            freeButton.gameObject.SetActive(true);
            costButton.gameObject.SetActive(false);
            freeCD.gameObject.SetActive(false);
            
            timerBehaviour.TimerInfo.stop = true;

            // The paid button shows the currency icon and amount from chat_cost, the same config
            // entry its click handler checks the balance against.
            LANVAZAUtil.SetMoneyIcon(costButton.transform.Find("icon").GetComponent<Image>(), SingletonPtr<ConfigData>.Instance.lanvaza_global.chat_cost.id);
            costButton.transform.Find("num").GetComponent<Text>().text = SingletonPtr<ConfigData>.Instance.lanvaza_global.chat_cost.number.ToString();
        }

        // 当界面被创建的时候
        private void InitButtonEvent(GameFramework.CustomView view)
        {
            freeButton = view.transform.Find("Bottom/freeButton").GetComponent<Button>();
            freeButton.onClick.AddListener(delegate()
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                // Only a send that passes SendChatMessage's empty check clears the input and
                // starts the cooldown, swapping the free button for the paid one.
                if(SendChatMessage(inputText.text))
                {
                    inputText.text = string.Empty;
                    freeCD.gameObject.SetActive(true);
                    freeButton.gameObject.SetActive(false);
                    costButton.gameObject.SetActive(true);
                    timerBehaviour.TimerInfo.stop = false;
                }
            });

            showButton = view.transform.Find("Bottom/on_off").GetComponent<Button>();
            showButton.onClick.AddListener(delegate()
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Chat/Resources/Chat/UI_Chat.prefab", false);
            });

            costButton = view.transform.Find("Bottom/costButton").GetComponent<Button>();
            costButton.onClick.AddListener(delegate()
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                init_item needMoney = SingletonPtr<ConfigData>.Instance.lanvaza_global.chat_cost;
                // The balance in the currency named by chat_cost.id must be at least
                // chat_cost.number before the confirmation box opens; no amount is taken in this
                // method.
                if (SingletonPtr<ProfileData>.Instance.GetMoneyNumByType(needMoney.id) >= needMoney.number)
                {
                    UIManager.Instance.OpenMessageBox("确定花费钻石进行聊天吗？", "确定", delegate()
                    {
                        // Unlike the free path, a paid send leaves the cooldown display and timer
                        // as they are.
                        if (SendChatMessage(inputText.text))
                        {
                            inputText.text = string.Empty;
                        }
                        UIManager.Instance.CloseMessageBox();
                    }, "取消", UIManager.Instance.CloseMessageBox);
                }
                else
                {
                    UIManager.Instance.OpenMessageBox("钻石不足，请充值", "确定", UIManager.Instance.CloseMessageBox, string.Empty, null);
                }
            });
        }

        // 收到聊天信息
        public void ReceviedChatMessage(CustomView view, IMessage iMessage)
        {
            // SetParent keeps the world position by default, so localScale is copied back from the
            // template to make the clone match its siblings.
            RectTransform trans = GameObject.Instantiate(ChatContentElementTemp.contentTransform);
            trans.SetParent(ChatContentElementTemp.contentTransform.parent);
            trans.localScale = ChatContentElementTemp.contentTransform.localScale;
            var element = new ChatContentElement();
            element.contentTransform = trans;
            element.avatar = trans.Find("avatar").GetComponent<Image>();
            element.level = trans.Find("level").GetComponent<Text>();
            element.name = trans.Find("name").GetComponent<Text>();
            element.chatBgTransform = trans.Find("chatBG").GetComponent<RectTransform>();
            element.chatText = trans.Find("chatBG/Text").GetComponent<Text>();
            // With 101 rows held, the oldest is destroyed and removed before the new one is added,
            // so the list never grows past 101 entries.
            if(chatContentElementList.Count > 100)
            {
                GameObject.Destroy(chatContentElementList[0].contentTransform.gameObject);
                chatContentElementList.RemoveAt(0);
            }
            chatContentElementList.Add(element);
            // Body is expected to be the JSON text of a ChatMessage, whose field names are the
            // keys JsonUtility matches.
            var chatMessage = JsonUtility.FromJson<ChatMessage>(iMessage.Body as string);
            LANVAZAUtil.SetPlayerAvatar(element.avatar, chatMessage.avatar_id);
            element.avatar.GetComponent<RectTransform>().sizeDelta = new Vector2(72, 72);
            element.level.text = "Lv." + chatMessage.level.ToString();
            element.name.text = chatMessage.name;
            element.chatText.text = chatMessage.content;
            element.contentTransform.gameObject.SetActive(true);
            // The local player's own messages get a green name; they are recognised by nickname,
            // not by any id.
            if (chatMessage.name == SingletonPtr<ProfileData>.Instance.ProfilePlayer.nickname)
                element.name.color = Color.green;
        }

        public bool SendChatMessage(string content)
        {
            // Only an exactly empty string is refused, with a prompt and a false result; text made
            // only of spaces is still sent.
            if(content == string.Empty)
            {
                UIManager.Instance.OpenMessageBox("请输入信息", "确定", UIManager.Instance.CloseMessageBox, string.Empty, null);
                return false;
            }

            // Sender details are read from the local profile at send time. The method returns true
            // once the JSON is handed to SendChatWorld and does not add a row itself.
            ChatMessage chatMessage = new ChatMessage();
            chatMessage.content = content;
            chatMessage.avatar_id = SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_avatar_id;
            chatMessage.level = SingletonPtr<ProfileData>.Instance.GetPlayerLevel();
            chatMessage.name = SingletonPtr<ProfileData>.Instance.ProfilePlayer.nickname;
            string json = JsonUtility.ToJson(chatMessage);
            TcpSendMsgFunc.SendChatWorld(json);
            return true;
        }
        
        // 定时更新
        private void OnTimerUpdate()
        {
            // tick grows while the timer runs. Once it passes fress_chat_cd, the timer stops, tick
            // resets to 0 and the free button returns. Otherwise the remaining count is shown: for
            // example, a cd of 30 with tick 12 shows 18.
            if(timerBehaviour.TimerInfo.tick > SingletonPtr<ConfigData>.Instance.lanvaza_global.fress_chat_cd)
            {
                timerBehaviour.TimerInfo.stop = true;
                timerBehaviour.TimerInfo.tick = 0;
                freeButton.gameObject.SetActive(true);
                freeCD.gameObject.SetActive(false);
                costButton.gameObject.SetActive(false);
            }
            else
            {
                freeCD.transform.Find("Text").GetComponent<Text>().text = (SingletonPtr<ConfigData>.Instance.lanvaza_global.fress_chat_cd - timerBehaviour.TimerInfo.tick).ToString();
            }
        }

        public void test()
        {
            ChatMessage chatMessage = new ChatMessage();
            chatMessage.avatar_id = 1;
            chatMessage.level = 100;
            chatMessage.name = "tb test";
            chatMessage.content = "dsfdsfsdfsfsfdsddsdfdsf sf sdf sdf dsf sdf 1sd54 f53sd123 f1d35s15f 31sd531 对方sdfdsf sf sdf sdf dsf sdf 1sd54 f53sd123 f1d35s15f 31sd53sdfdsf sf sdf sdf dsf sdf 1sd54 f53sd123 f1d35s15f 31sd53sdfdsf sf sdf sdf dsf sdf 1sd54 f53sd123 f1d35s15f 31sd53sdfdsf sf sdf sdf dsf sdf 1sd54 f53sd123 f1d35s15f 31sd53sdfdsf sf sdf sdf dsf sdf 1sd54 f53sd123 f1d35s15f 31sd53说反倒是 s";
            string json = JsonUtility.ToJson(chatMessage);
            Facade.Instance.SendMessageCommand("ReceviedChatMessage", json);

            freeCD.gameObject.SetActive(true);
            freeButton.gameObject.SetActive(false);
            costButton.gameObject.SetActive(true);
            timerBehaviour.TimerInfo.stop = false;
        }
    }

    /// <summary>
    /// References into one chat row, either the template or a clone, found through the child paths
    /// avatar, level, name, chatBG and chatBG/Text.
    /// </summary>
    public class ChatContentElement
    {
        public Image avatar;
        public Text level;
        public Text name;
        public RectTransform contentTransform;
        public RectTransform chatBgTransform;
        public Text chatText;
    }

    /// <summary>
    /// Both SendChatMessage and ReceviedChatMessage use this type with JsonUtility, so its public
    /// field names are the JSON keys on both sides.
    /// </summary>
    [SerializeField]
    public class ChatMessage
    {
        public string name;
        public int avatar_id;
        public int level;

        public string content;
    }
}
