/*
 * A buff that, besides its own damage over time, pushes further buffs listed by id onto every
 * character it targets. Those new buffs are created with the holder's attribute, so they come out
 * as BuffInfo20.
 */
using System.Collections.Generic;

namespace LANVAZA
{
    public class BuffInfo22 : BuffInfoLANVAZA
    {
        public int[] buffInfoIds;

        public BuffInfo22(lanvaza_buff buffConfig, int[] buffInfoIds) : base(buffConfig)
        {
            this.buffInfoIds = buffInfoIds;
        }

        protected override void CheckExecuteDot(int lockstepTurnLength)
        {
            if (buffDot == null)
            {
                return;
            }
            var characters = buffWorkOn.GetWorkOnCharacters(character);
            if (characters == null)
            {
                return;
            }
            buffDot.OnUpdateTime(lockstepTurnLength, characters, character, character.CharacterData.attribute, currPlies);
            // This runs on every update call, not only when a DOT tick fires, so the listed buffs
            // are pushed each step. Repeats land in PushBuff's same-id path, which either stacks
            // and refreshes them or ignores them.
            ExecuteDotBuff(characters);
        }

        protected override void ExecuteDot()
        {
            if (buffDot == null)
            {
                return;
            }
            var characters = buffWorkOn.GetWorkOnCharacters(character);
            if (characters == null)
            {
                return;
            }
            buffDot.ExecuteDot(characters, character, character.CharacterData.attribute, currPlies);
            ExecuteDotBuff(characters);
        }

        private void ExecuteDotBuff(List<CharacterLANVAZA> characters)
        {
            if (buffInfoIds != null)
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    for (int j = 0; j < buffInfoIds.Length; j++)
                    {
                        // The factory returns null for an unknown id, and PushBuff ignores null.
                        characters[i].CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(buffInfoIds[j], character.CharacterData.attribute));
                    }
                }
            }
        }
    }
}
