/*
 * Builds the client-to-server messages. Each c2s_ class sets pk and action in its constructor and
 * declares its payload as public fields. Encode serialises the object with Unity's JsonUtility and
 * places those fields under args next to name and action. It then encrypts the result with XXTEA
 * and adds a two-byte big-endian length prefix. When a send fails, one reconnect is tried before
 * the error is reported. The heartbeat message replaces both the JSON shape and the socket
 * callbacks.
 */
using System;

namespace LANVAZA
{
	public class TcpSendMsgLANVAZA : GameFramework.TcpSendMsg
	{
		/// <summary>
		/// pk becomes the JSON name and action the JSON action. Both are protected, so JsonUtility,
		/// which serialises public fields, leaves them out of args.
		/// </summary>
		protected string pk;
		protected string action;
		/// <summary>
		/// FORMAT0 has no args, for example {"name":"player","action":"profile"}. FORMAT1 puts its
		/// third argument inside a brace it opens itself and then closes the outer object.
		/// </summary>
		protected const string FORMAT0 = "{{\"name\":\"{0}\",\"action\":\"{1}\"}}";
		protected const string FORMAT1 = "{{\"name\":\"{0}\",\"action\":\"{1}\",\"args\":{{{2}}}";
		public TcpSendMsgLANVAZA ()
		{
		}

		/// <summary>
		/// Splits the runtime class name on underscores: c2s_player_profile gives pk "player" and
		/// action "profile".
		/// </summary>
		protected void InitBaseArgs()
		{
			string[] names = this.GetType().Name.Split('_');
			if (names.Length > 1)
			{
				pk = names[1];
			}

			if (names.Length > 2)
			{
				action = names[2];
			}
		}

		/// <summary>
		/// Packet layout is two length bytes followed by the encrypted bytes. Example: 300
		/// encrypted bytes give len 0x012C. GetBytes returns 2C 01 on a little-endian host, and the
		/// reversal yields 01 2C, the big-endian order.
		/// </summary>
		public override bool Encode ()
		{
			string jsonStr = ToJson();
			byte[] bytes = Xxtea.XXTEA.Encrypt(jsonStr, "TEA_KEY_PLACEHOLDER");
			// The length is stored as a ushort, and the packet is two bytes longer than the
			// encrypted data.
			ushort len = (ushort)bytes.Length;
			base.Packet = new byte[len + 2];
			byte[] lenBytes = BitConverter.GetBytes(len);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(lenBytes);
			}

			Array.Copy(lenBytes, 0, base.Packet, 0, 2);
			Array.Copy(bytes, 0, base.Packet, 2, len);
			return true;
		}

		protected virtual string ToJson() {
            // JsonUtility returns {} when the object has no serialisable public fields, which
            // selects FORMAT0.
            string jsonStr = UnityEngine.JsonUtility.ToJson(this);
            if (string.IsNullOrEmpty (jsonStr) || jsonStr == "{}") {
				jsonStr = string.Format (FORMAT0, pk, action);
			} else {
				// Drops the leading brace because FORMAT1 supplies it. Example: c2s_chat_world
				// with content "hi" gives {"content":"hi"}, then "content":"hi"}, then
				// {"name":"chat","action":"world","args":{"content":"hi"}}.
				jsonStr = jsonStr.Remove (0, 1);
				jsonStr = string.Format (FORMAT1, pk, action, jsonStr);
			}

			return jsonStr;
		}

		/// <summary>
		/// The error is reported and passed to the base handler only when TryReconnect returns
		/// false.
		/// </summary>
		public override void SocketErrorInvoke(UnitySocket.TcpSocketUserToken userToken, System.Net.Sockets.SocketError socketError)
		{
			UnitySocket.TcpSocketInvokeElement e = NetInvokeFunc.GetReconnectGameServiceInvokeElement ();
			if (!GameFramework.Singleton<GameFramework.TcpSocketManager>.Instance.TryReconnect (userToken, e, 1)) {
				NetInvokeFunc.ConnectGameServiceError(socketError);
				base.SocketErrorInvoke (userToken, socketError);
			}
		}
	}

	public class c2s_tfare_room_end_loading : TcpSendMsgLANVAZA
	{
		public c2s_tfare_room_end_loading ()
		{
			pk = "tfare_room";
			action = "end_loading";
		}
	}

	public class c2s_tfare_room_get_in_room : TcpSendMsgLANVAZA
	{
		public c2s_tfare_room_get_in_room ()
		{
			pk = "tfare_room";
			action = "get_in_room";
		}
	}

	public class c2s_tfare_room_get_out_room : TcpSendMsgLANVAZA
	{
		public c2s_tfare_room_get_out_room ()
		{
			pk = "tfare_room";
			action = "get_out_room";
		}
	}

	public class c2s_tfare_room_loading_progress : TcpSendMsgLANVAZA
	{
		public c2s_tfare_room_loading_progress ()
		{
			pk = "tfare_room";
			action = "loading_progress";
		}
	}

	public class c2s_tfare_room_result : TcpSendMsgLANVAZA
	{
		public TeamFightResult[] result_info;

		public c2s_tfare_room_result ()
		{
			pk = "tfare_room";
			action = "result";
		}
	}

	public class c2s_activity_get_award : TcpSendMsgLANVAZA
	{
		public int acId;
		public int awardId;

		public c2s_activity_get_award ()
		{
			pk = "activity";
			action = "get_award";
		}
	}

	public class c2s_activity_profile : TcpSendMsgLANVAZA
	{
		public c2s_activity_profile ()
		{
			pk = "activity";
			action = "profile";
		}
	}

	public class c2s_aircraft_bullet : TcpSendMsgLANVAZA
	{
		public c2s_aircraft_bullet ()
		{
			pk = "aircraft";
			action = "bullet";
		}
	}

	public class c2s_aircraft_buy_aircraft : TcpSendMsgLANVAZA
	{
		public int aircraft_id;

		public c2s_aircraft_buy_aircraft ()
		{
			pk = "aircraft";
			action = "buy_aircraft";
		}
	}

	public class c2s_aircraft_buy_bullet : TcpSendMsgLANVAZA
	{
		public int bullet_id;

		public c2s_aircraft_buy_bullet ()
		{
			pk = "aircraft";
			action = "buy_bullet";
		}
	}

	public class c2s_aircraft_buy_skin : TcpSendMsgLANVAZA
	{
		public int skin_id;

		public c2s_aircraft_buy_skin ()
		{
			pk = "aircraft";
			action = "buy_skin";
		}
	}

	public class c2s_aircraft_profile : TcpSendMsgLANVAZA
	{
		public c2s_aircraft_profile ()
		{
			pk = "aircraft";
			action = "profile";
		}
	}

	public class c2s_aircraft_skin : TcpSendMsgLANVAZA
	{
		public c2s_aircraft_skin ()
		{
			pk = "aircraft";
			action = "skin";
		}
	}

	public class c2s_aircraft_use_aircraft : TcpSendMsgLANVAZA
	{
		public int aircraft_id;

		public c2s_aircraft_use_aircraft ()
		{
			pk = "aircraft";
			action = "use_aircraft";
		}
	}

	public class c2s_aircraft_use_bullet : TcpSendMsgLANVAZA
	{
		public int aircraft_id;
		public int bullet_id;

		public c2s_aircraft_use_bullet ()
		{
			pk = "aircraft";
			action = "use_bullet";
		}
	}

	public class c2s_aircraft_use_skin : TcpSendMsgLANVAZA
	{
		public int aircraft_id;
		public int skin_id;

		public c2s_aircraft_use_skin ()
		{
			pk = "aircraft";
			action = "use_skin";
		}
	}

	public class c2s_chaos_room_end_loading : TcpSendMsgLANVAZA
	{
		public c2s_chaos_room_end_loading ()
		{
			pk = "chaos_room";
			action = "end_loading";
		}
	}

	public class c2s_chaos_room_get_in : TcpSendMsgLANVAZA
	{
		public c2s_chaos_room_get_in ()
		{
			pk = "chaos_room";
			action = "get_in";
		}
	}

	public class c2s_chaos_room_get_out : TcpSendMsgLANVAZA
	{
		public c2s_chaos_room_get_out ()
		{
			pk = "chaos_room";
			action = "get_out";
		}
	}

	/// <summary>
	/// JsonUtility includes nested custom classes such as ChaosFightResult only when they are
	/// marked Serializable, which is why the payload element types below carry this attribute.
	/// </summary>
	[System.Serializable]
	public class c2s_chaos_room_result : TcpSendMsgLANVAZA
	{
		public ChaosFightResult[] result_info;

		public c2s_chaos_room_result ()
		{
			pk = "chaos_room";
			action = "result";
		}
	}

	[System.Serializable]
	public class ChaosFightResult
	{
		public int seat_id;
		public int gold;
		public int rank;
		public int kill_count;

		public ChaosFightResult ()
		{
		}
	}

	public class c2s_chat_room : TcpSendMsgLANVAZA
	{
		public string content;

		public c2s_chat_room ()
		{
			pk = "chat";
			action = "room";
		}
	}

	public class c2s_chat_world : TcpSendMsgLANVAZA
	{
		public string content;

		public c2s_chat_world ()
		{
			pk = "chat";
			action = "world";
		}
	}

	public class c2s_fight_point : TcpSendMsgLANVAZA
	{
		public int step_seq_id;
		/// <summary>
		/// JsonUtility writes this List as a JSON array of FightPoint objects.
		/// </summary>
		public System.Collections.Generic.List<FightPoint> points;

		public c2s_fight_point ()
		{
			pk = "fight";
			action = "point";
		}
	}

	[System.Serializable]
	public class FightPoint
	{
		public int seat_id;
		public int[] info;

		public FightPoint ()
		{
		}
	}

	public class c2s_fight_step : TcpSendMsgLANVAZA
	{
		public StepSendOperation op;

		public c2s_fight_step ()
		{
			pk = "fight";
			action = "step";
			// Created here so that a step message always serialises an op object, even if the
			// caller only sets its fields.
			op = new StepSendOperation();
		}
	}

	[System.Serializable]
	public class StepSendOperation
	{
		public int seat_id;
		public int x;
		public int y;
		public int attack;
		public int speedup;
		public int skill;

		public StepSendOperation ()
		{
		}
	}

	public class c2s_heartbeat : TcpSendMsgLANVAZA
	{
		/// <summary>
		/// The heartbeat leaves pk and action unset and sends only this field.
		/// </summary>
		public string name;

		public c2s_heartbeat ()
		{
			name = "heartbeat";
		}

		/// <summary>
		/// Skips the name/action/args wrapping, so the JSON is just {"name":"heartbeat"}. The
		/// receive factory discards payloads with that name.
		/// </summary>
		protected override string ToJson()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}

		/// <summary>
		/// A completed heartbeat send counts as a completed reconnect to the game service.
		/// </summary>
		public override void SocketCompletedInvoke(UnitySocket.TcpSocketUserToken userToken)
		{
			NetInvokeFunc.ReconnectGameServiceCompleted ();
		}

		/// <summary>
		/// Reports the error directly, with no reconnect attempt and no call to the base handler.
		/// </summary>
		public override void SocketErrorInvoke(UnitySocket.TcpSocketUserToken userToken, System.Net.Sockets.SocketError socketError)
		{
			NetInvokeFunc.ConnectGameServiceError(socketError);
		}
	}

	public class c2s_item_profile : TcpSendMsgLANVAZA
	{
		public c2s_item_profile ()
		{
			pk = "item";
			action = "profile";
		}
	}

	public class c2s_login_handshake : TcpSendMsgLANVAZA
	{
		public string uuid;
		public string access_token;
		public string account_name;

		public c2s_login_handshake ()
		{
			pk = "login";
			action = "handshake";
		}
	}

	public class c2s_player_change_avatar : TcpSendMsgLANVAZA
	{
		public int avatar_id;

		public c2s_player_change_avatar ()
		{
			pk = "player";
			action = "change_avatar";
		}
	}

	public class c2s_player_change_nickname : TcpSendMsgLANVAZA
	{
		public string nickname;

		public c2s_player_change_nickname ()
		{
			pk = "player";
			action = "change_nickname";
		}
	}

	public class c2s_player_create : TcpSendMsgLANVAZA
	{
		public string uuid;
		public string nickname;
		public int aircraft_id;

		public c2s_player_create ()
		{
			pk = "player";
			action = "create";
		}
	}

	public class c2s_player_profile : TcpSendMsgLANVAZA
	{
		public c2s_player_profile ()
		{
			pk = "player";
			action = "profile";
		}
	}

	public class c2s_shop_shop_buy_coin : TcpSendMsgLANVAZA
	{
		public int goods_id;

		public c2s_shop_shop_buy_coin ()
		{
			pk = "shop";
			action = "shop_buy_coin";
		}
	}

	public class c2s_task_award : TcpSendMsgLANVAZA
	{
		public int task_id;

		public c2s_task_award ()
		{
			pk = "task";
			action = "award";
		}
	}

	public class c2s_task_profile : TcpSendMsgLANVAZA
	{
		public c2s_task_profile ()
		{
			pk = "task";
			action = "profile";
		}
	}

	public class c2s_team_room_comfirm : TcpSendMsgLANVAZA
	{
		/// <summary>
		/// JsonUtility serialises this bool as true or false under the same field name.
		/// </summary>
		public bool is_comfirm;

		public c2s_team_room_comfirm ()
		{
			pk = "team_room";
			action = "comfirm";
		}
	}

	public class c2s_team_room_end_loading : TcpSendMsgLANVAZA
	{
		public c2s_team_room_end_loading ()
		{
			pk = "team_room";
			action = "end_loading";
		}
	}

	public class c2s_team_room_get_in_wait_room : TcpSendMsgLANVAZA
	{
		public c2s_team_room_get_in_wait_room ()
		{
			pk = "team_room";
			action = "get_in_wait_room";
		}
	}

	public class c2s_team_room_get_out_wait_room : TcpSendMsgLANVAZA
	{
		public c2s_team_room_get_out_wait_room ()
		{
			pk = "team_room";
			action = "get_out_wait_room";
		}
	}

	public class c2s_team_room_loading_progress : TcpSendMsgLANVAZA
	{
		public int progress;

		public c2s_team_room_loading_progress ()
		{
			pk = "team_room";
			action = "loading_progress";
		}
	}

	[System.Serializable]
	public class c2s_team_room_result : TcpSendMsgLANVAZA
	{
		public TeamFightResult[] result_info;

		public c2s_team_room_result ()
		{
			pk = "team_room";
			action = "result";
		}
	}

	[System.Serializable]
	public class TeamFightResult
	{
		public int seat_id;
		public int kill_count;
		public int score;
		public bool is_murderer;
		public bool is_mvp;
		public bool is_win;

		public TeamFightResult ()
		{
		}
	}

	public class c2s_wing_plane_buy_wing_plane : TcpSendMsgLANVAZA
	{
		/// <summary>
		/// Each wing plane request carries only the plane id; the action set in the constructor
		/// tells them apart.
		/// </summary>
		public int wing_plane_id;

		public c2s_wing_plane_buy_wing_plane ()
		{
			pk = "wing_plane";
			action = "buy_wing_plane";
		}
	}

	public class c2s_wing_plane_unuse_wing_plane : TcpSendMsgLANVAZA
	{
		public int wing_plane_id;

		public c2s_wing_plane_unuse_wing_plane ()
		{
			pk = "wing_plane";
			action = "unuse_wing_plane";
		}
	}

	public class c2s_wing_plane_use_wing_plane : TcpSendMsgLANVAZA
	{
		public int wing_plane_id;

		public c2s_wing_plane_use_wing_plane ()
		{
			pk = "wing_plane";
			action = "use_wing_plane";
		}
	}

	public class c2s_wing_plane_wing_plane_levelup : TcpSendMsgLANVAZA
	{
		public int wing_plane_id;

		public c2s_wing_plane_wing_plane_levelup ()
		{
			pk = "wing_plane";
			action = "wing_plane_levelup";
		}
	}
}
