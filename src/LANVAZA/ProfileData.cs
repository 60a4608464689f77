/*
 * Keeps the player's profile in five parts and tracks which parts have been set. Each property
 * setter stores its value, marks that part as received and sends a RefreshCurView command through
 * Facade. IsInitComplete reports whether all five parts have been assigned. The level helpers turn
 * a number into a level using the role_levels table in ConfigData.
 */
using UnityEngine;

namespace LANVAZA
{
    public class ProfileData : SingletonPtr<ProfileData>
    {
        private ProfilePlayer profile_player = null;
        private ProfileItem[] profile_item = null;
        private ProfileAircraft[] profile_aircrafts = null;
        private int[] profile_skin = null;
        private int[] profile_bullet = null;

        /// <summary>
        /// Each flag turns true on the first assignment of its property. Nothing here sets it back,
        /// even if the assigned value is null.
        /// </summary>
        private bool isPlayerProfileInitFinish = false;
        private bool isItemProfileInitFinish = false;
        private bool isAircraftsProfileInitFinish = false;
        private bool isSkinProfileInitFinish = false;
        private bool isBulletProfileInitFinish = false;

        public ProfilePlayer ProfilePlayer
        {
            get
            {
                return profile_player;
            }
            set
            {
                profile_player = value;
                isPlayerProfileInitFinish = true;

                // Sent on every assignment, so setting several parts in a row sends one refresh
                // command for each.
                Facade.Instance.SendMessageCommand("RefreshCurView", null);
            }
        }

        public ProfileItem[] ProfileItem
        {
            get
            {
                return profile_item;
            }
            set
            {
                profile_item = value;
                isItemProfileInitFinish = true;

                Facade.Instance.SendMessageCommand("RefreshCurView", null);
            }
        }

        public ProfileAircraft[] ProfileAircrafts
        {
            get
            {
                return profile_aircrafts;
            }
            set
            {
                profile_aircrafts = value;
                isAircraftsProfileInitFinish = true;

                Facade.Instance.SendMessageCommand("RefreshCurView", null);
            }
        }

        public int[] ProfileSkin
        {
            get
            {
                return profile_skin;
            }
            set
            {
                profile_skin = value;
                isSkinProfileInitFinish = true;

                Facade.Instance.SendMessageCommand("RefreshCurView", null);
            }
        }

        public int[] ProfileBullet
        {
            get
            {
                return profile_bullet;
            }
            set
            {
                profile_bullet = value;
                isBulletProfileInitFinish = true;

                Facade.Instance.SendMessageCommand("RefreshCurView", null);
            }
        }

        /// <summary>
        /// True only after all five setters have run at least once; the stored values themselves
        /// are not checked.
        /// </summary>
        public bool IsInitComplete()
        {
            return isPlayerProfileInitFinish && isItemProfileInitFinish && isAircraftsProfileInitFinish && isSkinProfileInitFinish && isBulletProfileInitFinish;
        }

        /// <summary>
        /// Finds the first item whose id equals the money type and returns its number. It returns 0
        /// when the item list is unset or has no match.
        /// </summary>
        public int GetMoneyNumByType(int type)
        {
            int result = 0;
            if (profile_item != null)
            {
                var findItem = System.Array.Find<ProfileItem>(profile_item, (item)=> {
                    return item.id == type;
                });
                if(findItem != null)
                {
                    result = findItem.number;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares ProfilePlayer.a_total_fight_count with each role_levels entry in order and
        /// returns the level of the first entry whose exp is strictly greater. Example: with {level
        /// 1, exp 10} and {level 2, exp 30}, a count of 5 gives 1, 10 gives 2, and 30 or more gives
        /// 0. It needs ProfilePlayer set and ConfigData loaded.
        /// </summary>
        public int GetPlayerLevel()
        {
            int level = 0;
            foreach (var item in SingletonPtr<ConfigData>.Instance.lanvaza_global.role_levels)
            {
                if (item.exp > ProfilePlayer.a_total_fight_count)
                {
                    level = item.level;
                    break;
                }
            }
            return level;
        }

        /// <summary>
        /// Same scan as GetPlayerLevel, but against the given exp. It also returns 0 when no entry
        /// exceeds it.
        /// </summary>
        public int GetLevelByExp(int exp)
        {
            int level = 0;
            foreach (var item in SingletonPtr<ConfigData>.Instance.lanvaza_global.role_levels)
            {
                if (item.exp > exp)
                {
                    level = item.level;
                    break;
                }
            }
            return level;
        }
    }

    [System.Serializable]
    public class ProfilePlayer
    {
        public string nickname;
        public int vip_level;
        public int a_score;
        public int[] avatar;
        public int level;
        public int cur_aircraft_id;
        public int cur_avatar_id;

        public int a_team_fight_count;
        public int a_team_fight_win_count;

        public int a_total_fight_count;

        public int total_recharge;
        public ProfileDayMoney day_recharge;

        public int consume_diamond;
        public ProfileDayMoney day_diamond;

        public ProfileWingPlane[] wing_plane;
        public ProfileWingPlane[] cur_wing_plane;
    }

    [System.Serializable]
    public class ProfileItem
    {
        public int id;
        public int number;
    }

    [System.Serializable]
    public class ProfileAircraft
    {
        public int id;

        public int skin_id;

        public int bullet_id;
    }

    [System.Serializable]
    public class ProfileSkin
    {
        public int id;

        public bool is_unblock;
    }

    [System.Serializable]
    public class ProfileBullet
    {
        public int id;

        public bool is_unblock;
    }

    [System.Serializable]
    public class ProfileWingPlane
    {
        public int id;

        public int level;
    }

    [System.Serializable]
    public class ProfileDayMoney
    {
        public int day;
        public int value;
    }
}
