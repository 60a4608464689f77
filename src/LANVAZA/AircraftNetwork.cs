/*
 * Gathers one player's input, delivered as character events, into a single AircraftAction and
 * sends it over TCP when SendPendingActions runs. Each handler overwrites its field, so the latest
 * value in a step wins. Init must run before input arrives, since it subscribes the handlers and
 * stamps the PlayerID.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class AircraftNetwork : GameFramework.CharacterNetwork
    {
        private AircraftAction stepAction;

        private void Awake()
        {
            stepAction = new AircraftAction();
        }

        public override void Init(GameFramework.Character character)
        {
            base.Init(character);

            character.RegisterEvent("CHARACTER_NETWORK_INPUT_DIRECTION", InputDirection);
            character.RegisterEvent("CHARACTER_NETWORK_INPUT_ATTACK", InputAttack);
            character.RegisterEvent("CHARACTER_NETWORK_INPUT_SPEEDUP", InputSpeedUp);
            character.RegisterEvent("CHARACTER_NETWORK_INPUT_SKILL", InputSkill);

            stepAction.PlayerID = character.CharacterData.id;
        }

        private void OnDestroy()
        {
            character.RemoveEvent("CHARACTER_NETWORK_INPUT_DIRECTION", InputDirection);
            character.RemoveEvent("CHARACTER_NETWORK_INPUT_ATTACK", InputAttack);
            character.RemoveEvent("CHARACTER_NETWORK_INPUT_SPEEDUP", InputSpeedUp);
            character.RemoveEvent("CHARACTER_NETWORK_INPUT_SKILL", InputSkill);
        }

        /// <summary>
        /// arg must be an int array of at least two elements, x then y.
        /// </summary>
        private void InputDirection(object arg)
        {
            int[] direction = arg as int[];
            stepAction.X = direction[0];
            stepAction.Y = direction[1];
        }

        /// <summary>
        /// Unboxing needs a boxed int; any other value throws.
        /// </summary>
        private void InputAttack(object arg)
        {
            stepAction.Attack = (int)arg;
        }

        private void InputSpeedUp(object arg)
        {
            stepAction.SpeedUp = (int)arg;
        }

        private void InputSkill(object arg)
        {
            stepAction.Skill = (int)arg;
        }

        /// <summary>
        /// Nothing is sent unless some input was recorded, and the action is reset after sending so
        /// the same input is not sent twice.
        /// </summary>
        public override void SendPendingActions()
        {
            if (stepAction.IsInput)
            {
                TcpSendMsgFunc.SendAircraftAction(stepAction);
                stepAction.Reset();
            }
        }
    }
}
