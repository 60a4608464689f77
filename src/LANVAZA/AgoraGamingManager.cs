/*
 * The game's voice-chat wrapper: a battle joins the room's channel and leaves it at the fight's
 * end. No voice service is linked here, so joining and leaving do nothing.
 */
using GameFramework;

namespace LANVAZA
{
    public class AgoraGamingManager : Singleton<AgoraGamingManager>
    {
        public void JoinChannel(string channel)
        {
        }

        public void LeaveChannel()
        {
        }
    }
}
