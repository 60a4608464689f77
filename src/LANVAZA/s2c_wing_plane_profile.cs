/*
 * Stores the received wing-plane list into the profile's wing_plane field, then sends a
 * current-view refresh.
 */
using UnityEngine;

namespace LANVAZA
{
	public class s2c_wing_plane_profile : TcpReceiveMsgLANVAZA
	{
		public ProfileWingPlane[] args;

		public override bool ProcessAction()
		{
			SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane = args;
			Facade.Instance.SendMessageCommand("RefreshCurView", null);

			return true;
		}
	}
}
