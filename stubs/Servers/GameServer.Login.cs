// Stand-in for the game's game server: heartbeat, login, player creation and the profile requests.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public partial class GameServer
    {
        // Battle part: true while a fight runs for the account (handshake in_fight).
        partial void CheckInFight(Account account, ref bool inFight);
        // Battle part: runs after a handshake 200 and its pushes (e.g. to resend a running fight).
        partial void AfterLogin(Session session);

        [Handler("heartbeat", "", Need.Nothing)]
        private object Heartbeat(Session session, JObject args)
        {
            return null;
        }

        // 401 unknown token, 404 no player yet (the session still belongs to the account), 200.
        // A second login of the account kicks its other session.
        [Handler("login", "handshake", Need.Nothing)]
        private object Handshake(Session session, JObject args)
        {
            if (!center.TryGetAccount((string)args["access_token"], out string name))
            {
                return new { code = 401, uuid = "", in_fight = false };
            }
            if (!accounts.TryGetValue(name, out Account account))
            {
                accounts[name] = account = new Account { Name = name, Uuid = Guid.NewGuid().ToString("N") };
            }
            if (account.Session != null && account.Session != session) KickSession(account.Session);
            if (session.Account != null && session.Account != account) session.Account.Session = null;
            session.Account = account;
            account.Session = session;
            if (!account.Created)
            {
                return new { code = 404, uuid = account.Uuid, in_fight = false };
            }
            bool inFight = false;
            CheckInFight(account, ref inFight);
            Push(session, "login", "handshake", new { code = 200, uuid = account.Uuid, in_fight = inFight });
            LoggedIn(account);
            PushProfiles(account, "player/coin_rule");
            AfterLogin(session);
            return null;
        }

        // 301 nickname taken (a player or a robot); 1 bad request or the player exists already.
        [Handler("player", "create", Need.Account)]
        private object PlayerCreate(Session session, JObject args)
        {
            string nickname = (string)args["nickname"] ?? "";
            int aircraftId = (int?)args["aircraft_id"] ?? 0;
            if (session.Account.Created || nickname.Trim().Length == 0
                || !Table("lanvaza_global")["init_aircrafts"].Values<int>().Contains(aircraftId))
            {
                return new { code = 1 };
            }
            if (NicknameTaken(nickname, session.Account))
            {
                return new { code = 301 };
            }
            CreatePlayer(session.Account, nickname, aircraftId);
            LoggedIn(session.Account);
            return new { code = 200 };
        }

        [Handler("player", "profile")]
        private object PlayerProfileRequest(Session session, JObject args) => Profile(session.Account, "player", "profile");

        [Handler("item", "profile")]
        private object ItemProfileRequest(Session session, JObject args) => Profile(session.Account, "item", "profile");

        [Handler("aircraft", "profile")]
        private object AircraftProfileRequest(Session session, JObject args) => Profile(session.Account, "aircraft", "profile");

        [Handler("aircraft", "skin")]
        private object AircraftSkinRequest(Session session, JObject args) => Profile(session.Account, "aircraft", "skin");

        [Handler("aircraft", "bullet")]
        private object AircraftBulletRequest(Session session, JObject args) => Profile(session.Account, "aircraft", "bullet");

        [Handler("task", "profile")]
        private object TaskProfileRequest(Session session, JObject args) => Profile(session.Account, "task", "profile");

        [Handler("activity", "profile")]
        private object ActivityProfileRequest(Session session, JObject args) => Profile(session.Account, "activity", "profile");
    }
}
