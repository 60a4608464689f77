/*
 * On a team-room match-success message from the server, stores the assigned seat id in battle
 * state and opens the match-success UI prefab.
 */
using UnityEngine;

namespace LANVAZA
{
	public class s2c_team_room_matching_success : TcpReceiveMsgLANVAZA
	{
		public int seat_id;

		public override bool ProcessAction()
		{
			GameData.BattleStateData.SelfSeatId = seat_id;
			GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Successful.prefab", false);

			return true;
		}
	}
}
