/*
 * Stores the server's skin id list as ProfileSkin, then moves from login to the main menu if
 * ProfileData now reports initialisation complete.
 */
using UnityEngine;
using GameFramework;
using LANVAZA.GameState;

namespace LANVAZA
{
    public class s2c_aircraft_skin : TcpReceiveMsgLANVAZA
    {
        public int[] args;

        public s2c_aircraft_skin()
        {
        }

        public override bool ProcessAction()
        {
            // A null list returns false before anything is stored, so the previous ProfileSkin
            // stays and no state change happens.
            if (args == null)
            {
                Debug.Log("s2c_aircraft_skin has no args : args == null");
                return false;
            }

            SingletonPtr<ProfileData>.Instance.ProfileSkin = args;

            if (Singleton<GameStateManager>.Instance.CurrState.StateName == typeof(GameStateLogin).Name && SingletonPtr<ProfileData>.Instance.IsInitComplete())
            {
                Singleton<GameStateManager>.Instance.SetNextState(typeof(GameStateMainMenu).Name);
            }
            return true;
        }
    }
}
