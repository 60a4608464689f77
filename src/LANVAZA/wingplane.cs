/*
 * Declares the wing plane rows that ConfigData reads: a name table found by id, and a per-level
 * table found by wingplane_id and level that holds the upgrade cost and stats.
 */
using UnityEngine;

namespace LANVAZA
{
    [System.Serializable]
    public class lanvaza_wingplane
    {
        public int id;
        public string name;
        public string context;
    }

    [System.Serializable]
    public class lanvaza_wingplane_level
    {
        public int wingplane_id;
        public int level;
        public int cost_money_type;
        public int cost_money_count;
        public int att;
        public int crit;
        public int attackspeed;
        public int bullet_radius;
        public int bullet_movespeed;
        public int bullet_movedistance;
        public int skill_id;
        public string asset;
        public string bullet_asset;
        public string shoot_sound_asset;
        public string bullet_boom_asset;
        public string bullet_boom_sound_asset;
    }
}
