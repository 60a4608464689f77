// Melee (issue: chaos matchmaking, the battle and its report): waiting and cancelling, a battle driven
// by the joystick, attack and skill buttons through the lockstep until the fight ends, the report and its
// gold in the main menu, and the lockstep's turn handling.
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using LANVAZA;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MeleeFlowTests
    {
        private const string Melee = "UI_MainMenu/Center/Right/Button0";
        private const string Report = "UI_ReportMeleeMode/Center/RankList/Rank";
        private const string Gold = "UI_MainMenu/Top/GameMoney/GameCoin/Text";

        // Logs in with short waits and fights (the server's test options).
        private static Play Ready(string account, double fightSeconds = 2)
        {
            var play = new Play();
            play.Game.MatchWait = TimeSpan.Zero;
            play.Game.FightLength = TimeSpan.FromSeconds(fightSeconds);
            return play.Start().LogIn(account);
        }

        private static bool Fighting()
        {
            return LockStepManager.Instance && LockStepManager.Instance.LockStepTurnID > 0;
        }

        private static string State()
        {
            return GameStateManager.Instance.CurrState.StateName;
        }

        // Runs frames until done; the last lockstep turn seen.
        private static int Turns(Play play, Func<bool> done, string what, double seconds)
        {
            int turn = 0;
            play.Until(() => (turn = Fighting() ? LockStepManager.Instance.LockStepTurnID : turn) < 0 || done(), what, seconds);
            return turn;
        }

        [Fact]
        public void WaitShowsTheTimeCancelGoesBackAndJoiningAgainStartsTheBattle()
        {
            using var play = Ready("melee-wait");
            play.Game.MatchWait = TimeSpan.FromMinutes(1);
            play.Click(Melee).Until(() => play.Shows("UI_BattleWait") && play.Text("UI_BattleWait/Top/Text_time") == "00:00:01", "a second of waiting");

            play.Click("UI_BattleWait/Top/CancelButton").Until(() => !play.Shows("UI_BattleWait"), "the wait view closed");
            Assert.True(play.Shows(Melee));

            // A seat still held would keep the one-minute wait
            play.Game.MatchWait = TimeSpan.Zero;
            play.Click(Melee).Until("UI_Loading/Bottom/ProgressBar").Until(Fighting, "the first turn");
            Assert.False(play.Shows("UI_Loading"));
            var names = CharacterManager.Instance.FindCharacters<Aircraft>().Select(a => a.CharacterData.PlayerName).ToList();
            Assert.Equal(6, names.Count);
            Assert.Equal("melee-wait", ((Aircraft)CharacterManager.Instance.SelfCharacter).CharacterData.PlayerName);
            Assert.Equal(names.OrderBy(n => n, StringComparer.Ordinal), Enumerable.Range(1, 6).Select(i => play.Text("UI_Battle_Chaos/Top/LeaderBoardBg/RankList/Rank" + i + "/Name")));
        }

        // The stick turns the plane at once and steers it when the server echoes it, the held attack
        // button fires and hits, the skill button casts, until the fight ends.
        [Fact]
        public void JoystickAttackAndSkillActThroughTheServersStepsUntilTheFightEnds()
        {
            using var play = Ready("melee-fly", 8);
            play.Click(Melee).Until(Fighting, "the first turn");
            var self = (Aircraft)CharacterManager.Instance.SelfCharacter;
            AircraftData data = self.CharacterData;
            play.Until(() => self.IsAlive, "the aircraft born");
            Func<bool> ownBullets = () => CharacterManager.Instance.FindCharacters<Bullet>(b => b.CharacterData.faction == data.faction).Count > 0;
            Assert.False(ownBullets());

            // The stick toward the middle, the long way across
            int stick = data.position.y > 0 ? -500 : 500;
            play.Person.Run("down UI_Battle/Joystick");
            // Pressed at the screen's bottom left corner, the stick's area centres there
            Assert.Equal(new Vector3(-GameData.ScreenWidth / 2f, -GameData.ScreenHeight / 2f, 0), play.Person.Find("UI_Battle/Joystick/JoystickArea").transform.localPosition);
            play.Person.Run("drag UI_Battle/Joystick 0 " + stick);
            Assert.Equal((0L, Math.Sign(stick) * 100_000L), (data.targetDirection.x, data.targetDirection.y));
            play.Until(() => data.direction.x == 0 && data.direction.y * stick > 0, "the server's echo");
            play.Person.Run("down UI_Battle/Bottom/AttackButton");
            play.Until(ownBullets, "a shot of its own");
            // Five turns of flight, counted in turns: a slow frame must not shorten them
            IntVector2 from = data.position;
            int turn = LockStepManager.Instance.LockStepTurnID;
            play.Until(() => LockStepManager.Instance.LockStepTurnID >= turn + 5, "five turns");
            IntVector2 moved = data.position - from;
            Assert.True(moved.y * stick > 0 && Math.Abs(moved.x) < Math.Abs(moved.y) / 5, $"flew along the stick: {moved.x}, {moved.y}");
            Monster monster = CharacterManager.Instance.FindCharacters<Monster>(m => m.IsAlive && m.CharacterData.monsterData.boss_ai_id == 0)[0];
            monster.CharacterData.position = data.position + new IntVector2(0, Math.Sign(stick) * 200);
            play.Until(() => monster.CharacterData.attribute.currHp < monster.CharacterData.attribute.Hp, "a hit");
            play.Person.Run("up UI_Battle/Bottom/AttackButton");

            string skillBullet = ConfigData.Instance.lanvaza_skill_bullets.First(b => b.id == data.battleSkill.skillData.skill_bullet_id).asset;
            play.Click("UI_Battle/Bottom/SpeedUpButton");
            play.Until(() => CharacterManager.Instance.FindCharacters<Bullet>(b => b.CharacterData.faction == data.faction && b.CharacterData.asset == skillBullet).Count > 0, "the skill's bullets");
            var bar = play.Person.Find("UI_Battle/Bottom/SpeedUpButton/EnergyBar").GetComponent<UnityEngine.UI.Image>();
            play.Until(() => bar.fillAmount < 0.1f, "the cool-down on the skill button");

            play.Until(() => State() == "GameStateReport", "the fight's end", 10);
            // The HUD counted the mode's time down by the 8 s the server fought: 80 turns
            int left = ConfigData.Instance.lanvaza_global.battle_chaos_mode_time / 1000 - 8;
            Assert.Equal($"{left / 60:00}:{left % 60:00}", play.Text("UI_Battle_Chaos/Top/TimeBg/Time"));
        }

        [Fact]
        public void ReportShowsRanksAndGoldThenTheMainMenuTheNewBalanceAndASecondBattleWorks()
        {
            using var play = Ready("melee-report");
            Servers.GameServer.Account account = play.Game.GetAccount("melee-report1");
            int balance = int.Parse(play.Text(Gold));
            for (int battle = 1; battle <= 2; battle++)
            {
                // Each battle's lockstep runs from turn 1 (20 turns in 2 s)
                Assert.InRange(Turns(play.Click(Melee), () => play.Shows("UI_ReportMeleeMode/Bottom/Button_ReturnToMainMenu"), "the report", 15), 10, 20);
                var rows = Enumerable.Range(1, 6).Select(r => (name: play.Text(Report + r + "/PlayerName"), score: int.Parse(play.Text(Report + r + "/PlayerScore")), gold: play.Text(Report + r + "/CoinNum"))).ToList();
                Assert.Equal(rows.OrderByDescending(r => r.score).Select(r => r.score), rows.Select(r => r.score));
                int rank = rows.FindIndex(r => r.name == "melee-report");
                int won = ConfigData.Instance.lanvaza_report_awards.First(a => a.id == 100 + rank).awards.First(a => a.type == 0).value;
                // The second fight starts under the reduced-gold rule: no gold
                won = battle == 1 ? won : 0;
                Assert.Equal(won.ToString(), rows[rank].gold);

                play.Click("UI_ReportMeleeMode/Bottom/Button_ReturnToMainMenu").Until(() => play.Shows(Gold) && !play.Shows("UI_Loading"), "the main menu");
                balance += won;
                play.Until(() => play.Text(Gold) == balance.ToString(), "the new balance");
                Assert.False(play.Shows("BattleRoot(Clone)"));
                // The reduced-gold banner counts from the time the server has left
                if (battle == 2) play.Until(() => play.Shows("UI_MainMenu/Top/AwardTip/Text") && play.Text("UI_MainMenu/Top/AwardTip/Text").Contains("00：59："), "the banner");
                lock (play.Game.Gate)
                {
                    Assert.Equal(battle, account.TotalFights);
                    account.ReduceAwardUntil = DateTime.UtcNow.AddHours(1);
                }
            }
        }

        [Fact]
        public void AfterTheGameServerWasDownMidFightTheClientIsBackInTheFightAndCatchesUp()
        {
            using var play = Ready("melee-back", 6);
            play.Click(Melee).Until(Fighting, "the first turn");
            play.Game.Stop();
            play.Until("UI_Message_Box/Center/Button1", 15);
            play.Game.Start();
            play.Click("UI_Message_Box/Center/Button1");
            // Still in the battle, it gets the steps it missed and runs nearly all 60 before the end
            Assert.InRange(Turns(play, () => State() != "GameStateBattle", "the fight's end", 10), 50, 60);
            // and its next battle starts as any other
            const string Back = "UI_ReportMeleeMode/Bottom/Button_ReturnToMainMenu";
            play.Until(Back).Click(Back).Until(() => play.Shows(Melee) && !play.Shows("UI_Loading"), "the main menu");
            play.Click(Melee).Until(Fighting, "the next battle's first turn");
        }

        // The lockstep on its own: turns delivered as s2c_fight_step delivers them, ticks of 20 ms.
        private sealed class Recorded : StepAction
        {
            public List<int> Log;

            public override void ProcessAction()
            {
                Log.Add(PlayerID);
            }
        }

        private static List<int> LockStep()
        {
            EngineLoop.Reset();
            new GameObject("CharacterManager").AddComponent<CharacterManager>();
            new GameObject("LockStepManager").AddComponent<LockStepManager>();
            return new List<int>();
        }

        // Each turn's one action records the turn (plus tag) when it runs.
        private static void Deliver(List<int> log, int tag, params int[] turns)
        {
            foreach (int turn in turns)
            {
                Facade.Instance.SendMessageCommand("LOCKSTEP_RECIEVE_ACTIONS", turn, new StepAction[] { new Recorded { PlayerID = turn + tag, Log = log } });
            }
        }

        private static void Ticks(int n)
        {
            for (int i = 0; i < n; i++)
            {
                EngineLoop.Step(Time.fixedDeltaTime);
            }
        }

        [Fact]
        public void TurnsRunInOrderOncePerFiveTicksAfterTheStartAndRepeatsAreIgnored()
        {
            List<int> log = LockStep();
            Deliver(log, 0, 2, 1);
            Ticks(10);
            Assert.Empty(log);

            Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START");
            Ticks(5);
            Assert.Equal(new[] { 1 }, log);
            Assert.Equal(100, CharacterManager.Instance.AccumulatedTime);
            Deliver(log, 100, 1, 2);
            Deliver(log, 0, 3);
            Ticks(10);
            Assert.Equal(new[] { 1, 2, 3 }, log);
            Assert.Equal(300, CharacterManager.Instance.AccumulatedTime);
        }

        [Fact]
        public void AMissingTurnHoldsTheLogicAndABacklogIsCaughtUpFaster()
        {
            List<int> log = LockStep();
            Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START");
            Deliver(log, 0, 1, 3);
            Ticks(20);
            Assert.Equal(new[] { 1 }, log);
            Assert.Equal(100, CharacterManager.Instance.AccumulatedTime);

            // Four turns due at once run in fewer ticks than the 20 of normal pace
            Deliver(log, 0, 2, 4, 5);
            Ticks(13);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, log);
            Assert.Equal(500, CharacterManager.Instance.AccumulatedTime);
        }
    }
}
