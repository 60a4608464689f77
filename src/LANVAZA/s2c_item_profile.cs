/*
 * Stores the server's item list in ProfileData, then switches from login to the main menu if that
 * completes profile initialisation.
 */
using UnityEngine;
using GameFramework;
using LANVAZA.GameState;

namespace LANVAZA
{
    public class s2c_item_profile : TcpReceiveMsgLANVAZA
    {
        public ProfileItem[] args;

        public s2c_item_profile()
        {
        }

        public override bool ProcessAction()
        {
            // A null list returns false and leaves the stored items and the game state unchanged.
            if (args == null)
            {
                Debug.Log("s2c_item_profile has no items : items == null");
                return false;
            }

            SingletonPtr<ProfileData>.Instance.ProfileItem = args;

            if (Singleton<GameStateManager>.Instance.CurrState.StateName == typeof(GameStateLogin).Name && SingletonPtr<ProfileData>.Instance.IsInitComplete())
            {
                Singleton<GameStateManager>.Instance.SetNextState(typeof(GameStateMainMenu).Name);
            }
            return true;
        }
    }
}
