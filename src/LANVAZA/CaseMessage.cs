/*
 * Handles three server messages by overriding ProcessAction. Both begin-fight handlers act only on
 * code 200 outside reconnection: they close loading screens, send the lockstep start and
 * init-completed commands, store and join the room's voice channel, then log a timestamped
 * TalkingData event. The profile handler stores the player, sets the analytics account and may
 * leave login.
 */
using System;
using System.Collections.Generic;

namespace LANVAZA
{
	public class s2c_chaos_room_begin_fight : TcpReceiveMsgLANVAZA
	{
		public int code;
		public int room_id;

		public override bool ProcessAction()
		{
			// Any other code is ignored but still reported as handled by returning true.
			if (code == 200)
			{
				// During reconnection the start steps are skipped entirely, so no screen is closed
				// and no channel joined.
				if (GameData.BattleStateData.IsReconn)
				{
					return true;
				}
				
				GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading.prefab", true);
				Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START", null);
				Facade.Instance.SendMessageCommand("BattleInitCompleted", null);

				GameData.BattleStateData.GvoiceRoomId = room_id;
				GameFramework.Singleton<AgoraGamingManager>.Instance.JoinChannel(room_id.ToString());

				Dictionary<string, object> kv = new Dictionary<string, object>
				{
					{"chaos_fight",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}
				};
				TalkingDataGA.OnEvent("version_1.0", kv);
			}
			return true;
		}
	}

	public class s2c_player_profile : TcpReceiveMsgLANVAZA
	{
		// 请求的server角色信息
		public ProfilePlayer player;

		public override bool ProcessAction()
		{
			if (player == null)
			{
				UnityEngine.Debug.Log("s2c_player_profile has no args : args == null");
				// A message without player data returns false and leaves the stored profile
				// unchanged.
				return false;
			}

			SingletonPtr<ProfileData>.Instance.ProfilePlayer = player;

			if (SingletonPtr<ProfileData>.Instance.ProfilePlayer != null)
			{
				TDGAAccount.SetAccount(SingletonPtr<ProfileData>.Instance.ProfilePlayer.nickname);
			}

			// The move to the main menu happens only from the login state and only once
			// IsInitComplete reports true; otherwise the player is stored and the state stays as
			// it is.
			if (GameFramework.Singleton<GameFramework.GameStateManager>.Instance.CurrState.StateName == nameof(GameState.GameStateLogin))
			{
				if (SingletonPtr<ProfileData>.Instance.IsInitComplete())
				{
					GameFramework.Singleton<GameFramework.GameStateManager>.Instance.SetNextState(nameof(GameState.GameStateMainMenu));
				}
			}

			return true;
		}
	}

	public class s2c_team_room_begin_fight : TcpReceiveMsgLANVAZA
	{
		public int code;
		public int room_id;
		public bool confirm;

		public override bool ProcessAction()
		{
			if (code == 200)
			{
				if (GameData.BattleStateData.IsReconn)
				{
					return true;
				}
				
				GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading_Background.prefab", true);
				GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Loading.prefab", true);
				Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START", null);
				Facade.Instance.SendMessageCommand("BattleInitCompleted", null);

				// One room id feeds both the stored voice room and the channel name, so room 42
				// joins channel "42".
				GameData.BattleStateData.GvoiceRoomId = room_id;
				GameFramework.Singleton<AgoraGamingManager>.Instance.JoinChannel(room_id.ToString());

				Dictionary<string, object> kv = new Dictionary<string, object>
				{
					{"team_fight",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}
				};
				TalkingDataGA.OnEvent("version_1.0", kv);
			}
			return true;
		}
	}
}
