/*
 * Replaces the player's current wing-plane array with the server's list, then asks the current
 * view to refresh.
 */
using UnityEngine;

namespace LANVAZA
{
	public class s2c_wing_plane_cur_wing_plane : TcpReceiveMsgLANVAZA
	{
		public ProfileWingPlane[] args;

		public override bool ProcessAction()
		{
			SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_wing_plane = args;
			Facade.Instance.SendMessageCommand("RefreshCurView", null);

			return true;
		}
	}
}
