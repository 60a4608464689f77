/*
 * Picks the characters a buff acts on. The base class filters by faction relative to the holder,
 * then by character kind and whether the character is alive. BuffCircleWorkOn and
 * BuffRectangleWorkOn narrow that list further by distance from a position they copy from the
 * holder in OnUpdate. Buff infos call OnUpdate before asking for targets, so the position is
 * current.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class BuffWorkOn
    {
        public BuffWorkOnType workOnType;
        public int characterType;

        public virtual void OnUpdate(Character selfCharacter, int lockstepTurnLength) { }

        public virtual List<CharacterLANVAZA> GetWorkOnCharacters(CharacterLANVAZA selfCharacter)
        {
            List<CharacterLANVAZA> workOnCharacters;
            switch (workOnType)
            {
                case BuffWorkOnType.Self:
                    // Self returns only the holder and skips the kind and alive filters below.
                    return workOnCharacters = new List<CharacterLANVAZA>() { selfCharacter };
                case BuffWorkOnType.SelfFaction:
                    workOnCharacters = Singleton<CharacterManager>.Instance.FindCharacters<CharacterLANVAZA>(
                        c => c.CharacterData.faction == selfCharacter.CharacterData.faction);
                    break;
                case BuffWorkOnType.OtherFaction:
                    workOnCharacters = Singleton<CharacterManager>.Instance.FindCharacters<CharacterLANVAZA>(
                        c => c.CharacterData.faction != selfCharacter.CharacterData.faction);
                    break;
                case BuffWorkOnType.AllFaction:
                    workOnCharacters = Singleton<CharacterManager>.Instance.FindCharacters<CharacterLANVAZA>();
                    break;
                default:
                    // An unknown type gives null, which callers treat as no targets.
                    return null;
            }
            // 1 keeps aircraft, 2 keeps monsters and 3 keeps both, each only if alive. Any other
            // value, including 0 when fewer than two params are given, yields null.
            switch (characterType)
            {
                case 1:
                    workOnCharacters = workOnCharacters.FindAll(
                        c => c.CharacterData.type == "Aircraft" && c.IsAlive);
                    break;
                case 2:
                    workOnCharacters = workOnCharacters.FindAll(
                        c => c.CharacterData.type == "Monster" && c.IsAlive);
                    break;
                case 3:
                    workOnCharacters = workOnCharacters.FindAll(
                        c => (c.CharacterData.type == "Aircraft" || c.CharacterData.type == "Monster") && c.IsAlive);
                    break;
                default:
                    return null;
            }
            return workOnCharacters;
        }

        public static BuffWorkOn BuildBuffWorkOn(int[] work_on_params)
        {
            BuffWorkOn buffWorkOn = null;
            // Missing params default to targeting only the holder.
            if (work_on_params == null || work_on_params.Length == 0)
            {
                buffWorkOn = new BuffWorkOn();
                buffWorkOn.workOnType = BuffWorkOnType.Self;
                return buffWorkOn;
            }
            // A third param makes the area a circle, stored as the squared radius times 1000
            // squared: radius 5 gives 25000000.
            if (work_on_params.Length > 2)
            {
                buffWorkOn = new BuffCircleWorkOn();
                ((BuffCircleWorkOn)buffWorkOn).SqrScaleRadius = work_on_params[2] * work_on_params[2] * 1000L * 1000L;
            }
            else
            {
                buffWorkOn = new BuffWorkOn();
            }
            if (work_on_params.Length > 0)
            {
                buffWorkOn.workOnType = (BuffWorkOnType)work_on_params[0];
            }
            if (work_on_params.Length > 1)
            {
                buffWorkOn.characterType = work_on_params[1];
            }
            return buffWorkOn;
        }
    }

    public class BuffCircleWorkOn : BuffWorkOn
    {
        public IntVector2 position;
        public long SqrScaleRadius;

        /// <summary>
        /// Remembers the holder's position for later area checks; until this runs, the centre is
        /// the default vector.
        /// </summary>
        public override void OnUpdate(Character selfCharacter, int lockstepTurnLength)
        {
            position = selfCharacter.CharacterData.position;
        }

        public override List<CharacterLANVAZA> GetWorkOnCharacters(CharacterLANVAZA selfCharacter)
        {
            List<CharacterLANVAZA> workOnCharacters = base.GetWorkOnCharacters(selfCharacter);
            if (workOnCharacters == null)
            {
                return null;
            }
            // A candidate is kept when IntVector2.SqrScaleDistance to the stored centre is within
            // SqrScaleRadius, so no square root is taken.
            return workOnCharacters.FindAll(c => IntVector2.SqrScaleDistance(position, c.CharacterData.position) <= SqrScaleRadius);
        }
    }

    public class BuffRectangleWorkOn : BuffWorkOn
    {
        public IntVector2 position;
        public long rectangleHalfWidth;
        public long rectangleHalfHeight;

        public override void OnUpdate(Character selfCharacter, int lockstepTurnLength)
        {
            position = selfCharacter.CharacterData.position;
        }

        public override List<CharacterLANVAZA> GetWorkOnCharacters(CharacterLANVAZA selfCharacter)
        {
            List<CharacterLANVAZA> workOnCharacters = base.GetWorkOnCharacters(selfCharacter);
            if (workOnCharacters == null)
            {
                return null;
            }
            return workOnCharacters.FindAll(c =>
            {
                var deltaDistance = position - c.CharacterData.position;
                // For moving candidates, the rectangle is turned to the candidate's own move
                // direction, not the holder's.
                if (typeof(IMoveableCharacter).IsAssignableFrom(c.GetType()))
                {
                    IntVector2 moveDirection = (c as IMoveableCharacter).GetMoveDirection();
                    moveDirection.Set(100L);
                    // The cross product measures the sideways offset against rectangleHalfWidth,
                    // and the dot product measures the offset along the direction against
                    // rectangleHalfHeight. Both bounds are multiplied by 100 * 1000 to match the
                    // direction after Set(100L).
                    return Mathf.Abs((float)IntVector2.Cross(moveDirection, deltaDistance)) <= this.rectangleHalfWidth * 100L * 1000L &&
                    Mathf.Abs((float)IntVector2.Dot(moveDirection, deltaDistance)) <= this.rectangleHalfHeight * 100L * 1000L;
                }
                else
                {
                    // Other candidates use an axis-aligned box, comparing the raw coordinate
                    // differences with the unscaled half sizes.
                    return Mathf.Abs((float)deltaDistance.x) <= this.rectangleHalfWidth && Mathf.Abs((float)deltaDistance.y) <= this.rectangleHalfHeight;
                }
            });
        }
    }
}
