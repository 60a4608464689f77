/*
 * The game's voice-chat wrapper: a battle joins the room's channel and leaves it at the fight's
 * end. No voice service is linked here, so it only keeps the channel it is in (null when none).
 */
using GameFramework;

namespace LANVAZA
{
    public class AgoraGamingManager : Singleton<AgoraGamingManager>
    {
        public string Channel { get; private set; }

        public void JoinChannel(string channel)
        {
            Channel = channel;
        }

        public void LeaveChannel()
        {
            Channel = null;
        }
    }
}
