/*
 * Holds one step's input for a player (x, y, attack, speed-up and skill values) and forwards it as
 * a CHARACTER_PROCESS_NEXT_ACTION notification addressed by PlayerID. Every setter raises IsInput,
 * and Reset clears all values and the flag, so one instance can be reused from step to step.
 */
using GameFramework;

namespace LANVAZA
{
    public class AircraftAction : StepAction
    {
        private int x;
        private int y;
        private int attack;
        private int speedUp;
        private int skill;
        private bool isInput;

        /// <summary>
        /// Setting any input property, even to zero, marks the action as having input.
        /// </summary>
        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
                isInput = true;
            }
        }
        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
                isInput = true;
            }
        }
        public int Attack
        {
            get
            {
                return attack;
            }
            set
            {
                attack = value;
                isInput = true;
            }
        }
        public int SpeedUp
        {
            get
            {
                return speedUp;
            }
            set
            {
                speedUp = value;
                isInput = true;
            }
        }
        public int Skill
        {
            get
            {
                return skill;
            }
            set
            {
                skill = value;
                isInput = true;
            }
        }
        public bool IsInput
        {
            get
            {
                return isInput;
            }
        }

        /// <summary>
        /// Returns the action to its empty state: all values zero and IsInput false.
        /// </summary>
        public void Reset()
        {
            x = 0;
            y = 0;
            attack = 0;
            speedUp = 0;
            skill = 0;
            isInput = false;
        }

        /// <summary>
        /// An all-zero action sends nothing, whatever IsInput says. The payload order is player id,
        /// message name, x, y, a constant false, attack, speedUp and skill.
        /// </summary>
        public override void ProcessAction()
        {
            if (x == 0 && y == 0 && attack == 0 && speedUp == 0 && skill == 0)
            {
                return;
            }
            object[] data = new object[] { PlayerID, "CHARACTER_PROCESS_NEXT_ACTION", x, y, false, attack, speedUp, skill };
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", data);
        }
    }
}
