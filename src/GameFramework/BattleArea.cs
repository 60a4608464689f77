/*
 * A rectangle of the battle map in whole units (y grows upward): born, live and radar areas.
 */
using LANVAZA;

namespace GameFramework
{
    public struct BattleArea
    {
        public int top;
        public int bottom;
        public int left;
        public int right;

        public BattleArea(battle_area area) : this(area.top, area.bottom, area.left, area.right)
        {
        }

        public BattleArea(int top, int bottom, int left, int right)
        {
            this.top = top;
            this.bottom = bottom;
            this.left = left;
            this.right = right;
        }
    }
}
