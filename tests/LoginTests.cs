// Log in, create a player and enter the main menu over the game's own protocol, as a person would
// (issue: log in, create a player and enter the main menu).
using System.Linq;
using LANVAZA;
using Servers;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        [Fact]
        public void NewAccountStartShowsTheWaitMaskThenTheSignUpScreen()
        {
            using var play = new Play().Start();
            // The identifier is set before the click that logs in; the server account looked up
            // below is this identifier followed by 1.
            UnityEngine.SystemInfo.deviceUniqueIdentifier = "rookie";
            play.Person.Click("UI_Login/Bottom/StartButton");
            // The mask is checked straight after the click, with no wait, so it must already be
            // shown by then.
            Assert.True(play.Shows("UI_NetworkWait_Mask"));
            play.Until("UI_SignUp/Bottom/ConfirmButton");
            Assert.False(play.Shows("UI_NetworkWait_Mask"));
            // Reaching the sign-up screen does not create the account; Created stays false until a
            // name is confirmed.
            Assert.False(play.Game.GetAccount("rookie1").Created);
        }

        [Fact]
        public void EachAircraftShowsItsGirlModelDescriptionAndStatsAndRandomNameFillsAName()
        {
            using var play = new Play().Start();
            play.Click("UI_Login/Bottom/StartButton").Until("UI_SignUp/Bottom/ConfirmButton");
            ConfigData config = ConfigData.Instance;
            string[] bars = { "Attack", "Speed", "CriticalStrike", "Hp", "Defense" };
            // The first aircraft is shown before any click, on the same scale
            lanvaza_aircraft first = config.lanvaza_aircrafts.First(a => a.id == config.lanvaza_global.init_aircrafts[0]);
            // Bar values are stat divided by 300, compared to three decimal places; for example an
            // att of 150 gives 0.5.
            Assert.Equal(first.att / 300f, play.Person.Find("UI_SignUp/Center/Property/info/Attack").GetComponent<Slider>().value, 3);
            // Going from the last aircraft down to the first means every click moves away from the
            // current selection, so index 0 is also checked after a real switch back to it.
            for (int i = config.lanvaza_global.init_aircrafts.Length - 1; i >= 0; i--)
            {
                lanvaza_aircraft aircraft = config.lanvaza_aircrafts.First(a => a.id == config.lanvaza_global.init_aircrafts[i]);
                play.Click("UI_SignUp/Center/Aircrafts/aircraft" + i);
                Assert.Equal("girl_" + aircraft.id, play.Person.Find("UI_SignUp/Bottom/Girl").GetComponent<Image>().sprite.name);
                // The model holder must contain exactly one child, the clone of the default skin,
                // so a switch has to remove the previous model.
                Assert.Equal(new[] { "Skin_" + aircraft.default_skin_id + "(Clone)" }, play.Person.Find("UI_SignUp/Center/Model").transform.Cast<UnityEngine.Transform>().Select(t => t.name));
                Assert.Equal(aircraft.description, play.Text("UI_SignUp/Bottom/Description/descriptionText"));
                // Values follow the same order as the bar names.
                int[] values = { aircraft.att, aircraft.movespeed, aircraft.crit, aircraft.hp, aircraft.def };
                for (int j = 0; j < bars.Length; j++)
                {
                    Assert.Equal(values[j].ToString(), play.Text("UI_SignUp/Center/Property/info/" + bars[j] + "/Value"));
                    Assert.Equal(values[j] / 300f, play.Person.Find("UI_SignUp/Center/Property/info/" + bars[j]).GetComponent<Slider>().value, 3);
                }
            }

            // Clearing the field first ensures any name read afterwards was put there by
            // RandomName.
            play.Person.Type("UI_SignUp/Bottom/InputField", "");
            play.Click("UI_SignUp/Bottom/RandomName");
            string name = play.Person.Find("UI_SignUp/Bottom/InputField").GetComponent<InputField>().text;
            // A first name and one or two last names
            var lasts = config.lanvaza_random_names.SelectMany(r => r.lastname.Split(',')).ToList();
            // Both pools are comma-separated lists; with first name a and last names b and c, twos
            // holds ab and ac, and the accepted set adds abb, abc, acb and acc.
            var twos = config.lanvaza_random_names.SelectMany(r => r.firstname.Split(',')).SelectMany(f => lasts.Select(l => f + l)).ToList();
            Assert.Contains(name, twos.Concat(twos.SelectMany(t => lasts.Select(l => t + l))));
        }

        [Fact]
        public void SignUpRefusesAnEmptyForbiddenTooLongOrRobotNameWithoutAsking()
        {
            using var play = new Play().Start();
            UnityEngine.SystemInfo.deviceUniqueIdentifier = "rookie";
            play.Click("UI_Login/Bottom/StartButton").Until("UI_SignUp/Bottom/ConfirmButton");
            // Each pair is a name and the box text it must produce: empty, a forbidden name, one
            // too long, and the name of the first AI robot in the config.
            var refusals = new[]
            {
                ("", "请输入昵称"),
                ("飞行GM", "名字不合法，请重新输入"),
                ("abcdef一二三四", "名字大于12个字符，请重新输入"),
                (ConfigData.Instance.lanvaza_aircraft_ai_robots[0].name, "昵称已存在，请重新输入")
            };
            foreach (var (name, box) in refusals)
            {
                play.Person.Type("UI_SignUp/Bottom/InputField", name);
                play.Click("UI_SignUp/Bottom/ConfirmButton");
                Assert.Equal(box, play.Text("UI_Message_Box/Center/Content"));
                play.Click("UI_Message_Box/Center/Button1");
                Assert.False(play.Shows("UI_Message_Box"));
            }
            // The wait gives any request sent by mistake time to reach the server before Created
            // is checked.
            play.Person.Wait(0.3);
            Assert.False(play.Game.GetAccount("rookie1").Created);
            Assert.True(play.Shows("UI_SignUp/Bottom/ConfirmButton"));
        }

        [Fact]
        public void AFreeNameRunsTheTutorialAndTheLoadingIntoTheMainMenuWithTheServersProfile()
        {
            using var play = new Play().Start();
            UnityEngine.SystemInfo.deviceUniqueIdentifier = "rookie";
            play.Click("UI_Login/Bottom/StartButton").Until("UI_SignUp/Bottom/ConfirmButton");
            // The second aircraft is picked, and the server account is later expected to hold 1002
            // as its current aircraft.
            play.Click("UI_SignUp/Center/Aircrafts/aircraft1");
            play.Person.Type("UI_SignUp/Bottom/InputField", "一二三四五六");
            play.Click("UI_SignUp/Bottom/ConfirmButton").Until("UI_OverView/Bottom/nextbutton");
            Assert.False(play.Shows("UI_SignUp"));
            // The step count comes from the prefab's children, so the loop follows however many
            // steps it has, and each step must show its girl while the next one is still hidden.
            int steps = play.Person.Find("UI_OverView/Center").transform.childCount;
            for (int i = 1; i <= steps; i++)
            {
                Assert.True(play.Shows("UI_OverView/Center/step" + i + "/girl"));
                Assert.False(play.Shows("UI_OverView/Center/step" + (i + 1)));
                play.Click("UI_OverView/Bottom/nextbutton");
            }
            Assert.False(play.Shows("UI_OverView"));

            play.Until("UI_Loading/Bottom/ProgressBar/PercentBg/percent");
            Assert.Contains(play.Text("UI_Loading/Center/TipBg/content"), ConfigData.Instance.lanvaza_helptips.Select(t => t.helptip_content));
            // The percent text ends in %, so for example 40% parses as 40.
            int first = int.Parse(play.Text("UI_Loading/Bottom/ProgressBar/PercentBg/percent").TrimEnd('%'));
            play.Person.Wait(0.1);
            // Either loading has already finished within 0.1 seconds, or the percent must have
            // risen since the first reading.
            Assert.True(!play.Shows("UI_Loading") || int.Parse(play.Text("UI_Loading/Bottom/ProgressBar/PercentBg/percent").TrimEnd('%')) > first);

            play.Until(() => play.Shows("UI_MainMenu/Top/RoleInfo/Text_Name") && !play.Shows("UI_Loading"), "the main menu");
            GameServer.Account account = play.Game.GetAccount("rookie1");
            Assert.Equal(1002, account.CurAircraftId);
            Assert.Equal("一二三四五六", play.Text("UI_MainMenu/Top/RoleInfo/Text_Name"));
            Assert.Equal("1", play.Text("UI_MainMenu/Top/RoleInfo/Text_Level"));
            // The coin and diamond counts on the main menu come from the server account's Items at
            // keys 1 and 2.
            Assert.Equal(account.Items[1].ToString(), play.Text("UI_MainMenu/Top/GameMoney/GameCoin/Text"));
            Assert.Equal(account.Items[2].ToString(), play.Text("UI_MainMenu/Top/GameMoney/GameDiamond/Num"));
        }

        [Fact]
        public void ANameAnotherPlayerTookShowsTheServers301Box()
        {
            // A first device takes the name, then the game restarts so that a second device can
            // try the same name.
            using var play = new Play().Start().LogIn("first", "王牌飞行员");
            play.Restart();
            UnityEngine.SystemInfo.deviceUniqueIdentifier = "second";
            play.Click("UI_Login/Bottom/StartButton").Until("UI_SignUp/Bottom/ConfirmButton");
            play.Person.Type("UI_SignUp/Bottom/InputField", "王牌飞行员");
            // Unlike the local refusals, this box needs a reply from the server, so the test waits
            // for it with Until.
            play.Click("UI_SignUp/Bottom/ConfirmButton").Until("UI_Message_Box/Center/Content");
            Assert.Equal("昵称已存在，请重新输入", play.Text("UI_Message_Box/Center/Content"));
            Assert.False(play.Game.GetAccount("second1").Created);
            Assert.True(play.Shows("UI_SignUp/Bottom/ConfirmButton"));
        }

        [Fact]
        public void CenterRefusingTheLoginShowsItsBox()
        {
            using var play = new Play().Start();
            // The center refuses only from this point on, so fetching the server list during Start
            // is unaffected.
            play.Center.RefuseLogin = true;
            play.Click("UI_Login/Bottom/StartButton").Until("UI_Message_Box/Center/Content");
            Assert.Equal("无法登陆账号中心服", play.Text("UI_Message_Box/Center/Content"));
            Assert.False(play.Shows("UI_SignUp"));
        }

        [Fact]
        public void GameServerDownShowsItsBoxWhoseButtonRetriesAndLogsInOnceItIsUp()
        {
            using var play = new Play().Start();
            play.Game.Stop();
            play.Click("UI_Login/Bottom/StartButton").Until("UI_Message_Box/Center/Content");
            Assert.Equal("无法连接游戏服", play.Text("UI_Message_Box/Center/Content"));

            // While the game server stays down, the button's retry brings the same box back.
            play.Click("UI_Message_Box/Center/Button1");
            play.Until(() => play.Shows("UI_Message_Box"), "the box again");
            Assert.Equal("无法连接游戏服", play.Text("UI_Message_Box/Center/Content"));

            play.Game.Start();
            // Once the server is up, one more retry reaches the sign-up screen and leaves neither
            // the box nor the wait mask behind.
            play.Click("UI_Message_Box/Center/Button1").Until("UI_SignUp/Bottom/ConfirmButton");
            Assert.False(play.Shows("UI_Message_Box") || play.Shows("UI_NetworkWait_Mask"));
        }

        [Fact]
        public void AKickShowsItsBoxWhoseButtonReturnsToTheLoginScreenWhereANewLoginWorks()
        {
            using var play = new Play().Start().LogIn("pilot");
            // Kick's result is expected to be 1 for this logged-in account.
            Assert.Equal(1, play.Game.Kick("pilot1"));
            play.Until("UI_Message_Box/Center/Button1");
            Assert.Equal("异常数据", play.Text("UI_Message_Box/Center/Content"));

            play.Click("UI_Message_Box/Center/Button1").Until("UI_Login/Bottom/StartButton");
            Assert.False(play.Shows("UI_Message_Box"));
            Assert.False(play.Shows("UI_MainMenu"));
            // After returning to the login screen, logging in again with the same account must
            // reach the main menu once more.
            play.LogIn("pilot");
            Assert.Equal("pilot", play.Text("UI_MainMenu/Top/RoleInfo/Text_Name"));
        }
    }
}
