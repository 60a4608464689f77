/*
 * Turns one lockstep frame from the server into per-seat aircraft actions and hands them, with the
 * step id, to the LOCKSTEP_RECIEVE_ACTIONS command. ToAircraftActions is shared with the reconnect
 * handler, which converts stored steps the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFramework;

namespace LANVAZA
{
    [Serializable]
    public class StepReceiveOperation
    {
        public int seat_id;
        public int network_average;
        public int x;
        public int y;
        public int attack;
        public int speedup;
        public int skill;

        /// <summary>
        /// Merges operations into one action per seat. Null entries are skipped, and X and Y take
        /// the last entry for that seat. Attack, speedup and skill are overwritten only by non-zero
        /// values, so entries with attack 1 then attack 0 for seat 2 leave Attack at 1.
        /// </summary>
        public static AircraftAction[] ToAircraftActions(StepReceiveOperation[] op_list)
        {
            var dict = new Dictionary<int, AircraftAction>(); //座位号 : action
            for (int i = 0; i < op_list.Length; i++)
            {
                if (op_list[i] == null)
                {
                    continue;
                }

                if (!dict.ContainsKey(op_list[i].seat_id))
                {
                    dict.Add(op_list[i].seat_id, new AircraftAction());
                    dict[op_list[i].seat_id].PlayerID = op_list[i].seat_id;
                }

                dict[op_list[i].seat_id].X = op_list[i].x;
                dict[op_list[i].seat_id].Y = op_list[i].y;

                if (op_list[i].attack != 0)
                {
                    dict[op_list[i].seat_id].Attack = op_list[i].attack;
                }

                if (op_list[i].speedup != 0)
                {
                    dict[op_list[i].seat_id].SpeedUp = op_list[i].speedup;
                }

                if (op_list[i].skill != 0)
                {
                    dict[op_list[i].seat_id].Skill = op_list[i].skill;
                }
            }

            AircraftAction[] actions = new AircraftAction[dict.Count];
            dict.Values.CopyTo(actions, 0);
            return actions;
        }
    }

    public class s2c_fight_step : TcpReceiveMsgLANVAZA
    {
        public int step_id;
        public StepReceiveOperation[] op_list;

        public s2c_fight_step()
        {
        }

        public override bool ProcessAction()
        {
            // A null op_list sends a null action array rather than an empty one.
            AircraftAction[] operations = null;
            if (op_list != null)
            {
                operations = StepReceiveOperation.ToAircraftActions(op_list);
            }

            Facade.Instance.SendMessageCommand("LOCKSTEP_RECIEVE_ACTIONS", step_id, operations);

            return true;
        }
    }
}
