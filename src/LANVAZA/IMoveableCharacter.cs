/*
 * Contract for a character that reports its move direction as an IntVector2.
 */
using GameFramework;

namespace LANVAZA
{
    public interface IMoveableCharacter
    {
        IntVector2 GetMoveDirection();
    }
}
