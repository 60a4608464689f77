using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class SignUpAircraftInfo
    {
        public enum property_value_type
        {
            att,
            spe,
            crit,
            hp,
            def,
            num,
        }
        public enum sprite_name
        {
            AircraftModel,
            Girl,
            GirlAvatar,
            sprite_num,
        }
        public Sprite girl;
        public Sprite avatar;
        public GameObject model;
        public Image Spine;
        public string Description;
        public string AircraftName;
        public int[] PropertyValue = new int[5];

        public void SetValue(lanvaza_aircraft info)
        {
            Description = info.description;
            AircraftName = info.name;
            PropertyValue[0] = info.att;
            PropertyValue[1] = info.movespeed;
            PropertyValue[2] = info.crit;
            PropertyValue[3] = info.hp;
            PropertyValue[4] = info.def;
        }
    }
}
