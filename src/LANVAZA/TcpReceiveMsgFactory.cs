/*
 * Turns encrypted server packets into typed message objects and defines the server-to-client
 * message classes that act on them. Build decrypts the bytes with XXTEA into a JSON string.
 * TcpReceiveMsgWrap then pulls out the top-level name, action and args values with a
 * character-by-character scanner. Build resolves a class named LANVAZA.s2c_ plus name, and plus
 * _action when present, by reflection, and fills its public fields from args with Unity's
 * JsonUtility. Each s2c_ class applies its fields in ProcessAction, writing to shared game data,
 * profile singletons, the UI manager, facade message commands or the game state manager.
 * Heartbeats, unknown names and unparsable args give null instead of a message.
 */
using System;
using System.Collections.Generic;

namespace LANVAZA
{
    /// <summary>
    /// Implements the framework's receive factory. Build returns null for every packet that should
    /// not become a message object.
    /// </summary>
    public class TcpReceiveMsgFactory : GameFramework.ITcpReceiveMsgFactory
    {
        public TcpReceiveMsgFactory ()
        {
        }

        /// <summary>
        /// Example: a payload with name "tfare_room" and action "result" resolves to
        /// LANVAZA.s2c_tfare_room_result. With name "activity" and an empty action, the type name
        /// would be LANVAZA.s2c_activity.
        /// </summary>
        public GameFramework.TcpReceiveMsg Build (byte[] bytes)
        {
            GameFramework.TcpReceiveMsg outMsg;
            // Uses the same fixed key that TcpSendMsgLANVAZA.Encode encrypts with, so both
            // directions share one key. No length prefix is stripped here; bytes are decrypted as
            // handed in.
            string jsonStr = Xxtea.XXTEA.DecryptToString(bytes, "TEA_KEY_PLACEHOLDER");
            TcpReceiveMsgWrap wrap = new TcpReceiveMsgWrap();
            wrap.Parse(jsonStr);
            // Heartbeat replies and payloads without a name are dropped before any reflection
            // takes place.
            if (string.IsNullOrEmpty(wrap.name) || wrap.name == "heartbeat")
            {
                return null;
            }

            var strBuilder = new System.Text.StringBuilder("LANVAZA.s2c_");
            strBuilder.Append(wrap.name);
            if (!string.IsNullOrEmpty(wrap.action))
            {
                strBuilder.Append('_');
                strBuilder.Append(wrap.action);
            }

            // Type.GetType with a namespace-qualified name and no assembly name searches only the
            // calling assembly and mscorlib, so message classes must live beside this factory.
            var msgType = Type.GetType(strBuilder.ToString());
            // IsSubclassOf limits reflection to classes deriving from TcpReceiveMsgLANVAZA. The
            // base class itself is rejected, because IsSubclassOf is false for the same type.
            if (msgType == null || !msgType.IsSubclassOf(typeof(TcpReceiveMsgLANVAZA)))
            {
                return null;
            }
            else
            {
                object msgObject;
                // args always reaches here as a whole JSON object, since the wrap re-wraps
                // non-object values as {"args":...}. JsonUtility can therefore map it onto the
                // public fields of the resolved class; s2c_aircraft_bullet gets its int[] args
                // this way.
                if (!string.IsNullOrEmpty(wrap.args))
                {
                    msgObject = UnityEngine.JsonUtility.FromJson(wrap.args, msgType);
                    if (msgObject == null)
                    {
                        return null;
                    }

                    outMsg = msgObject as TcpReceiveMsgLANVAZA;
                }
                else
                {
                    // Without args the message comes from its parameterless constructor and keeps
                    // field defaults such as 0, false and null.
                    msgObject = Activator.CreateInstance(msgType);
                    outMsg = msgObject as TcpReceiveMsgLANVAZA;
                }
            }

            return outMsg;
        }

        /// <summary>
        /// Reads only the top level of a JSON object instead of parsing it fully. A quoted key is
        /// collected first. The next quote, brace or bracket then opens a value, which is gathered
        /// until its matching closer. Only the values of args, name and action are stored; values
        /// of other keys are read and thrown away.
        /// </summary>
        public class TcpReceiveMsgWrap
        {
            /// <summary>
            /// Order matters here: Parse treats every state from ArgsValueBeign onward as being
            /// inside a value, so any new value state must be placed after ArgsValueBeign.
            /// </summary>
            enum ReadState
            {
                None,
                KeyBeign,
                KeyEnd,
                ArgsValueBeign,
                NameValueBeign,
                ActionValueBeign,
                OtherValueBeign,
            }

            public string args;
            public string name;
            public string action;
            /// <summary>
            /// Last result of reader.Read: a character code, or -1 at end of input.
            /// </summary>
            int code;
            /// <summary>
            /// Counts captured args, name and action values. Parse stops once it exceeds 2, which
            /// is after three captures.
            /// </summary>
            int doCount;
            /// <summary>
            /// Opening character of the current value. The matching closer is chosen from it.
            /// </summary>
            char valueBeginChar;
            /// <summary>
            /// Depth of further openers of the same kind inside the current value. Example: for the
            /// args value {"a":{"b":1}}, the inner { raises it to 1, the first } lowers it back to
            /// 0 and is kept as text, and the second } ends the value.
            /// </summary>
            int valueBeginCharCount;
            ReadState readState;
            System.IO.StringReader reader;
            System.Text.StringBuilder builder;
            
            public TcpReceiveMsgWrap()
            {

            }

            /// <summary>
            /// Called for each character after a key's closing quote. Characters other than a
            /// quote, { or [, such as the colon and spaces, change nothing. name and action are
            /// captured only when their value is a string, while args accepts all three openers.
            /// The builder, which still holds the key text, is cleared so it can collect the value.
            /// The opener itself is not stored in the builder.
            /// </summary>
            bool CheckValueBegin(char c)
            {
                if (c == '"' || c == '{' || c == '[')
                {
                    string key = builder.ToString();
                    if (key == "args")
                    {
                        readState = ReadState.ArgsValueBeign;
                    }
                    else if (key == "name" && c == '"')
                    {
                        readState = ReadState.NameValueBeign;
                    }
                    else if (key == "action" && c == '"')
                    {
                        readState = ReadState.ActionValueBeign;
                    }
                    else
                    {
                        readState = ReadState.OtherValueBeign;
                    }

                    builder.Length = 0;
                    valueBeginChar = c;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns true when c closes the current value and the value has been stored. On
            /// false, Parse appends c to the builder, so inner closers of nested values end up in
            /// the text. For quoted values the opener equals the closer, so the first quote after
            /// the opening one always ends the value.
            /// </summary>
            bool CheckValueEnd(char c)
            {
                if ((valueBeginChar == '"' && c == '"')
                    || (valueBeginChar == '{' && c == '}')
                    || (valueBeginChar == '[' && c == ']'))
                {
                    if (valueBeginCharCount > 0)
                    {
                        valueBeginCharCount -= 1;
                        return false;
                    }

                    switch (readState)
                    {
                        case ReadState.ArgsValueBeign:
                            // The outer opener and closer were never added to the builder, so they
                            // are put back here. An object keeps its own braces. A string or array
                            // is wrapped so JsonUtility can map it to a field named args. Example:
                            // [1,2] is collected as 1,2 and becomes {"args":[1,2]}; "abc" becomes
                            // {"args":"abc"}.
                            if (valueBeginChar == '{')
                            {
                                builder.Insert(0, valueBeginChar);
                                builder.Append(c);
                            }
                            else
                            {
                                builder.Insert(0, string.Format("{{\"args\":{0}", valueBeginChar));
                                builder.Append(string.Format("{0}}}", c));
                            }

                            args = builder.ToString();
                            doCount += 1;
                            break;
                        case ReadState.NameValueBeign:
                            name = builder.ToString();
                            doCount += 1;
                            break;
                        case ReadState.ActionValueBeign:
                            action = builder.ToString();
                            doCount += 1;
                            break;
                        default:
                            break;
                    }

                    // Going back to None makes Parse look for the opening quote of the next key.
                    readState = ReadState.None;
                    builder.Length = 0;
                    return true;
                }
                else
                {
                    if (valueBeginChar == c)
                    {
                        valueBeginCharCount += 1;
                    }
                }

                return false;
            }

            /// <summary>
            /// 仅用于解析键值对结构
            /// </summary>
            public void Parse(string jsonStr)
            {
                // Parse fills args, name and action in place. Fields whose keys never appear stay
                // null, which Build reads as an unnamed or argument-less message.
                readState = ReadState.None;
                reader = new System.IO.StringReader(jsonStr);
                builder = new System.Text.StringBuilder();
                while (true)
                {
                    // Stops early once all three wanted values are captured; the rest of the input
                    // is not scanned.
                    if (doCount > 2)
                    {
                        break;
                    }

                    code = reader.Read();
                    if (code == -1)
                    {
                        break;
                    }

                    // Between entries, including the outer brace and commas, only a quote matters,
                    // because it starts a key.
                    if (readState == ReadState.None)
                    {
                        if (Convert.ToChar(code) == '"')
                        {
                            readState = ReadState.KeyBeign;
                        }
                        continue;
                    }
                    else if (readState == ReadState.KeyBeign)
                    {
                        // Key characters are collected until the closing quote. The key text stays
                        // in the builder for CheckValueBegin to compare.
                        if (Convert.ToChar(code) == '"')
                        {
                            readState = ReadState.KeyEnd;
                        }
                        else
                        {
                            builder.Append(System.Convert.ToChar(code));
                        }
                        continue;
                    }
                    else if (readState == ReadState.KeyEnd)
                    {
                        // The return value is not needed, because the state changes only when an
                        // opener appears.
                        CheckValueBegin(Convert.ToChar(code));
                        continue;
                    }
                    else if (readState >= ReadState.ArgsValueBeign)
                    {
                        if (!CheckValueEnd(Convert.ToChar(code)))
                        {
                            builder.Append(System.Convert.ToChar(code));
                        }
                        continue;
                    }
                }

                reader.Dispose ();
            }
        }
    }

    /// <summary>
    /// Base type required by Build; only its subclasses can be produced from a packet.
    /// </summary>
    public class TcpReceiveMsgLANVAZA : GameFramework.TcpReceiveMsg
    {
        public TcpReceiveMsgLANVAZA ()
        {
        }
    }

    /// <summary>
    /// Prepares a battle from the server's seat lists and seed, stores them in BattleStateData, and
    /// then requests the battle state.
    /// </summary>
    public class s2c_tfare_room_fight_info : TcpReceiveMsgLANVAZA
    {
        public PlayerFightInfo[] team1;
        public PlayerFightInfo[] team2;
        public int seed;

        public s2c_tfare_room_fight_info ()
        {
        }

        public override bool ProcessAction()
        {
            GameData.BattleStateData.BattleMode = BattleMode.Tfare;
            // One Random, seeded with the server seed, serves both loops in a fixed order (team1,
            // then team2). Given the same seed and seat lists, the AI setup calls therefore
            // receive the same random sequence in the same order.
            System.Random random = new System.Random(seed);
            // SetAIData works on this new list built from the config robot list, not on the config
            // list itself.
            var botList = new List<lanvaza_aircraft_ai_robot>(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_ai_robots);
            for (int i = 0; i < team1.Length; i++)
            {
                if(team1[i].is_ai)
                {
                    team1[i].SetAIData(random, botList);
                }

                // Faction numbers are 1 for team1 and 2 for team2, set before InitConfig runs.
                team1[i].Faction = 1;
                team1[i].InitConfig();
            }

            for (int j = 0; j < team2.Length; j++)
            {
                if (team2[j].is_ai)
                {
                    team2[j].SetAIData(random, botList);
                }

                team2[j].Faction = 2;
                team2[j].InitConfig();
            }

            // BattleSeats lists all team1 seats first and then all team2 seats.
            List<PlayerFightInfo> players = new List<PlayerFightInfo>();
            players.AddRange(team1);
            players.AddRange(team2);
            GameData.BattleStateData.BattleSeats = players.ToArray();
            GameData.BattleStateData.BattleSeed = seed;

            // The state change is requested last, after BattleSeats and BattleSeed are set.
            GameFramework.Singleton<GameFramework.GameStateManager>.Instance.SetNextState(typeof(GameState.GameStateBattle).Name);
            return true;
        }
    }

    public class s2c_tfare_room_get_in_room : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_tfare_room_get_in_room ()
        {
        }

        public override bool ProcessAction()
        {
            // Only code 200 opens the success panel; other codes are consumed silently.
            if (code == 200)
            {
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Success.prefab", false);
            }

            return true;
        }
    }

    public class s2c_tfare_room_get_out_room : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_tfare_room_get_out_room ()
        {
        }

        public override bool ProcessAction()
        {
            // Only code 200 closes the success panel opened by s2c_tfare_room_get_in_room.
            if (code == 200)
            {
                GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Success.prefab", true);
            }

            return true;
        }
    }

    public class s2c_tfare_room_loading_progress : TcpReceiveMsgLANVAZA
    {
        public int seat_id;
        public int progress;

        public s2c_tfare_room_loading_progress ()
        {
        }

        public override bool ProcessAction()
        {
            Facade.Instance.SendMessageCommand("UpdateLoadingProgress", seat_id, progress);
            return true;
        }
    }

    public class s2c_tfare_room_result : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_tfare_room_result ()
        {
        }

        public override bool ProcessAction()
        {
            // Codes 1 and 200 both report the result. Code 301 first shows a message box whose
            // single button closes it, then reports the result the same way. Other codes do
            // nothing.
            switch (code)
            {
                case 1:
                    Facade.Instance.SendMessageCommand("ReceiveFightResult", null);
                    break;
                case 200:
                    Facade.Instance.SendMessageCommand("ReceiveFightResult", null);
                    break;
                case 301:
                    GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenMessageBox("战斗中有外挂出现，此场对局作废", "确定", GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseMessageBox, string.Empty, null);
                    Facade.Instance.SendMessageCommand("ReceiveFightResult", null);
                    break;
                default:
                    break;
            }

            return true;
        }
    }

    public class s2c_tfare_room_tfare_activity_close : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_tfare_room_tfare_activity_close ()
        {
        }

        public override bool ProcessAction()
        {
            // Closes each of the two Tfare panels only if it is open, then hides the entry button
            // in every case.
            if (GameFramework.Singleton<GameFramework.UIManager>.Instance.HasOpen("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab"))
            {
                GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab", true);
            }

            if (GameFramework.Singleton<GameFramework.UIManager>.Instance.HasOpen("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Success.prefab"))
            {
                GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Success.prefab", true);
            }

            Facade.Instance.SendMessageCommand("HideTfareButton", null);
            return true;
        }
    }

    public class s2c_tfare_room_tfare_begin : TcpReceiveMsgLANVAZA
    {
        public int seat_id;

        public s2c_tfare_room_tfare_begin ()
        {
        }

        public override bool ProcessAction()
        {
            GameData.BattleStateData.SelfSeatId = seat_id;
            return true;
        }
    }

    public class s2c_tfare_room_tfare_fight_result : TcpReceiveMsgLANVAZA
    {
        public bool result;
        public int leftTeamNum;

        public s2c_tfare_room_tfare_fight_result ()
        {
        }

        public override bool ProcessAction()
        {
            // The result is relayed only while the Tfare report UI is open; otherwise it is
            // dropped. The last argument is 0, whereas s2c_tfare_room_tfare_result passes money in
            // that position.
            if (GameFramework.Singleton<GameFramework.UIManager>.Instance.HasOpen("Assets/LANVAZA/UI/Report/Resources/Report/UI_ReportTfareMode.prefab"))
            {
                Facade.Instance.SendMessageCommand("RefreshTfareResultData", result, leftTeamNum, 0);
            }
            return true;
        }
    }

    public class s2c_tfare_room_tfare_queue_notify : TcpReceiveMsgLANVAZA
    {
        public bool in_tfare;
        public int totalNum;
        public int curNum;
        public int totalTime;
        public int leftTime;

        public s2c_tfare_room_tfare_queue_notify ()
        {
        }

        public override bool ProcessAction()
        {
            // The prepare panel opens at most once per flag reset. It needs the main menu loaded,
            // the flag clear, the panel not already open, and the player not yet in Tfare. The
            // data refresh below is sent whether or not the panel opened.
            if (GameData.MainMenuStateData.loadingCompleted
                && !GameData.MainMenuStateData.isTfarePrepareUIOpen
                && !GameFramework.Singleton<GameFramework.UIManager>.Instance.HasOpen("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab")
                && !in_tfare
                )
            {
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab", false);
                GameData.MainMenuStateData.isTfarePrepareUIOpen = true;
            }

            Facade.Instance.SendMessageCommand("RefreshTfareData", totalNum, curNum, leftTime, totalTime);
            return true;
        }
    }

    public class s2c_tfare_room_tfare_result : TcpReceiveMsgLANVAZA
    {
        public int money;

        public s2c_tfare_room_tfare_result ()
        {
        }

        public override bool ProcessAction()
        {
            if (GameFramework.Singleton<GameFramework.UIManager>.Instance.HasOpen("Assets/LANVAZA/UI/Report/Resources/Report/UI_ReportTfareMode.prefab"))
            {
                // Reuses the fight-result command with the fixed values true and 1, and fills the
                // third argument with money.
                Facade.Instance.SendMessageCommand("RefreshTfareResultData", true, 1, money);
            }

            return true;
        }
    }

    [System.Serializable]
    public class s2c_activity_diamond : TcpReceiveMsgLANVAZA
    {
        public ProfileDayMoney day_diamond;
        public int consume_diamond;

        public s2c_activity_diamond ()
        {
        }

        public override bool ProcessAction()
        {
            // Updates are dropped while there is no profile player yet.
            if (SingletonPtr<ProfileData>.Instance.ProfilePlayer != null)
            {
                SingletonPtr<ProfileData>.Instance.ProfilePlayer.day_diamond = day_diamond;
                SingletonPtr<ProfileData>.Instance.ProfilePlayer.consume_diamond = consume_diamond;
            }

            return true;
        }
    }

    public class s2c_activity_get_award : TcpReceiveMsgLANVAZA
    {
        public int code;
        public int acId;
        public int awardId;

        public s2c_activity_get_award ()
        {
        }

        public override bool ProcessAction()
        {
            // Opens the award popup before sending the data for it, so the popup exists when
            // FillReceviedAwardData arrives. Only code 200 does this.
            if (code == 200)
            {
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_ReceviedAward.prefab", false);
                Facade.Instance.SendMessageCommand("FillReceviedAwardData", awardId);
            }
            return true;
        }
    }

    [System.Serializable]
    public class s2c_activity_profile : TcpReceiveMsgLANVAZA
    {
        public ActivityProfile[] aclist;

        public s2c_activity_profile ()
        {
        }

        public override bool ProcessAction()
        {
            // Replaces the whole activity list, which s2c_activity_update later edits entry by
            // entry.
            GameData.MainMenuStateData.ActivityProfiles = aclist;
            Facade.Instance.SendMessageCommand("RefreshCurView", null);
            return true;
        }
    }

    [System.Serializable]
    public class ActivityProfile
    {
        public int id;
        public int type;
        public bool open;
        public int month;
        public bool multiAward;
        public ActivityAwardData[] awardData;

        public ActivityProfile ()
        {
        }
    }

    [System.Serializable]
    public class ActivityAwardData
    {
        public int status;
        public int id;
        public int condition;
        public bool invalid;

        public ActivityAwardData ()
        {
        }
    }

    [System.Serializable]
    public class s2c_activity_recharge : TcpReceiveMsgLANVAZA
    {
        public ProfileDayMoney day_recharge;
        public int total_recharge;

        public s2c_activity_recharge ()
        {
        }

        public override bool ProcessAction()
        {
            if (SingletonPtr<ProfileData>.Instance.ProfilePlayer != null)
            {
                SingletonPtr<ProfileData>.Instance.ProfilePlayer.day_recharge = day_recharge;
                SingletonPtr<ProfileData>.Instance.ProfilePlayer.total_recharge = total_recharge;
            }

            return true;
        }
    }

    [System.Serializable]
    public class s2c_activity_update : TcpReceiveMsgLANVAZA
    {
        public ActivityProfile data;

        public s2c_activity_update ()
        {
        }

        public override bool ProcessAction()
        {
            // Replaces the entry whose id matches. An id that is not in the list is ignored rather
            // than appended, and no refresh is sent in that case.
            if (LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (c) => { return c.id == data.id; }))
            {
                int index = LANVAZAUtil.FindIndex<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (c) => { return c.id == data.id; });
                GameData.MainMenuStateData.ActivityProfiles[index] = data;
                Facade.Instance.SendMessageCommand("RefreshCurView", null);
            }

            return true;
        }
    }

    public class s2c_aircraft_bullet : TcpReceiveMsgLANVAZA
    {
        //记录已解锁的子弹列表
        public int[] args;

        public s2c_aircraft_bullet ()
        {
        }

        public override bool ProcessAction()
        {
            // A missing list makes ProcessAction return false and leaves ProfileBullet unchanged.
            if (args == null)
            {
                UnityEngine.Debug.Log("s2c_aircraft_bullet has no args : args == null");
                return false;
            }

            SingletonPtr<ProfileData>.Instance.ProfileBullet = args;
            // Moves from login to the main menu only when the profile reports complete
            // initialisation, so this message may arrive before other profile data and change
            // nothing.
            if (GameFramework.Singleton<GameFramework.GameStateManager>.Instance.CurrState.StateName == typeof(GameState.GameStateLogin).Name && SingletonPtr<ProfileData>.Instance.IsInitComplete())
            {
                GameFramework.Singleton<GameFramework.GameStateManager>.Instance.SetNextState(typeof(GameState.GameStateMainMenu).Name);
            }

            return true;
        }
    }

    public class s2c_aircraft_buy_aircraft : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_aircraft_buy_aircraft ()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    // A successful aircraft purchase also asks for a fresh aircraft profile. The
                    // bullet and skin purchases below only send UnlockSuccess.
                    TcpSendMsgFunc.SendAircraftProfile();
                    Facade.Instance.SendMessageCommand("UnlockSuccess", null);
                    break;
                default:
                    break;
            }
            return true;
        }
    }

    public class s2c_aircraft_buy_bullet : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_aircraft_buy_bullet ()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    Facade.Instance.SendMessageCommand("UnlockSuccess", null);
                    break;
                default:
                    break;
            }
            return true;
        }
    }

    public class s2c_aircraft_buy_skin : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_aircraft_buy_skin ()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    Facade.Instance.SendMessageCommand("UnlockSuccess", null);
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
