/*
 * Forwards the server's confirm flag unchanged to the TeamRoomCancelFight Facade command.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
	public class s2c_team_room_cancel_fight : TcpReceiveMsgLANVAZA
	{
		public bool confirm;
		public s2c_team_room_cancel_fight()
		{
		}

		public override bool ProcessAction()
		{
			Facade.Instance.SendMessageCommand("TeamRoomCancelFight", confirm);

			return true;
		}
	}
}
