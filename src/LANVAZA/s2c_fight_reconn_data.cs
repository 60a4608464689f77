/*
 * Appends batches of recorded lockstep steps to ReconnectActions after a reconnect, converting
 * each step's operations into aircraft actions.
 */
using UnityEngine;
using GameFramework;
using System;

namespace LANVAZA
{
    [Serializable]
    public class ReconnectData
    {
        public StepReceiveOperation[] p;
    }

    public class s2c_fight_reconn_data : TcpReceiveMsgLANVAZA
    {
        public ReconnectData[] args;

        public s2c_fight_reconn_data()
        {
        }

        public override bool ProcessAction()
        {
            Debug.Log("step num : " + args.Length);
            // Keys continue one past the current count. With 3 entries stored and 2 new steps,
            // keys 4 and 5 are written. A step with a null p is stored as null.
            int offset = GameData.BattleStateData.ReconnectActions.Count;
            for (int i = 0; i < args.Length; ++i)
            {
                AircraftAction[] operations = null;
                if (args[i].p != null)
                {
                    operations = StepReceiveOperation.ToAircraftActions(args[i].p);
                }
                GameData.BattleStateData.ReconnectActions[i + offset+1] = (StepAction[])operations;
            }
            return true;
        }
    }
}
