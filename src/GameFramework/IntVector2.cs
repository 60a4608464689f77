/*
 * Fixed-point 2D vector of the battle logic: x and y count thousandths of a unit (a battle-canvas
 * pixel). The (x, y) constructor and Set(x, y) take whole units; Set(length) rescales to length
 * whole units and leaves a zero vector zero. Integer arithmetic only, so all clients agree.
 */
using System;
using UnityEngine;

namespace GameFramework
{
    public struct IntVector2
    {
        private const long Scale = 1000;

        public long x;
        public long y;

        public IntVector2(long x, long y)
        {
            this.x = x * Scale;
            this.y = y * Scale;
        }

        // Display-side positions (a Vector2 converts to Vector3)
        public IntVector2(Vector3 v)
        {
            x = (long)Math.Round(v.x * (double)Scale);
            y = (long)Math.Round(v.y * (double)Scale);
        }

        public void Set(long x, long y)
        {
            this.x = x * Scale;
            this.y = y * Scale;
        }

        public void Set(long length)
        {
            if (x == 0 && y == 0)
            {
                return;
            }
            // Bring the larger component into [2^20, 2^24): the squares stay in range and short
            // vectors keep their angle
            long nx = x, ny = y;
            while (Math.Max(Math.Abs(nx), Math.Abs(ny)) < (1L << 20))
            {
                nx *= 2;
                ny *= 2;
            }
            while (Math.Max(Math.Abs(nx), Math.Abs(ny)) >= (1L << 24))
            {
                nx /= 2;
                ny /= 2;
            }
            long magnitude = Sqrt(nx * nx + ny * ny);
            x = nx * length * Scale / magnitude;
            y = ny * length * Scale / magnitude;
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x / (float)Scale, y / (float)Scale, 0f);
        }

        public static long Cross(IntVector2 a, IntVector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        public static long Dot(IntVector2 a, IntVector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        public static long SqrScaleDistance(IntVector2 a, IntVector2 b)
        {
            long dx = a.x - b.x, dy = a.y - b.y;
            return dx * dx + dy * dy;
        }

        // Floor of the square root, exact for any non-negative long
        private static long Sqrt(long value)
        {
            long root = (long)Math.Sqrt(value);
            while (root * root > value)
            {
                root--;
            }
            while ((root + 1) * (root + 1) <= value)
            {
                root++;
            }
            return root;
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2 { x = a.x + b.x, y = a.y + b.y };
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            return new IntVector2 { x = a.x - b.x, y = a.y - b.y };
        }

        public static IntVector2 operator *(IntVector2 a, long k)
        {
            return new IntVector2 { x = a.x * k, y = a.y * k };
        }

        public static IntVector2 operator /(IntVector2 a, long k)
        {
            return new IntVector2 { x = a.x / k, y = a.y / k };
        }

        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector2 && this == (IntVector2)obj;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() * 31 + y.GetHashCode();
        }
    }
}
