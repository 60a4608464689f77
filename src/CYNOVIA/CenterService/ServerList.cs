/*
 * One game server of the center service's list; runtime_state holds a ServerRuntimeState value.
 */
using System;

namespace CYNOVIA.CenterService
{
    [Serializable]
    public class ServerList
    {
        public int id;
        public string server_name;
        public string host;
        public int port;
        public int runtime_state;
    }
}
