/*
 * Static wrappers that build each client-to-server message, fill its fields from the arguments and
 * pass it to TcpSocketManager.Instance. Every public method goes through SendTcpMsg, which
 * forwards an immediate flag. Only the login handshake and the aircraft action set that flag to
 * true; all other messages use the default false. SendGameProfile chains several profile requests
 * into one call. None of the methods waits for or reads a reply.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;
using CYNOVIA.CenterService;

namespace LANVAZA
{
    public class TcpSendMsgFunc
    {
        /// <summary>
        /// The single point where messages leave this class; immediate is passed on to the socket
        /// manager unchanged.
        /// </summary>
        private static void SendTcpMsg(TcpSendMsg tcpMsg, bool immediate = false) {
			TcpSocketManager.Instance.SendMessage(tcpMsg, immediate);
        }

        public static void SendLoginHandshake() {
            c2s_login_handshake param = new c2s_login_handshake();
            // Reads the token from the center service account data, so the account must be loaded
            // first. If AccountData or its data is null, this line throws before anything is sent.
            param.access_token = CenterService.Instance.AccountData.data.token;
            SendTcpMsg(param, true);
        }

        /// <summary>
        /// The chaos room join, leave and end-loading messages carry no fields; the message type
        /// alone identifies the request.
        /// </summary>
        public static void SendChaosRoomGetIn()
        {
            c2s_chaos_room_get_in param = new c2s_chaos_room_get_in();
            SendTcpMsg(param);
        }

        public static void SendChaosRoomGetOut()
        {
            c2s_chaos_room_get_out param = new c2s_chaos_room_get_out();
            SendTcpMsg(param);
        }

        public static void SendChaosRoomEndLoading()
        {
            c2s_chaos_room_end_loading param = new c2s_chaos_room_end_loading();
            SendTcpMsg(param);
        }

        /// <summary>
        /// The team waiting room join and leave messages also carry no fields.
        /// </summary>
        public static void SendTeamRoomGetInWaitingRoom()
        {
            c2s_team_room_get_in_wait_room param = new c2s_team_room_get_in_wait_room();
            SendTcpMsg(param);
        }

        public static void SendTeamRoomGetOutWaitingRoom()
        {
            c2s_team_room_get_out_wait_room param = new c2s_team_room_get_out_wait_room();
            SendTcpMsg(param);
        }

        /// <summary>
        /// Sends the player's yes or no answer in the is_comfirm field.
        /// </summary>
        public static void SendTeamRoomComfirm(bool isComfirm)
        {
            c2s_team_room_comfirm param = new c2s_team_room_comfirm();
            param.is_comfirm = isComfirm;
            SendTcpMsg(param);
        }

        /// <summary>
        /// progress is sent as given; no range check is done here.
        /// </summary>
        public static void SendTeamRoomLoadingProgress(int progress)
        {
            c2s_team_room_loading_progress param = new c2s_team_room_loading_progress();
            param.progress = progress;
            SendTcpMsg(param);
        }

        public static void SendTeamRoomEndLoading()
        {
            c2s_team_room_end_loading param = new c2s_team_room_end_loading();
            SendTcpMsg(param);
        }

        /// <summary>
        /// Copies the seat, position, attack, speed-up and skill input from the AircraftAction into
        /// the message's op object. That object must already exist once the message is constructed.
        /// </summary>
        public static void SendAircraftAction(AircraftAction aircraftAction)
        {
            c2s_fight_step c = new c2s_fight_step();
            c.op.seat_id = aircraftAction.PlayerID;
            c.op.x = aircraftAction.X;
            c.op.y = aircraftAction.Y;
            c.op.attack = aircraftAction.Attack;
            c.op.speedup = aircraftAction.SpeedUp;
            c.op.skill = aircraftAction.Skill;
            // Sent with immediate set to true, as the handshake is.
            SendTcpMsg(c, true);
        }

        /// <summary>
        /// stepId goes into step_seq_id, and the points list is stored by reference, not copied.
        /// </summary>
        public static void SendBattleFightPoint(int stepId, List<FightPoint> points)
        {
            c2s_fight_point c = new c2s_fight_point();
            c.step_seq_id = stepId;
            c.points = points;
            SendTcpMsg(c);
        }

        public static void SendPlayerProfile()
        {
            c2s_player_profile c = new c2s_player_profile();
            SendTcpMsg(c);
        }

        /// <summary>
        /// Sends the nickname and the chosen aircraft id in one request. Neither
        /// lanvaza_global.name_limit nor the forbidden word table is consulted here.
        /// </summary>
        public static void SendPlayerCreate(string nickname, int aircraftid)
        {
            c2s_player_create c = new c2s_player_create();
            c.nickname = nickname;
            c.aircraft_id = aircraftid;
            SendTcpMsg(c);
        }

        public static void SendItemProfile()
        {
            c2s_item_profile c = new c2s_item_profile();
            SendTcpMsg(c);
        }

        public static void SendAircraftProfile()
        {
            c2s_aircraft_profile c = new c2s_aircraft_profile();
            SendTcpMsg(c);
        }

        /// <summary>
        /// The buy and use aircraft requests each carry only the aircraft id.
        /// </summary>
        public static void SendAircraftBuyAircraft(int aircraftId)
        {
            c2s_aircraft_buy_aircraft c = new c2s_aircraft_buy_aircraft();
            c.aircraft_id = aircraftId;
            SendTcpMsg(c);
        }

        public static void SendAircraftUseAircraft(int aircraftId)
        {
            c2s_aircraft_use_aircraft c = new c2s_aircraft_use_aircraft();
            c.aircraft_id = aircraftId;
            SendTcpMsg(c);
        }

        /// <summary>
        /// The team result and both tfare result methods share the TeamFightResult array type, and
        /// each assigns the array by reference.
        /// </summary>
        public static void SendTeamResult(TeamFightResult[] playerRankScore)
        {
            c2s_team_room_result c = new c2s_team_room_result();
            c.result_info = playerRankScore;
            SendTcpMsg(c);
        }

        /// <summary>
        /// Builds the same c2s_tfare_room_result message as SendTfareRoomResult.
        /// </summary>
        public static void SendTfareResult(TeamFightResult[] playerRankScore)
        {
            c2s_tfare_room_result c = new c2s_tfare_room_result();
            c.result_info = playerRankScore;
            SendTcpMsg(c);
        }

        public static void SendChaosResult(ChaosFightResult[] args)
        {
            c2s_chaos_room_result c = new c2s_chaos_room_result();
            c.result_info = args;
            SendTcpMsg(c);
        }

        public static void SendAircraftSkin()
        {
            c2s_aircraft_skin c = new c2s_aircraft_skin();
            SendTcpMsg(c);
        }

        /// <summary>
        /// Needs both the aircraft id and the skin id, while SendAircraftBuySkin sends only the
        /// skin id.
        /// </summary>
        public static void SendAircraftUseSkin(int aircraft_id, int skin_id)
        {
            c2s_aircraft_use_skin c = new c2s_aircraft_use_skin();
            c.aircraft_id = aircraft_id;
            c.skin_id = skin_id;

            SendTcpMsg(c);
        }

        public static void SendAircraftBuySkin(int skin_id)
        {
            c2s_aircraft_buy_skin c = new c2s_aircraft_buy_skin();
            c.skin_id = skin_id;
            SendTcpMsg(c);
        }

        public static void SendAircraftBullet()
        {
            c2s_aircraft_bullet c = new c2s_aircraft_bullet();
            SendTcpMsg(c);
        }

        /// <summary>
        /// Needs both the aircraft id and the bullet id, while SendAircraftBuyBullet sends only the
        /// bullet id.
        /// </summary>
        public static void SendAircraftUseBullet(int aircraft, int bullet_id)
        {
            c2s_aircraft_use_bullet c = new c2s_aircraft_use_bullet();
            c.aircraft_id = aircraft;
            c.bullet_id = bullet_id;
            SendTcpMsg(c);
        }

        public static void SendAircraftBuyBullet(int bullet_id)
        {
            c2s_aircraft_buy_bullet c = new c2s_aircraft_buy_bullet();
            c.bullet_id = bullet_id;
            SendTcpMsg(c);
        }

        public static void SendTaskProfile()
        {
            c2s_task_profile c = new c2s_task_profile();
            SendTcpMsg(c);
        }

        public static void SendTaskAward(int taskId)
        {
            c2s_task_award c = new c2s_task_award();
            c.task_id = taskId;
            SendTcpMsg(c);
        }

        public static void SendPlayerChangeNickName(string nickname)
        {
            c2s_player_change_nickname c = new c2s_player_change_nickname();
            c.nickname = nickname;
            SendTcpMsg(c);
        }

        public static void SendPlayerChangeAvatar(int avatarId)
        {
            c2s_player_change_avatar c = new c2s_player_change_avatar();
            c.avatar_id = avatarId;
            SendTcpMsg(c);
        }

        public static void SendShopBuyCoin(int goodsId)
        {
            c2s_shop_shop_buy_coin c = new c2s_shop_shop_buy_coin();
            c.goods_id = goodsId;
            SendTcpMsg(c);
        }

        /// <summary>
        /// Chat content is sent as given; this method does no forbidden-word filtering.
        /// </summary>
        public static void SendChatRoom(string content)
        {
            c2s_chat_room c = new c2s_chat_room();
            c.content = content;
            SendTcpMsg(c);
        }

        public static void SendChatWorld(string content)
        {
            c2s_chat_world c = new c2s_chat_world();
            c.content = content;
            SendTcpMsg(c);
        }

        /// <summary>
        /// The wing plane buy, use, unuse and level-up requests each carry only the wing plane id.
        /// </summary>
        public static void SendBuyWingPlane(int wingPlaneId)
        {
            c2s_wing_plane_buy_wing_plane c = new c2s_wing_plane_buy_wing_plane();
            c.wing_plane_id = wingPlaneId;
            SendTcpMsg(c);
        }

        public static void SendUseWingPlane(int wingPlaneId)
        {
            c2s_wing_plane_use_wing_plane c = new c2s_wing_plane_use_wing_plane();
            c.wing_plane_id = wingPlaneId;
            SendTcpMsg(c);
        }

        public static void SendUnuseWingPlane(int wingPlaneId)
        {
            c2s_wing_plane_unuse_wing_plane c = new c2s_wing_plane_unuse_wing_plane();
            c.wing_plane_id = wingPlaneId;
            SendTcpMsg(c);
        }

        public static void SendWingPlaneLevelup(int wingPlaneId)
        {
            c2s_wing_plane_wing_plane_levelup c = new c2s_wing_plane_wing_plane_levelup();
            c.wing_plane_id = wingPlaneId;
            SendTcpMsg(c);
        }

        public static void SendTfareRoomGetInRoom()
        {
            c2s_tfare_room_get_in_room param = new c2s_tfare_room_get_in_room();
            SendTcpMsg(param);
        }

        public static void SendTfareRoomGetOutRoom()
        {
            c2s_tfare_room_get_out_room param = new c2s_tfare_room_get_out_room();
            SendTcpMsg(param);
        }

        public static void SendTfareRoomEndLoading()
        {
            c2s_tfare_room_end_loading param = new c2s_tfare_room_end_loading();
            SendTcpMsg(param);
        }

        public static void SendTfareRoomLoadingProgress()
        {
            c2s_tfare_room_loading_progress param = new c2s_tfare_room_loading_progress();
            SendTcpMsg(param);
        }

        public static void SendTfareRoomResult(TeamFightResult[] infos)
        {
            c2s_tfare_room_result c = new c2s_tfare_room_result();
            c.result_info = infos;
            SendTcpMsg(c);
        }

        public static void SendActivityGetAward(int acid, int awardId)
        {
            c2s_activity_get_award c = new c2s_activity_get_award();
            c.acId = acid;
            c.awardId = awardId;
            SendTcpMsg(c);
        }

        public static void SendActivityProfile()
        {
            c2s_activity_profile c = new c2s_activity_profile();
            SendTcpMsg(c);
        }

        /// <summary>
        /// Sends six profile requests back to back, all with the default non-immediate send, and
        /// returns without waiting for any reply.
        /// </summary>
        public static void SendGameProfile()
        {
            // 玩家信息
            TcpSendMsgFunc.SendPlayerProfile();
            // 道具信息
            TcpSendMsgFunc.SendItemProfile();
            // 机甲信息
            TcpSendMsgFunc.SendAircraftProfile();
            // 皮肤信息
            TcpSendMsgFunc.SendAircraftSkin();
            // 子弹信息
            TcpSendMsgFunc.SendAircraftBullet();
            // 星级任务信息
            TcpSendMsgFunc.SendTaskProfile();
        }

    }
}
