// Stand-in for the game's game server: rename and avatar, aircraft, skins, bullets, wing planes, the store and the reduced-gold rule.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /*
     * Reply codes: 200 done; 302 not enough gold, 0 not enough diamonds (the codes wing_plane_levelup
     * names, used for every purchase); 2 not owned; 3 top level; 301 nickname taken; 1 anything else.
     * Each change pushes the profiles the client does not ask for again, before the reply.
     */
    public partial class GameServer
    {
        // A player aircraft carries wing planes at Model/WingPlane/0 and /1.
        private const int MaxWingPlanes = 2;

        // Chaos fights counted towards the reduced-gold rule since it last started.
        private readonly Dictionary<Account, int> chaosFights = new Dictionary<Account, int>();

        [Handler("player", "change_nickname")]
        private object ChangeNickname(Session session, JObject args)
        {
            Account a = session.Account;
            string nickname = ((string)args["nickname"] ?? "").Trim();
            if (nickname.Length == 0 || nickname.Length >= (int)Table("lanvaza_global")["name_limit"]) return new { code = 1 };
            if (NicknameTaken(nickname, a)) return new { code = 301 };
            JToken cost = Table("lanvaza_global")["rename_cost"];
            return new { code = Buy(a, (int)cost["id"], (int)cost["number"], () => a.Nickname = nickname) };
        }

        [Handler("player", "change_avatar")]
        private object ChangeAvatar(Session session, JObject args)
        {
            int id = (int?)args["avatar_id"] ?? 0;
            if (!session.Account.Avatars.Contains(id)) return new { code = 2 };
            session.Account.CurAvatarId = id;
            return new { code = 200 };
        }

        [Handler("aircraft", "buy_aircraft")]
        private object BuyAircraft(Session session, JObject args)
        {
            Account a = session.Account;
            int id = (int?)args["aircraft_id"] ?? 0;
            JObject goods = Goods(id);
            if (Row("lanvaza_aircrafts", id) == null || goods == null || a.Aircrafts.Any(x => x.id == id)) return new { code = 1 };
            return new { code = Buy(a, goods, () => AddAircraft(a, id), "aircraft/skin", "aircraft/bullet") };
        }

        [Handler("aircraft", "use_aircraft")]
        private object UseAircraft(Session session, JObject args)
        {
            int id = (int?)args["aircraft_id"] ?? 0;
            if (!session.Account.Aircrafts.Any(x => x.id == id)) return new { code = 2 };
            session.Account.CurAircraftId = id;
            return new { code = 200 };
        }

        [Handler("aircraft", "buy_skin")]
        private object BuySkin(Session session, JObject args)
        {
            return BuyPart(session.Account, "lanvaza_aircraft_skins", (int?)args["skin_id"] ?? 0, session.Account.Skins, "aircraft/skin");
        }

        [Handler("aircraft", "use_skin")]
        private object UseSkin(Session session, JObject args)
        {
            return UsePart(session.Account, "lanvaza_aircraft_skins", (int?)args["aircraft_id"] ?? 0, (int?)args["skin_id"] ?? 0,
                session.Account.Skins, (owned, id) => owned.skin_id = id);
        }

        [Handler("aircraft", "buy_bullet")]
        private object BuyBullet(Session session, JObject args)
        {
            return BuyPart(session.Account, "lanvaza_aircraft_bullets", (int?)args["bullet_id"] ?? 0, session.Account.Bullets, "aircraft/bullet");
        }

        [Handler("aircraft", "use_bullet")]
        private object UseBullet(Session session, JObject args)
        {
            return UsePart(session.Account, "lanvaza_aircraft_bullets", (int?)args["aircraft_id"] ?? 0, (int?)args["bullet_id"] ?? 0,
                session.Account.Bullets, (owned, id) => owned.bullet_id = id);
        }

        [Handler("wing_plane", "buy_wing_plane")]
        private object BuyWingPlane(Session session, JObject args)
        {
            Account a = session.Account;
            int id = (int?)args["wing_plane_id"] ?? 0;
            JObject goods = Goods(id);
            if (Row("lanvaza_wingplanes", id) == null || goods == null || a.WingPlanes.Any(w => w.id == id)) return new { code = 1 };
            return new { code = Buy(a, goods, () => a.WingPlanes.Add(new WingPlane { id = id, level = 1 }), "wing_plane/profile") };
        }

        [Handler("wing_plane", "use_wing_plane")]
        private object UseWingPlane(Session session, JObject args)
        {
            Account a = session.Account;
            WingPlane owned = a.WingPlanes.FirstOrDefault(w => w.id == ((int?)args["wing_plane_id"] ?? 0));
            if (owned == null) return new { code = 2 };
            if (a.CurWingPlanes.Any(w => w.id == owned.id) || a.CurWingPlanes.Count >= MaxWingPlanes) return new { code = 1 };
            a.CurWingPlanes.Add(new WingPlane { id = owned.id, level = owned.level });
            PushProfiles(a, "wing_plane/cur_wing_plane");
            return new { code = 200 };
        }

        [Handler("wing_plane", "unuse_wing_plane")]
        private object UnuseWingPlane(Session session, JObject args)
        {
            int id = (int?)args["wing_plane_id"] ?? 0;
            if (session.Account.CurWingPlanes.RemoveAll(w => w.id == id) == 0) return new { code = 2 };
            PushProfiles(session.Account, "wing_plane/cur_wing_plane");
            return new { code = 200 };
        }

        // Costs the current level's cost_money_count of cost_money_type; the reply carries the level reached.
        [Handler("wing_plane", "wing_plane_levelup")]
        private object WingPlaneLevelUp(Session session, JObject args)
        {
            Account a = session.Account;
            int id = (int?)args["wing_plane_id"] ?? 0;
            WingPlane owned = a.WingPlanes.FirstOrDefault(w => w.id == id);
            if (owned == null) return new { id, level = 0, code = 2 };
            JToken level = WingPlaneLevel(id, owned.level);
            if (WingPlaneLevel(id, owned.level + 1) == null) return new { id, owned.level, code = 3 };
            int code = Buy(a, (int)level["cost_money_type"], (int)level["cost_money_count"], () =>
            {
                owned.level++;
                a.CurWingPlanes.Where(w => w.id == id).ToList().ForEach(w => w.level = owned.level);
            }, "wing_plane/profile", "wing_plane/cur_wing_plane");
            return new { id, owned.level, code };
        }

        // Store goods (buy_type 1, remote) give count of item_id for money_number of money_type.
        [Handler("shop", "shop_buy_coin")]
        private object ShopBuy(Session session, JObject args)
        {
            Account a = session.Account;
            JObject goods = Row("lanvaza_goodss", (int?)args["goods_id"] ?? 0);
            if (goods == null || (int)goods["buy_type"] != 1) return new { code = 1 };
            return new { code = Buy(a, goods, () => Give(a, (int)goods["item_id"], (int)goods["count"])) };
        }

        // Battle part: call when a chaos fight of the account ends. The reduce_award_gamecount-th fight
        // starts reduce_award_time seconds in which chaos fights give no gold, announced by player/coin_rule.
        public void CountChaosFight(Account a)
        {
            lock (Gate)
            {
                JToken global = Table("lanvaza_global");
                if (a.ReduceAwardUntil > DateTime.UtcNow) return;
                chaosFights[a] = chaosFights.GetValueOrDefault(a) + 1;
                if (chaosFights[a] < (int)global["reduce_award_gamecount"]) return;
                chaosFights[a] = 0;
                a.ReduceAwardUntil = DateTime.UtcNow.AddSeconds((int)global["reduce_award_time"]);
                PushProfiles(a, "player/coin_rule");
            }
        }

        // The goods row that sells item id (aircraft, skin, bullet or wing plane).
        private JObject Goods(int itemId)
        {
            return (JObject)Table("lanvaza_goodss").FirstOrDefault(g => (int)g["item_id"] == itemId);
        }

        private JToken WingPlaneLevel(int id, int level)
        {
            return Table("lanvaza_wingplane_levels").FirstOrDefault(l => (int)l["wingplane_id"] == id && (int)l["level"] == level);
        }

        // A skin or bullet: its aircraft must be owned.
        private object BuyPart(Account a, string table, int id, List<int> owned, string profile)
        {
            JObject row = Row(table, id);
            JObject goods = Goods(id);
            if (row == null || goods == null || owned.Contains(id)) return new { code = 1 };
            if (!a.Aircrafts.Any(x => x.id == (int)row["aircraft_id"])) return new { code = 2 };
            return new { code = Buy(a, goods, () => owned.Add(id), profile) };
        }

        private object UsePart(Account a, string table, int aircraftId, int id, List<int> owned, Action<OwnedAircraft, int> use)
        {
            JObject row = Row(table, id);
            OwnedAircraft aircraft = a.Aircrafts.FirstOrDefault(x => x.id == aircraftId);
            if (row == null || (int)row["aircraft_id"] != aircraftId) return new { code = 1 };
            if (aircraft == null || !owned.Contains(id)) return new { code = 2 };
            use(aircraft, id);
            PushProfiles(a, "aircraft/profile");
            return new { code = 200 };
        }

        private int Buy(Account a, JObject goods, Action give, params string[] profiles)
        {
            return Buy(a, (int)goods["money_type"], (int)goods["money_number"], give, profiles);
        }

        // Pays number of money item moneyId, then gives and pushes item/profile and profiles (for diamonds
        // also what consuming them changes). 200, or the code of the missing money: 302 gold, 0 diamond.
        private int Buy(Account a, int moneyId, int number, Action give, params string[] profiles)
        {
            if (!TrySpend(a, moneyId, number)) return moneyId == 1 ? 302 : 0;
            give();
            PushProfiles(a, profiles.Prepend("item/profile").ToArray());
            if (moneyId == 2) DiamondsSpent(a);
            return 200;
        }

        // The consumption activities (types 7 total, 8 daily) count spent diamonds.
        private void DiamondsSpent(Account a)
        {
            PushProfiles(a, "activity/diamond");
            foreach (JObject ac in Table("lanvaza_activitys").Where(ac => (int)ac["type"] == 7 || (int)ac["type"] == 8))
            {
                Push(a.Session, "activity", "update", new { data = ActivityProfile(a, ac) });
            }
        }
    }
}
