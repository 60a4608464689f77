// The game's protocol (issue: log in, create a player and enter the main menu): frames and envelopes
// both ways, the receive scanner, and the profile replies that switch the login to the main menu.
using System.Collections.Generic;
using GameFramework;
using LANVAZA;
using Servers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The first two tests check message classes alone; the third starts the engine with only the
    /// center service, so replies are fed in by hand rather than arriving over a connection.
    /// </summary>
    public class ProtocolTests
    {
        [Fact]
        public void EncodeWritesTheLengthThenTheEnvelope()
        {
            // Each request is paired with the exact JSON its envelope must decrypt to; action and
            // args appear only when the message has them, so the heartbeat carries a name alone.
            var requests = new Dictionary<TcpSendMsg, string>
            {
                { new c2s_heartbeat(), "{\"name\":\"heartbeat\"}" },
                { new c2s_player_profile(), "{\"name\":\"player\",\"action\":\"profile\"}" },
                { new c2s_aircraft_use_aircraft { aircraft_id = 3 }, "{\"name\":\"aircraft\",\"action\":\"use_aircraft\",\"args\":{\"aircraft_id\":3}}" }
            };
            foreach (var (request, json) in requests)
            {
                Assert.True(request.Encode());
                byte[] packet = request.Packet;
                // The first two bytes hold the length of the rest, high byte first: a 20-byte
                // packet must read 18 from packet[0] << 8 | packet[1].
                Assert.Equal(packet.Length - 2, packet[0] << 8 | packet[1]);
                // The bytes after the length are XXTEA-encrypted with the server's key, and
                // decrypting them must give the envelope character for character, so key order and
                // spacing matter.
                Assert.Equal(json, Xxtea.XXTEA.DecryptToString(packet[2..], GameServer.Key));
            }
        }

        [Fact]
        public void TheScannerKeepsObjectArgsAndWrapsArrayAndStringArgs()
        {
            // An object args comes back as it is, while an array or a string args comes back
            // wrapped under an "args" key; name and action sit at different places in each input
            // to show the scanner finds them anywhere.
            var cases = new[]
            {
                ("{\"name\":\"player\",\"action\":\"profile\",\"args\":{\"player\":{\"nickname\":\"a\",\"avatar\":[1,2]}}}", "{\"player\":{\"nickname\":\"a\",\"avatar\":[1,2]}}"),
                ("{\"args\":[{\"id\":1,\"number\":5},{\"id\":2,\"number\":6}],\"name\":\"player\",\"action\":\"profile\"}", "{\"args\":[{\"id\":1,\"number\":5},{\"id\":2,\"number\":6}]}"),
                ("{\"action\":\"profile\",\"args\":\"text\",\"name\":\"player\"}", "{\"args\":\"text\"}")
            };
            foreach (var (json, args) in cases)
            {
                var wrap = new TcpReceiveMsgFactory.TcpReceiveMsgWrap();
                wrap.Parse(json);
                Assert.Equal(("player", "profile", args), (wrap.name, wrap.action, wrap.args));
            }
        }

        [Fact]
        public void TheLoginSwitchesToTheMainMenuOnlyOnceAllFiveProfilesCame()
        {
            using var play = new Play(game: false).Start();
            // A bullet reply with no args makes ProcessAction report false.
            Assert.False(new s2c_aircraft_bullet().ProcessAction());
            var replies = new TcpReceiveMsg[]
            {
                new s2c_item_profile { args = new[] { new ProfileItem { id = 1, number = 7 } } },
                new s2c_aircraft_bullet { args = new[] { 3001 } },
                new s2c_aircraft_profile { args = new[] { new ProfileAircraft { id = 1001, skin_id = 2001, bullet_id = 3001 } } },
                new s2c_aircraft_skin { args = new[] { 2001 } },
                new s2c_player_profile { player = new ProfilePlayer { nickname = "five", cur_aircraft_id = 1001, avatar = new int[0] } }
            };
            foreach (TcpReceiveMsg reply in replies)
            {
                // Checked before each reply, so the profile may count as complete only once the
                // fifth has been handled.
                Assert.False(ProfileData.Instance.IsInitComplete());
                Assert.True(reply.ProcessAction());
                // One short wait runs frames so the state manager can act on the change before the
                // state is read.
                play.Person.Wait(0.05);
                // replies[^1] is the player profile; each earlier reply must leave the login state
                // in place.
                Assert.Equal(reply == replies[^1] ? "GameStateMainMenu" : "GameStateLogin", GameStateManager.Instance.CurrState.StateName);
            }
            Assert.True(ProfileData.Instance.IsInitComplete());
        }
    }
}
