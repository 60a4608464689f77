/*
 * What every battle character has: identity (id, faction, type = collision layer), a fixed-point
 * position, and the collider shape (radius, or size_x × size_y for Rect) in whole units.
 */
namespace GameFramework
{
    public class CharacterData
    {
        public int id;
        public int faction;
        public string type;
        public IntVector2 position;
        public int radius;
        public int size_x;
        public int size_y;
        public Collision_Type CollisionType;

        public void InitIdentity(int id, int faction, string type)
        {
            this.id = id;
            this.faction = faction;
            this.type = type;
        }
    }
}
