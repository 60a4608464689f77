/*
 * A character's collision shape, read from its CharacterData at each test: a circle of `radius`
 * or, for Collision_Type.Rect, a size_x × size_y box centred on the position (whole units, while
 * positions are in thousandths). Its layer is the character's type when it is added.
 */
using System;
using UnityEngine;

namespace GameFramework
{
    public class CharacterCollider
    {
        internal string layer;
        internal bool added;

        public CharacterCollider(Character character)
        {
            Character = character;
        }

        public Character Character { get; private set; }

        internal bool Overlaps(CharacterCollider other)
        {
            CharacterData a = Character.CharacterData, b = other.Character.CharacterData;
            bool aRect = a.CollisionType == Collision_Type.Rect, bRect = b.CollisionType == Collision_Type.Rect;
            long dx = b.position.x - a.position.x, dy = b.position.y - a.position.y;
            if (!aRect && !bRect)
            {
                long reach = (a.radius + b.radius) * 1000L;
                return dx * dx + dy * dy <= reach * reach;
            }
            if (aRect && bRect)
            {
                return Math.Abs(dx) <= (a.size_x + b.size_x) * 500L && Math.Abs(dy) <= (a.size_y + b.size_y) * 500L;
            }
            // Box against circle: the box point nearest to the circle's centre lies inside the circle
            CharacterData box = aRect ? a : b, circle = aRect ? b : a;
            long cx = circle.position.x - box.position.x, cy = circle.position.y - box.position.y;
            long ex = cx - Mathf.Clamp((int)cx, -box.size_x * 500, box.size_x * 500);
            long ey = cy - Mathf.Clamp((int)cy, -box.size_y * 500, box.size_y * 500);
            long radius = circle.radius * 1000L;
            return ex * ex + ey * ey <= radius * radius;
        }
    }
}
