/*
 * Spawn state for an aircraft: on entry it refills health, picks a random point inside bornArea
 * and faces along +x when that point is left of x = 0, otherwise along -x. After more than 1000
 * units of lockstep time it requests AircraftStateLive and raises CHARACTER_LIVE, which makes
 * AircraftModel show the aircraft. While in this state, CHARACTER_SET_BORN_POSITION may override
 * the spawn point.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class AircraftStateBorn : CharacterStateBase
    {
        public Aircraft Character { get { return character as Aircraft; } }
        public AircraftData CharacterData { get { return character.CharacterData as AircraftData; } }


        private float liveTime;

        public override bool OnEnter()
        {
            liveTime = 0f;

            character.RegisterEvent("CHARACTER_SET_BORN_POSITION", SetBornPosition);

            CharacterData.attribute.currHp = CharacterData.attribute.Hp;
            CharacterData.ChangeCurrHp(null, 0);

            int bornX = Singleton<CharacterManager>.Instance.GetNextRandom(CharacterData.bornArea.left, CharacterData.bornArea.right);
            int bornY = Singleton<CharacterManager>.Instance.GetNextRandom(CharacterData.bornArea.bottom, CharacterData.bornArea.top);
            CharacterData.UpdatePosition(bornX, bornY);
            CharacterData.UpdateDirection(bornX < 0 ? 1 : -1, 0);
            CharacterData.UpdateEulerAngles(bornX < 0 ? 1 : -1, 0);

            // Target and current direction both equal the spawn direction, so no turn begins at
            // spawn.
            CharacterData.targetDirection = CharacterData.direction;
            CharacterData.currentDirection = CharacterData.direction;

            Character.transform.localPosition = CharacterData.position.ToVector3();

            return true;
        }

        public override bool OnExit()
        {
            character.RemoveEvent("CHARACTER_SET_BORN_POSITION", SetBornPosition);

            return base.OnExit();
        }

        public override void OnStep(int lockstepTurnLength)
        {
            // Example: with a turn length of 100, the total first passes 1000 on the eleventh
            // step.
            liveTime += lockstepTurnLength;
            if (liveTime > 1000)
            {
                character.SetNextState(typeof(AircraftStateLive).Name);                
                character.NotifyEvent("CHARACTER_LIVE", null);
            }

            // Energy keeps recovering while waiting to spawn.
            CharacterData.ChangeEnergyValue(CharacterData.energyRecoverRate * lockstepTurnLength);
        }

        /// <summary>
        /// arg is an object array of four boxed ints: x, y, then the direction pair, which also
        /// sets the euler angles.
        /// </summary>
        public void SetBornPosition(object arg)
        {
            object[] data = arg as object[];
            CharacterData.UpdatePosition((int)data[0], (int)data[1]);
            CharacterData.UpdateDirection((int)data[2], (int)data[3]);
            CharacterData.UpdateEulerAngles((int)data[2], (int)data[3]);
            Character.transform.localPosition = CharacterData.position.ToVector3();
        }
    }
}
