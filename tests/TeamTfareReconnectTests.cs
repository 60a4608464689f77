// Team and bounty (tfare) modes, their reports, and reconnecting into a fight (issue: team and bounty
// modes): the team ready check, loading, fight and report; a refusal; the bounty sign-up, refund and
// rounds; kicked out of a team fight and back into it; and the rules under them.
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using LANVAZA;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Fights played with the game server use Ready's short server timings; the rest feed server
    /// messages straight into a client started without a game server.
    /// </summary>
    public class TeamTfareReconnectTests
    {
        private const string TeamButton = "UI_MainMenu/Center/Right/Button1";
        private const string Check = "UI_TeamMatching_Successful/Center/";
        private const string Bounty = "UI_ReportTfareMode/Center/";
        private const string Gold = "UI_MainMenu/Top/GameMoney/GameCoin/Text";
        private const string Diamonds = "UI_MainMenu/Top/GameMoney/GameDiamond/Num";

        // Logs in with short waits and fights (the server's test options); with fights, as the player
        // logs in after that many fights (the team button opens at teammode_limit_level).
        private static Play Ready(string account, int fights = 0, double fightSeconds = 2)
        {
            // A new Play per call; the caller's using disposes it.
            var play = new Play();
            // These timings are server settings: no match wait, a short fight, and short
            // ready-check and bounty gaps, so each fight and report fits within the tests' waits.
            play.Game.MatchWait = TimeSpan.Zero;
            play.Game.FightLength = TimeSpan.FromSeconds(fightSeconds);
            play.Game.ReadyCheck = TimeSpan.FromSeconds(4);
            play.Game.TfareBreak = TimeSpan.FromSeconds(0.3);
            play.Start().LogIn(account);
            if (fights == 0) return play;
            // The fight count is set under the server's Gate lock on the server account (account +
            // "1"), then a restart and second login let the client read it, since the team button
            // depends on fights fought.
            lock (play.Game.Gate) play.Game.GetAccount(account + "1").TotalFights = fights;
            return play.Restart().LogIn(account);
        }

        /// <summary>
        /// The Unity bool conversion is false when no manager exists or it has been destroyed; a
        /// turn id above 0 means the lock-step fight has begun.
        /// </summary>
        private static bool Fighting() => LockStepManager.Instance && LockStepManager.Instance.LockStepTurnID > 0;

        private static string State() => GameStateManager.Instance.CurrState.StateName;

        private static string Sprite(Play play, string path) => play.Person.Find(path).GetComponent<UnityEngine.UI.Image>().sprite.name;

        [Fact]
        public void TheReadyCheckLoadsEverySeatThenTheTeamFightAndItsReportPaysTheSide()
        {
            using var play = Ready("team-one", fights: 1);
            var account = play.Game.GetAccount("team-one1");
            int gold = int.Parse(play.Text(Gold));
            play.Click(TeamButton).Until(Check + "Confirm");
            // The count-down is read just after the view opens, so it is in 8 to 10.
            Assert.InRange(int.Parse(play.Text(Check + "Time")), 8, 10);
            // The nine robots accept on their own; the player's answer is the tenth
            play.Until(() => play.Text(Check + "ConfirmNum") == "9/10", "the robots' answers");
            // The player's confirm is the tenth answer.
            play.Click(Check + "Confirm");

            const string Own = "UI_TeamMatching_Loading/Top/TopTeam/Player1/";
            // The top team's Player1 is the player's own row.
            play.Until(Own + "name");
            Assert.Equal("team-one", play.Text(Own + "name"));
            // The bottom team's Player5 exists: ten seats split five and five.
            Assert.True(play.Shows("UI_TeamMatching_Loading/Bottom/BottomTeam/Player5"));
            // Its own row moves only by the progress the server relays (before the fight begins)
            var slider = play.Person.Find(Own + "percent_slider").GetComponent<UnityEngine.UI.Slider>();
            play.Until(Fighting, "the first turn");
            // The row has moved above 0 before the first turn.
            Assert.True(slider.value > 0);
            // The battle view has an HP bar for each of the ten players, Player0 to Player9.
            Assert.All(Enumerable.Range(0, 10), i => Assert.True(play.Shows("UI_Battle_Team/Top/Players/Player" + i + "/Hp")));

            // 15 s, more than the default, to cover loading plus the 2-second fight.
            play.Until("UI_ReportTeamMode/FullScreen/Button_ReturnToMainMenu", 15);
            int left = BattleInfoController.Instance.GetAllScoreByFaction(1), right = BattleInfoController.Instance.GetAllScoreByFaction(2);
            Assert.Equal((left.ToString(), right.ToString()), (play.Text("UI_Battle_Team/Top/ScoreBg/SocreLeft"), play.Text("UI_Battle_Team/Top/ScoreBg/SocreRight")));
            // Each win flag follows the faction scores; equal scores show neither.
            Assert.Equal((left > right, left < right), (play.Shows("UI_ReportTeamMode/Center/bg/Title/LeftWin"), play.Shows("UI_ReportTeamMode/Center/bg/Title/RightWin")));
            Assert.Contains("team-one", Enumerable.Range(1, 5).Select(r => play.Text("UI_ReportTeamMode/Center/bg/LeftLine/Rank" + r + "/Name")));

            // The player's side (left) won, or not (a draw wins nobody)
            bool won = left > right;
            // Report award row 200 is for a win and 201 otherwise; its type-0 entry is the gold
            // expected, e.g. a value of 300 means the coin label must rise by 300.
            int award = ConfigData.Instance.lanvaza_report_awards.First(a => a.id == (won ? 200 : 201)).awards.First(a => a.type == 0).value;
            play.Click("UI_ReportTeamMode/FullScreen/Button_ReturnToMainMenu").Until(() => play.Shows(Gold) && !play.Shows("UI_Loading"), "the main menu");
            play.Until(() => play.Text(Gold) == (gold + award).ToString(), "the award");
            // Read under the lock: one team fight, counted as won only if the left side scored
            // more.
            lock (play.Game.Gate) Assert.Equal((1, won ? 1 : 0), (account.TeamFights, account.TeamWins));
        }

        [Fact]
        public void ARefusalCancelsTheMatchForEveryoneAndWhoAcceptedQueuesAgain()
        {
            using var play = Ready("team-stay", fights: 1);
            // Set after Ready, so the login kept the zero wait; from now on matching waits one
            // second while the other player enters the wait room.
            play.Game.MatchWait = TimeSpan.FromSeconds(1);
            using var other = new RawPlayer(play, "team-leave", "team-leave");
            other.Send(new c2s_team_room_get_in_wait_room());
            play.Click(TeamButton).Until(Check + "Confirm").Click(Check + "Confirm");
            // Nine answers: the player and eight robots; the other player has not answered.
            play.Until(() => play.Text(Check + "ConfirmNum") == "9/10", "all but the other player");

            other.Send(new c2s_team_room_comfirm { is_comfirm = false });
            // The refusing player is told the fight is cancelled, with confirm false.
            Assert.False(other.Receive<s2c_team_room_cancel_fight>().confirm);
            // The refusal counts as the tenth answer.
            play.Until(() => play.Text(Check + "ConfirmNum") == "10/10", "the refusal");
            // Seat 10 shows the sprite the unit test below sets for a cancel.
            Assert.Equal("ico21", Sprite(play, Check + "Seats/player10"));
            // It queues again: a new ready check, now with robots only; refusing it ends the queue
            play.Until(() => !play.Shows("UI_TeamMatching_Successful"), "the check closed").Until(Check + "Cancel");
            // Cancel asks for confirmation; Button1 confirms it.
            play.Click(Check + "Cancel").Click("UI_Message_Box/Center/Button1");
            play.Until(() => !play.Shows("UI_TeamMatching_Successful") && !play.Shows("UI_BattleWait"), "both views closed");
            // A wait past the one-second match wait shows no new matching view opens.
            play.Person.Wait(1.5);
            Assert.False(play.Shows("UI_BattleWait"));
            Assert.True(play.Shows(TeamButton));
        }

        [Fact]
        public void TheQueueNoticeSignsUpQuittingRefundsAndTwoWonRoundsPayTheBounty()
        {
            // One-second rounds keep the bounty rounds short.
            using var play = Ready("tfare-one", fightSeconds: 1);
            int gold = int.Parse(play.Text(Gold)), diamonds = int.Parse(play.Text(Diamonds));
            int cost = ConfigData.Instance.lanvaza_global.tfare_mode_cost.number;
            // The server opens the bounty sign-up, and the notice reaches the logged-in player.
            Assert.True(play.Game.OpenTfare(6));
            play.Until("UI_Tfare_Prepare/Center/Confirm");
            // The notice's text names the fee from the global config.
            Assert.Contains($"{cost}钻石", play.Text("UI_Tfare_Prepare/Center/Content"));

            play.Click("UI_Tfare_Prepare/Center/Confirm").Until("UI_Tfare_Success/Center/CancelButton");
            // The fee is taken and the sign-up count reads 1.
            play.Until(() => play.Text(Diamonds) == (diamonds - cost).ToString() && play.Text("UI_Tfare_Success/Center/Num/cur") == "1", "the fee paid");
            play.Click("UI_Tfare_Success/Center/CancelButton").Click("UI_Message_Box/Center/Button1");
            // Quitting and confirming gives the diamonds back to their starting amount.
            play.Until(() => !play.Shows("UI_Tfare_Success") && play.Text(Diamonds) == diamonds.ToString(), "the refund");
            // Signing up again through the PK button keeps the player in for the rounds below.
            play.Click("UI_MainMenu/Center/Right/ButtonPK").Click("UI_Tfare_Prepare/Center/Confirm").Until("UI_Tfare_Success/Center/Time");

            // The sign-up ends: a won round waits for the next, the won final pays the entrants' fees in gold
            play.Until(Bounty + "next_game", 20);
            Assert.False(play.Shows(Bounty + "confirmButton"));
            play.Until(Bounty + "win/moneynum", 20);
            // The prize is cost × 100, e.g. a fee of 10 shows 1000.
            Assert.Equal((cost * 100).ToString(), play.Text(Bounty + "win/moneynum"));
            play.Click(Bounty + "confirmButton").Until(() => play.Shows(Gold) && !play.Shows("UI_Loading"), "the main menu");
            play.Until(() => play.Text(Gold) == (gold + cost * 100).ToString(), "the bounty");
        }

        [Fact]
        public void KickedOutOfATeamFightTheLoginKeepsNothingOfItAndLoggingInAgainRejoinsItUntilTheReport()
        {
            // A six-second fight lasts long enough for the kick and the second login.
            using var play = Ready("team-kicked", fights: 1, fightSeconds: 6);
            play.Click(TeamButton).Until(Check + "Confirm").Click(Check + "Confirm").Until(Fighting, "the first turn");
            // The server drops the player's account; the client shows a message box, and
            // confirming returns to the login screen.
            play.Game.Kick("team-kicked1");
            play.Until("UI_Message_Box/Center/Button1").Click("UI_Message_Box/Center/Button1").Until("UI_Login/Bottom/StartButton");
            Assert.False(play.Shows("UI_Battle") || play.Shows("BattleRoot(Clone)"));

            // Starting again with the same device id goes straight back into the running fight
            // instead of the main menu.
            play.Click("UI_Login/Bottom/StartButton").Until(Fighting, "the fight again");
            // Exactly one battle root: the rejoin did not add a second one.
            Assert.Single(EngineLoop.RootObjects, r => r && r.name == "BattleRoot(Clone)");
            play.Until("UI_ReportTeamMode/FullScreen/Button_ReturnToMainMenu", 15);
            play.Click("UI_ReportTeamMode/FullScreen/Button_ReturnToMainMenu").Until(() => play.Shows(Gold) && !play.Shows("UI_Loading"), "the main menu");
        }

        private static PlayerFightInfo Seat(int id, string nickname = null)
        {
            // A seat with no nickname is a robot.
            return new PlayerFightInfo { seat_id = id, is_ai = nickname == null, nickname = nickname, aircraft = new ProfileAircraft { id = 1001, skin_id = 2001, bullet_id = 3001 } };
        }

        // Seat 1 the player, seat 7 another, the rest robots.
        private static PlayerFightInfo[] Team(int first) => Enumerable.Range(first, 5).Select(i => Seat(i, i == 1 ? "me" : i == 7 ? "you" : null)).ToArray();

        [Fact]
        public void TeamOneIsFactionOneTeamTwoFactionTwoEachRobotAnotherAndTheLoadingSidesFollow()
        {
            // No game server: only the client's handling of the messages is tested.
            using var play = new Play(game: false).Start();
            string[] robots = ConfigData.Instance.lanvaza_aircraft_ai_robots.Select(r => r.name).ToArray();
            // Both fight-info messages carry the same seats, and each is checked in turn.
            foreach (TcpReceiveMsg info in new TcpReceiveMsg[] { new s2c_team_room_fight_info { seed = 5, team1 = Team(1), team2 = Team(6) }, new s2c_tfare_room_fight_info { seed = 5, team1 = Team(1), team2 = Team(6) } })
            {
                info.ProcessAction();
                PlayerFightInfo[] seats = GameData.BattleStateData.BattleSeats;
                Assert.Equal(Enumerable.Range(1, 10), seats.Select(s => s.seat_id));
                // Seats 1–5 are faction 1 and seats 6–10 faction 2.
                Assert.Equal(new[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 2 }, seats.Select(s => s.Faction));
                // Intersect drops duplicates, so a count of 8 means the eight robots got eight
                // different configured names.
                Assert.Equal(8, seats.Where(s => s.is_ai).Select(s => s.nickname).Intersect(robots).Count());
            }
            // The tfare message was handled last, so the mode is the bounty one.
            Assert.Equal(BattleMode.Tfare, GameData.BattleStateData.BattleMode);
            UIManager.Instance.OpenUI(LANVAZAConst.UI_TeamMatching_Loading);
            // "me" (seat 1) is the top team's first row; "you" (seat 7), the bottom team's second.
            Assert.Equal(("me", "you"), (play.Text("UI_TeamMatching_Loading/Top/TopTeam/Player1/name"), play.Text("UI_TeamMatching_Loading/Bottom/BottomTeam/Player2/name")));
            Assert.All(Enumerable.Range(1, 5), i => Assert.True(play.Shows("UI_TeamMatching_Loading/Top/TopTeam/Player" + i) && play.Shows("UI_TeamMatching_Loading/Bottom/BottomTeam/Player" + i)));
        }

        [Fact]
        public void TheReadyCheckCountsEachSeatsFirstAnswerAndShowsTheCancelAsARefusal()
        {
            using var play = new Play(game: false).Start();
            UIManager.Instance.OpenUI(LANVAZAConst.UI_TeamMatching_Successful);
            // Seat 3 answers twice and only its first answer counts; seat -1 is not counted, so
            // the total is 2.
            foreach (var (seat, yes) in new[] { (3, true), (5, true), (3, false), (-1, true) })
            {
                new s2c_team_room_comfirm { seat_id = seat, is_comfirm = yes }.ProcessAction();
            }
            Assert.Equal("2/10", play.Text(Check + "ConfirmNum"));
            // Answers fill the slots from player1 in order, whatever the seat ids.
            Assert.Equal(("ico20", "ico20"), (Sprite(play, Check + "Seats/player1"), Sprite(play, Check + "Seats/player2")));

            // The cancel adds a third answer, shown in the next slot with the refusal sprite.
            new s2c_team_room_cancel_fight { confirm = false }.ProcessAction();
            // One frame lets the view redraw before it is read.
            play.Person.Frame();
            Assert.Equal(("3/10", "ico21"), (play.Text(Check + "ConfirmNum"), Sprite(play, Check + "Seats/player3")));
            // The check then closes on its own within 3 s.
            play.Until(() => !play.Shows("UI_TeamMatching_Successful"), "the check closed", 3);
        }

        // The seats of a fought team fight, as its reports read them.
        private static void Fought()
        {
            GameData.BattleStateData.BattleSeats = Team(1).Concat(Team(6)).ToArray();
            // Seats 6–10 become faction 2, and each robot is named P plus its seat, e.g. seat 8 is
            // "P8".
            Array.ForEach(GameData.BattleStateData.BattleSeats, s => (s.Faction, s.nickname) = (s.seat_id > 5 ? 2 : 1, s.nickname ?? "P" + s.seat_id));
        }

        [Fact]
        public void TheTeamReportCrownsTheSideWithMoreScoreAndListsEachSide()
        {
            using var play = new Play(game: false).Start();
            Fought();
            // The player (seat 1, left) killed a monster
            Aircraft me = CharacterManager.Instance.CreateCharacter<Aircraft>(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Battle/CharacterModle/Aircraft")));
            me.CharacterData.InitIdentity(1, 1, nameof(Aircraft));
            me.CharacterData.PlayerName = "me";
            // One kill record worth 5 for the player, with no victim object: left 5 against right
            // 0, so the left side wins.
            BattleInfoController.Instance.AllKillMonsterInfos.Add(new KillMonsterInfo(me, null) { score = 5 });
            UIManager.Instance.OpenUI(LANVAZAConst.UI_ReportTeamMode);
            play.Person.Frame();
            const string Report = "UI_ReportTeamMode/Center/bg/";
            Assert.Equal((true, false), (play.Shows(Report + "Title/LeftWin"), play.Shows(Report + "Title/RightWin")));
            // Ten rows: ranks 1–5 on each of the left and right sides.
            var rows = Enumerable.Range(1, 5).SelectMany(r => new[] { "LeftLine", "RightLine" }.Select(side => Report + side + "/Rank" + r + "/")).ToList();
            Assert.Equal("5", play.Text(rows.Single(r => play.Text(r + "Name") == "me") + "KillNum"));
            // Names are sorted on both sides, so the right side must list seats 6–10 in any order.
            Assert.Equal(GameData.BattleStateData.BattleSeats.Skip(5).Select(s => s.nickname).OrderBy(n => n), rows.Where(r => r.Contains("Right")).Select(r => play.Text(r + "Name")).OrderBy(n => n));
        }

        [Fact]
        public void ABountyRoundShowsTheLossTheWaitForTheNextRoundOrTheWinWithItsMoney()
        {
            using var play = new Play(game: false).Start();
            Fought();
            string[] parts = { "win", "lose", "next_game", "confirmButton" };
            // A loss shows lose and confirm; a win with two teams left waits for the next round; a
            // win with one left shows nothing until the money result, which adds win and confirm.
            var rounds = new (TcpReceiveMsg[] results, string[] shown)[]
            {
                (new[] { new s2c_tfare_room_tfare_fight_result { result = false, leftTeamNum = 2 } }, new[] { "lose", "confirmButton" }),
                (new[] { new s2c_tfare_room_tfare_fight_result { result = true, leftTeamNum = 2 } }, new[] { "next_game" }),
                (new[] { new s2c_tfare_room_tfare_fight_result { result = true, leftTeamNum = 1 } }, new string[0]),
                (new TcpReceiveMsg[] { new s2c_tfare_room_tfare_fight_result { result = true, leftTeamNum = 1 }, new s2c_tfare_room_tfare_result { money = 2000 } }, new[] { "win", "confirmButton" })
            };
            foreach (var (results, shown) in rounds)
            {
                // Reopened each round and closed at the end, so each round starts from a new view.
                UIManager.Instance.OpenUI(LANVAZAConst.UI_ReportTfareMode);
                foreach (TcpReceiveMsg result in results) result.ProcessAction();
                // Where keeps the order of parts, so each expected list follows that order.
                Assert.Equal(shown, parts.Where(p => play.Shows(Bounty + p)));
                if (shown.Contains("win")) Assert.Equal("2000", play.Text(Bounty + "win/moneynum"));
                UIManager.Instance.CloseUI(LANVAZAConst.UI_ReportTfareMode, true);
            }
        }

        [Fact]
        public void ReconnectStepsRunInOrderFromTheTurnAfterTheCurrentOneThenTheLiveOnes()
        {
            // No Play here: the engine is reset and the two managers are created by hand.
            EngineLoop.Reset();
            GameData.BattleStateData = new BattleStateData();
            new GameObject("CharacterManager").AddComponent<CharacterManager>();
            new GameObject("LockStepManager").AddComponent<LockStepManager>();
            // Each step's op carries its step number as x; what runs is recorded in order
            var ran = new List<int>();
            var observer = new Observer();
            // The observer records element 2 of each notification's body, the x of the op that
            // ran.
            observer.AddMethod("CHARACTER_NOTIFY_BY_ID", body => ran.Add((int)((object[])body)[2]));
            observer.RegisterMessage();
            StepReceiveOperation[] Op(int step) => new[] { new StepReceiveOperation { seat_id = 1, x = step } };
            void Live(params int[] steps) => Array.ForEach(steps, s => new s2c_fight_step { step_id = s, op_list = Op(s) }.ProcessAction());
            // Each tick advances the engine by one fixed step.
            void Ticks(int n) => Enumerable.Range(0, n).ToList().ForEach(_ => EngineLoop.Step(Time.fixedDeltaTime));

            Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START");
            Live(1, 2);
            // Ten ticks run live steps 1 and 2.
            Ticks(10);
            // Back after a drop: the steps so far come in two chunks, from step 1
            new s2c_fight_reconn_data { args = new[] { 1, 2, 3 }.Select(s => new ReconnectData { p = Op(s) }).ToArray() }.ProcessAction();
            new s2c_fight_reconn_data { args = new[] { 4, 5 }.Select(s => new ReconnectData { p = Op(s) }).ToArray() }.ProcessAction();
            // The two chunks merge, numbered from step 1 across both: keys 1 to 5.
            Assert.Equal(Enumerable.Range(1, 5), GameData.BattleStateData.ReconnectActions.Keys.OrderBy(k => k));
            Ticks(1);
            // One tick replays the stored steps at once: turn 5 and 500 accumulated.
            Assert.Equal((5, 500), (LockStepManager.Instance.LockStepTurnID, CharacterManager.Instance.AccumulatedTime));
            Assert.Empty(GameData.BattleStateData.ReconnectActions);
            Live(5, 6);
            Ticks(5);
            // Steps 1 and 2 are not run again from the reconnect data, and the live step 5 is not
            // run twice, so each step runs once in order.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, ran);
            observer.RemoveMessage();
            // Reset again so the next test starts from a clean engine.
            EngineLoop.Reset();
        }
    }
}
