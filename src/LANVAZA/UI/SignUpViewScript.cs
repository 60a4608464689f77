/*
 * Runs the sign-up screen that creates a new player. Start reads the starting aircraft ids from
 * config, binds the view's child objects, builds one info entry and click handler per selection
 * button, and wires the back, confirm and random-name buttons. Button i, aircraftsIds[i] and
 * aircraftInfos[i] share one index, and the handlers use it to refresh the model, girl sprite,
 * description and five stat sliders. selectAircraftId is the state shared between the selection
 * handlers and the confirm handler, which checks the nickname and then sends the create request.
 */
namespace LANVAZA.UI {
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using GameFramework;

    public class SignUpViewScript
    {
        /// <summary>
        /// Shared by every instance and seeded once from the clock; the cast keeps only the low 32
        /// bits of the file time.
        /// </summary>
        static System.Random _rnd = new System.Random((int)(DateTime.Now.ToFileTimeUtc()));

        InputField nickNameInput;
        List<Button> aircraftSelectButtons = new List<Button>();
        /// <summary>
        /// Five stat rows, indexed like PropertyValue: 0 Attack, 1 Speed, 2 CriticalStrike, 3 Hp, 4
        /// Defense, as SetUIElement fills them.
        /// </summary>
        GameObject[] propertyObjects = new GameObject[(int)SignUpAircraftInfo.property_value_type.num];

        Image previewSpine;
        Transform skinModel;
        Image girlImage;
        Text descriptionText;
        Image propertyInfoImage;
        List<SignUpAircraftInfo> aircraftInfos;

        int[] aircraftsIds;

        /// <summary>
        /// Holds the config id of the chosen aircraft, not its button index; the confirm handler
        /// sends this value.
        /// </summary>
        int selectAircraftId;

        /// <summary>
        /// The order matters: SetUIElement sizes the button list from aircraftsIds, and
        /// InitSelectAircraftsButton needs those buttons and stat rows already bound.
        /// </summary>
        public void Start(CustomView view)
        {
            aircraftsIds = SingletonPtr<ConfigData>.Instance.lanvaza_global.init_aircrafts;
            SetUIElement(view);
            InitSelectAircraftsButton();
            InitFunctionButtonListener(view);
        }

        void InitSelectAircraftsButton()
        {

            aircraftInfos = new List<SignUpAircraftInfo>(aircraftsIds.Length);
            
            for (int i = 0; i < aircraftsIds.Length; i++)
            {
                // Every id in init_aircrafts must exist in lanvaza_aircrafts; otherwise Find yields
                // null and the following lines throw.
                var aircraftConfig = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircrafts, c => c.id == aircraftsIds[i]);
                var info = new SignUpAircraftInfo();
                info.SetValue(aircraftConfig);
                info.model = LANVAZAUtil.SetAircraftMode(null, aircraftConfig.default_skin_id);
                info.girl = LANVAZAUtil.SetAircraftGirl(null, aircraftConfig.id);
                info.avatar = LANVAZAUtil.SetAircraftAvatar(null, aircraftConfig.id);
                aircraftInfos.Add(info);

                // Relies on SetUIElement having found exactly one button per id, so index i is
                // valid here.
                LANVAZAUtil.SetAircraftRoleIcon(aircraftSelectButtons[i].GetComponent<Image>(), aircraftConfig.id);
                
                #region button add handler

                // Clearing first keeps a second call to Start from stacking duplicate handlers on
                // the same button.
                aircraftSelectButtons[i].onClick.RemoveAllListeners();
                aircraftSelectButtons[i].onClick.AddListener(() =>
                {
                    Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                    // The clicked button is taken from the EventSystem's selected object rather
                    // than the loop variable, then mapped back to its index by FindIndex.
                    var clickedButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform;
                    var clickedIndex = aircraftSelectButtons.FindIndex(c => c == clickedButton.GetComponent<Button>());
                    selectAircraftId = aircraftsIds[clickedIndex];
                    // Every button is reset to normal size and only the clicked one is enlarged to
                    // 1.1, so exactly one looks selected.
                    foreach (var item in aircraftSelectButtons)
                    {
                        item.transform.localScale = new Vector3(1f, 1f, 1);
                        if (clickedButton == item.transform)
                        {
                            item.transform.localScale = new Vector3(1.1f, 1.1f, 1);
                        }
                    }

                    // 更新飞机模型和信息([天蝎S款]为隐藏款,虽然可选，但是没有描述，固不做处理)
                    foreach (Transform child in skinModel)
                    {
                        // Clears every previous preview model under skinModel so that only the
                        // newly chosen model stays.
                        UnityEngine.Object.Destroy(child.gameObject);
                    }
                    UnityEngine.Object.Instantiate(aircraftInfos[clickedIndex].model, skinModel);
                    girlImage.sprite = aircraftInfos[clickedIndex].girl;
                    descriptionText.text = aircraftInfos[clickedIndex].Description;
                    LANVAZAUtil.SetAircraftProperty(propertyInfoImage, selectAircraftId);
                    for (int j = 0; j < propertyObjects.Length; j++)
                    {
                        int value = aircraftInfos[clickedIndex].PropertyValue[j];
                        propertyObjects[j].transform.Find("Value").GetComponent<Text>().text = value.ToString();
                        propertyObjects[j].GetComponent<Slider>().value = value / 300f;
                    }
                });
                #endregion

                #region 初始化选中效果
                // Runs once during the first iteration, right after entry 0 is added, so the
                // screen opens with the first aircraft shown and selected without a click.
                if (i == 0)
                {
                    aircraftSelectButtons[0].transform.localScale = new Vector3(1.1f, 1.1f, 1);
                    selectAircraftId = aircraftsIds[0];
                    girlImage.sprite = aircraftInfos[0].girl;
                    UnityEngine.Object.Instantiate(aircraftInfos[0].model, skinModel);
                    descriptionText.text = aircraftInfos[0].Description;
                    LANVAZAUtil.SetAircraftProperty(propertyInfoImage, selectAircraftId);
                    for (int j = 0; j < propertyObjects.Length; j++)
                    {
                        int value = aircraftInfos[0].PropertyValue[j];
                        propertyObjects[j].transform.Find("Value").GetComponent<Text>().text = value.ToString();
                        propertyObjects[j].GetComponent<Slider>().value = value / 300f;
                    }
                }
                #endregion
            }
        }

        void InitFunctionButtonListener(CustomView view)
        {

            // 绑定返回按钮的监听事件
            Button backButton = view.transform.Find("Top/Back").GetComponent<Button>();
            backButton.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                Singleton<UIManager>.Instance.CloseUI(view.name, true);
            });

            // 确认创建按钮监听事件
            Button confirmButton = view.transform.Find("Bottom/ConfirmButton").GetComponent<Button>();
            confirmButton.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                // Only an exactly empty string is caught here; a name made only of spaces goes on
                // to the later checks.
                if (nickNameInput.text == String.Empty)
                {
                    Singleton<UIManager>.Instance.OpenMessageBox("请输入昵称",
                        "确定", Singleton<UIManager>.Instance.CloseMessageBox);
                }
                else
                {
                    var signUpNickName = nickNameInput.text;
                    //检测英文和中文是否被合法过滤
                    if (LANVAZAUtil.Exists(SingletonPtr<ConfigData>.Instance.lanvaza_forbidden_words, c => signUpNickName.Contains(c.word)))
                    {
                        Singleton<UIManager>.Instance.OpenMessageBox("名字不合法，请重新输入",
                        "关闭", Singleton<UIManager>.Instance.CloseMessageBox);
                        return;
                    }

                    // Uses the weighted length, so the limit allows 12 ASCII characters or 6
                    // characters above code 127.
                    if (NameLength(signUpNickName) > 12)
                    {
                        Singleton<UIManager>.Instance.OpenMessageBox("名字大于12个字符，请重新输入",
                        "关闭", Singleton<UIManager>.Instance.CloseMessageBox);
                        return;
                    }

                    // Bot names must match exactly, unlike the substring test for forbidden words.
                    if (LANVAZAUtil.Exists(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_ai_robots, c => c.name == signUpNickName))
                    {
                        Singleton<UIManager>.Instance.OpenMessageBox("昵称已存在，请重新输入",
                        "关闭", Singleton<UIManager>.Instance.CloseMessageBox);
                        return;
                    }

                    // Reached only after all three checks pass; each failure shows its message box
                    // and returns before sending.
                    TcpSendMsgFunc.SendPlayerCreate(signUpNickName, selectAircraftId);
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    // The analytics payload carries only the local sign-up time under the key
                    // "sign up".
                    data.Add("sign up", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    TalkingDataGA.OnEvent("version_1.0", data);
                }
            });

            // 随机名字按钮监听事件
            Button randomNameButton = view.transform.Find("Bottom/RandomName").GetComponent<Button>();
            randomNameButton.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                // Draws from the same shared _rnd as the name that fills the field when the screen
                // opens.
                nickNameInput.text = LANVAZAUtil.GetRandomName(_rnd);
            });
        }

        void SetUIElement(CustomView view)
        {
            nickNameInput = view.transform.Find("Bottom/InputField").GetComponent<InputField>();
            skinModel = view.transform.Find("Center/Model");
            previewSpine = view.transform.Find("Center/Model/aircraft").GetComponent<Image>();
            girlImage = view.transform.Find("Bottom/Girl").GetComponent<Image>();
            descriptionText = view.transform.Find("Bottom/Description/descriptionText").GetComponent<Text>();
            propertyInfoImage = view.transform.Find("Center/Property/info_tu/info").GetComponent<Image>();

            aircraftSelectButtons = new List<Button>();
            for (int i = 0; i < aircraftsIds.Length; i++)
            {
                aircraftSelectButtons.Add(view.transform.Find("Center/Aircrafts/aircraft" + i).GetComponent<Button>());
            }

            propertyObjects[(int)SignUpAircraftInfo.property_value_type.hp] = view.transform.Find("Center/Property/info/Hp").gameObject;
            propertyObjects[(int)SignUpAircraftInfo.property_value_type.att] = view.transform.Find("Center/Property/info/Attack").gameObject;
            propertyObjects[(int)SignUpAircraftInfo.property_value_type.spe] = view.transform.Find("Center/Property/info/Speed").gameObject;
            propertyObjects[(int)SignUpAircraftInfo.property_value_type.crit] = view.transform.Find("Center/Property/info/CriticalStrike").gameObject;
            propertyObjects[(int)SignUpAircraftInfo.property_value_type.def] = view.transform.Find("Center/Property/info/Defense").gameObject;

            // Prefills the field so the player can confirm without typing a name.
            nickNameInput.text = LANVAZAUtil.GetRandomName(_rnd);
        }

        /// <summary>
        /// Counts characters above code 127 as two and all others as one; for example "飞机ab" gives
        /// 2+2+1+1 = 6. Each UTF-16 code unit is counted, so a surrogate pair counts as 4.
        /// </summary>
        private int NameLength(string name)
        {
            int length = 0;
            for (int i = 0; i < name.Length; i++)
            {
                if (name[i] > 127)
                {
                    length += 2;
                }
                else
                {
                    length += 1;
                }
            }
            return length;
        }
    }
}
