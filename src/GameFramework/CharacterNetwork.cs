/*
 * Sends the own character's inputs to the server. CharacterManager calls SendPendingActions for
 * SelfCharacter once per lockstep turn; inputs gathered in between go out together.
 */
using UnityEngine;

namespace GameFramework
{
    public class CharacterNetwork : MonoBehaviour
    {
        protected Character character;

        public virtual void Init(Character character)
        {
            this.character = character;
        }

        public virtual void SendPendingActions()
        {
        }
    }
}
