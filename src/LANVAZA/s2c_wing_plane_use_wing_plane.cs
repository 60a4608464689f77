/*
 * On a wing-plane use reply, code 200 refreshes the current view and then sends UseSuccess. Other
 * codes do nothing.
 */
using UnityEngine;

namespace LANVAZA
{
	public class s2c_wing_plane_use_wing_plane : TcpReceiveMsgLANVAZA
	{
		public int code;

        public override bool ProcessAction()
		{
			switch (code)
			{
			case 200:
				Facade.Instance.SendMessageCommand("RefreshCurView", null);
				Facade.Instance.SendMessageCommand("UseSuccess", null);
				break;
			default:
				break;
			}

			return true;
		}
	}
}
