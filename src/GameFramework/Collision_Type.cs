/*
 * Enumeration of collision shape kinds: Circular is zero and Rect is one.
 */
namespace GameFramework
{
    public enum Collision_Type
    {
        Circular = 0,       //圆形
        Rect,               //矩形
    }
}
