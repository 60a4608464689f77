/*
 * Death state for an aircraft: on entry it sets the respawn area to liveArea, drops one level,
 * resets experience, raises CHARACTER_DIE, places a pooled explosion at the aircraft, clears buffs
 * and plays the death sound. Once more than reviveTime of lockstep time has passed, it requests
 * AircraftStateBorn, while energy keeps recovering.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class AircraftStateDie : CharacterStateBase
    {
        public Aircraft Character { get { return character as Aircraft; } }
        public AircraftData CharacterData { get { return character.CharacterData as AircraftData; } }

        private float liveTime;

        public override bool OnEnter()
        {
            liveTime = 0f;

            CharacterData.bornArea = CharacterData.liveArea;
            //掉落返回上一个等级
            int levelIndex = Mathf.Clamp(CharacterData.levelIndex - 1, 0, CharacterData.levelExperiences.Length - 1);
            if (CharacterData.levelIndex != levelIndex)
            {
                CharacterData.levelIndex = levelIndex;
                CharacterData.ResetLevelAttribute();
                // false tells AircraftModel to refresh the level display without pushing the
                // level-up buff.
                character.NotifyEvent("CHARACTER_LEVEL_CHANGE", false);
            }
            CharacterData.ResetLevelExperience();
            character.NotifyEvent("CHARACTER_DIE", null);

            Singleton<BattleInfoController>.Instance.RemoveMultiKillInfos(character);

            GameObject boom = Singleton<PoolManager>.Instance.GetGameObjectElement("POOL_BATTLE_AIRCRAFT_BOOM");
            // The explosion joins the character's parent and copies its local position so it
            // appears where the aircraft died.
            boom.transform.SetParent(character.transform.parent, true);
            boom.transform.localPosition = character.transform.localPosition;
            Singleton<PoolManager>.Instance.PushGameObjectElement("POOL_BATTLE_AIRCRAFT_BOOM", boom, 3.0f);

            Character.CharacterBuff.ClearBuffs();
            Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/Battle/audio_dead.mp3");
            return true;
        }

        

        public override void OnStep(int lockstepTurnLength)
        {
            liveTime += lockstepTurnLength;
            // reviveTime is compared in the same units as lockstepTurnLength.
            if (liveTime > CharacterData.reviveTime)
            {
                character.SetNextState(typeof(AircraftStateBorn).Name);
            }

            CharacterData.ChangeEnergyValue(CharacterData.energyRecoverRate * lockstepTurnLength);
        }
    }
}
