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

        protected override void CheckEcecuteDot(int lockstepTurnLength)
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
            buffDot.OnUpdateTime(lockstepTurnLength, characters, character, character.CharacterData.attribute, currplies);
            ExecuteDotBuff(characters);
        }

        protected override void EcecuteDot()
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
            buffDot.EcecuteDot(characters, character, character.CharacterData.attribute, currplies);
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
                        characters[i].CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(buffInfoIds[j], character.CharacterData.attribute));
                    }
                }
            }
        }
    }
}
