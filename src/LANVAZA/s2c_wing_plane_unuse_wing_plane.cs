/*
 * On a wing-plane unuse reply, code 200 triggers only a current-view refresh. Any other code is
 * silently ignored.
 */
using UnityEngine;

namespace LANVAZA
{
	public class s2c_wing_plane_unuse_wing_plane : TcpReceiveMsgLANVAZA
	{
		public int code;

		public override bool ProcessAction()
		{
			switch (code)
			{
			case 200:
				Facade.Instance.SendMessageCommand("RefreshCurView", null);
				break;
			default:
				break;
			}

			return true;
		}
	}
}
