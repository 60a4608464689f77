/*
 * Replies of the center service, filled from its JSON with JsonUtility: the server list (plus the
 * server the player picked) and the account login (the token the game server takes at handshake).
 */
using System;
using System.Collections.Generic;

namespace CYNOVIA.CenterService
{
    [Serializable]
    public class ServerListResult
    {
        public bool status;
        public ServerListRecords data = new ServerListRecords();

        // Set by CenterService.SetCurrentServerWithID; not part of the reply.
        public ServerList CurrentServer { get; internal set; }
    }

    [Serializable]
    public class ServerListRecords
    {
        public List<ServerList> records = new List<ServerList>();
    }

    [Serializable]
    public class AccountResult
    {
        public bool status;
        public AccountToken data = new AccountToken();
    }

    [Serializable]
    public class AccountToken
    {
        public string token = "";
    }
}
