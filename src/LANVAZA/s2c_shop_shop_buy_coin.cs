/*
 * Accepts a coin purchase reply; every code, 200 included, returns true without any further
 * action.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_shop_shop_buy_coin : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_shop_shop_buy_coin()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
