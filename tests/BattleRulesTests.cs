// The battle itself (issue: melee, the battle and its report): the fixed-point vector, steering and the
// wall, bullets and damage, buffs, the skill and its cool-down, medicine, monsters, death, respawn and
// level-up, the tips' triggers, robots, and two clients fed the same steps agreeing.
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using LANVAZA;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleRulesTests
    {
        // A melee run here as the game runs it: fight_info enters GameStateBattle, begin_fight starts the
        // lockstep, and each Turn plays the server's part with one s2c_fight_step. Seats 1 (self) and 2
        // are steered by the steps, the others are robots.
        private sealed class Fight : IDisposable
        {
            /// <summary>
            /// Seconds per engine step in Until. The agreement test runs the same fight at 0.1 and
            /// at 1/30 to show that the frame rate does not change the outcome.
            /// </summary>
            private readonly float frame;
            /// <summary>
            /// How many "Error" lines Debug.Logged already held when this fight began. Dispose
            /// skips that many, so earlier tests' errors do not fail this one.
            /// </summary>
            private readonly int errors;
            /// <summary>
            /// The step_id of the last s2c_fight_step sent. Turn increments it first, so ids run 1,
            /// 2, 3 and so on.
            /// </summary>
            private int step;

            // Each fight starts from the shipped config, which config may change first
            public Fight(int robots = 0, int seed = 7, float frame = 0.1f, int wingPlane = 0, Action<ConfigData> config = null)
            {
                // EngineLoop.Reset runs before the config loads and before GameMain exists, so
                // nothing from an earlier fight steps along with this one.
                this.frame = frame;
                EngineLoop.Reset();
                ConfigData.LoadConfigData();
                // The callback runs after the shipped config is loaded but before GameMain and
                // fight_info, so its edits are in place when the battle builds its monsters and
                // weathers.
                config?.Invoke(ConfigData.Instance);
                // Debug.Logged is shared, so every read of it, here and in Dispose, takes its
                // lock.
                lock (Debug.Logged) errors = Debug.Logged.Count(l => l.StartsWith("Error"));
                new GameObject("GameMain").AddComponent<GameMain>();
                // Seat 1 is the local player, the one the UI paths in Shown and Text refer to.
                GameData.BattleStateData.SelfSeatId = 1;
                // This is cleared so that the wait after fight_info waits for this fight's
                // loading, not a value left over from a previous fight.
                GameData.BattleStateData.loadingCompleted = false;
                // Self wears skin 2002 (attack +10)
                PlayerFightInfo[] seats = Enumerable.Range(1, 2 + robots).Select(i => new PlayerFightInfo { seat_id = i, is_ai = i > 2, nickname = "P" + i,
                    aircraft = new ProfileAircraft { id = 1001, skin_id = i == 1 ? 2002 : 2001, bullet_id = 3001 } }).ToArray();
                // Only seat 1 can get a wing plane. The default wingPlane of 0 gives it none.
                seats[0].cur_wing_plane = wingPlane == 0 ? null : new[] { new ProfileWingPlane { id = wingPlane, level = 1 } };
                new s2c_chaos_room_fight_info { seed = seed, seat = seats }.ProcessAction();
                // Loading runs on engine steps, so the fight is stepped until loading completes,
                // at most 1000 frames. Only then does begin_fight start the lockstep.
                Until(() => GameData.BattleStateData.loadingCompleted);
                new s2c_chaos_room_begin_fight { code = 200 }.ProcessAction();
            }

            public static CharacterManager Characters => CharacterManager.Instance;

            public int Time => Characters.AccumulatedTime;

            public Aircraft Plane(int seat) => Characters.FindCharacters<Aircraft>(a => a.CharacterData.id == seat)[0];

            public static string Text(string path) => Shown(path).GetComponent<UnityEngine.UI.Text>().text;

            public List<Bullet> Bullets(int faction) => Characters.FindCharacters<Bullet>(b => b.CharacterData.faction == faction);

            public static StepReceiveOperation Op(int seat, int x = 0, int y = 0, int attack = 0, int skill = 0) =>
                new StepReceiveOperation { seat_id = seat, x = x, y = y, attack = attack, skill = skill };

            // One lockstep turn with these ops
            public Fight Turn(params StepReceiveOperation[] ops)
            {
                // A step's ops apply to the 100 ms of battle that follow it, so after step n the
                // battle clock reads n × 100. The third Turn waits for a Time of exactly 300.
                new s2c_fight_step { step_id = ++step, op_list = ops }.ProcessAction();
                int end = step * 100;
                // Equality, not at least, is required: a clock that jumps past the end fails after
                // 1000 frames instead of passing.
                Until(() => Time == end);
                return this;
            }

            public Fight Turns(int count, params StepReceiveOperation[] ops)
            {
                // The ops go only into the first turn, and the remaining count − 1 turns are
                // empty. Turns(3, op) is one steered turn then two idle ones, and a count of 0 or
                // less still plays one turn.
                Turn(ops);
                for (int i = 1; i < count; i++)
                {
                    Turn();
                }
                return this;
            }

            // Turns until done (at most a minute of battle), each with the ops of next
            public Fight TurnsUntil(Func<bool> done, Func<StepReceiveOperation[]> next = null)
            {
                // done is checked before each turn, so a condition already true plays no turn. The
                // cap of 600 turns of 100 ms is the minute in the comment above.
                for (int i = 0; !done(); i++)
                {
                    Assert.True(i < 600, "no end in a minute of battle");
                    // next is called anew for each turn, so its ops can follow the state left by
                    // the turn before.
                    Turn(next == null ? new StepReceiveOperation[0] : next());
                }
                return this;
            }

            // The seat steering at the character and firing
            public StepReceiveOperation[] Aim(int seat, CharacterLANVAZA target)
            {
                // Positions are in thousandths of a unit, so the offset is divided by 1000 and
                // truncated toward zero. A target less than one unit away on an axis gives 0 on
                // that axis.
                IntVector2 to = target.CharacterData.position - Plane(seat).CharacterData.position;
                // The op sets attack to 1, so the seat both steers toward the target and fires.
                return new[] { Op(seat, (int)(to.x / 1000), (int)(to.y / 1000), 1) };
            }

            // Once the seat's plane is alive and its born shield gone, puts it at (x, y) units heading +x
            public Aircraft Place(int seat, int x, int y)
            {
                // A plane may be dead or still shielded when Place is called, so it first waits,
                // and the wait fails after a minute of battle.
                TurnsUntil(() => Plane(seat).IsAlive && !Plane(seat).CharacterBuff.Exists(b => b.EffectType == BuffEffectType.Invincible));
                Aircraft plane = Plane(seat);
                // The IntVector2(x, y) constructor scales whole units to thousandths: (-1000,
                // -400) becomes (-1000000, -400000).
                plane.CharacterData.position = new IntVector2(x, y);
                // The one turn steering (1, 0) is what makes the plane head +x; the steering test
                // checks that its direction is then (1000, 0).
                Turn(Op(seat, 1, 0));
                return plane;
            }

            // What the screen shows at PATH (Host.Person's paths), null when nothing
            public static GameObject Shown(string path)
            {
                try
                {
                    return new Host.Person().Find(path);
                }
                catch (ArgumentException)
                {
                    // Host.Person.Find reports a path with nothing at it by throwing
                    // ArgumentException, which this turns into null so tests can assert absence.
                    return null;
                }
            }

            private void Until(Func<bool> done)
            {
                for (int i = 0; !done(); i++)
                {
                    // Each check allows at most 1000 engine steps of frame seconds before the
                    // battle counts as stuck.
                    Assert.True(i < 1000, "the battle stopped");
                    EngineLoop.Step(frame);
                }
            }

            public void Dispose()
            {
                // Only the errors logged since the constructor have to be none. A test that
                // expects an error removes its line before the fight is disposed.
                lock (Debug.Logged) Assert.Equal(new string[0], Debug.Logged.Where(l => l.StartsWith("Error")).Skip(errors).ToArray());
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void LogicVectorsCountThousandthsAndRescaleWithoutOverflow()
        {
            // The constructor takes whole units and stores thousandths.
            var v = new IntVector2(3, -4);
            Assert.Equal((3000L, -4000L), (v.x, v.y));
            // Set rescales to the given length keeping the direction. (3, -4) has length 5, so
            // Set(10) gives (6, -8) units, which is (6000, -8000).
            v.Set(10);
            Assert.Equal((6000L, -8000L), (v.x, v.y));
            // Squaring 3e9 and 4e9 and adding them would pass long's maximum of about 9.2e18. Set
            // must still reach length 5: (3000, 4000).
            var far = new IntVector2 { x = 3_000_000_000L, y = 4_000_000_000L };
            far.Set(5);
            Assert.Equal((3000L, 4000L), (far.x, far.y));
            var zero = new IntVector2();
            // A zero vector has no direction, so Set leaves it zero.
            zero.Set(100);
            Assert.Equal(new IntVector2(), zero);
            // Adding (1000, 2000) to (6000, -8000) gives (7000, -6000), which halves to (3500,
            // -3000). Subtracting (-250, 500) × 2 = (-500, 1000) leaves (4000, -4000), that is
            // IntVector2(4, -4).
            Assert.Equal(new IntVector2(4, -4), (v + new IntVector2(1, 2)) / 2 - new IntVector2 { x = -250, y = 500 } * 2);
            // In thousandths, the cross product is 3000 × (-8000) − 4000 × 6000 = −48,000,000, and
            // the dot product is 3000 × 6000 + 4000 × (-8000) = −14,000,000.
            Assert.Equal((-48_000_000L, -14_000_000L), (IntVector2.Cross(new IntVector2(3, 4), v), IntVector2.Dot(new IntVector2(3, 4), v)));
            // The offset (3000, 4000) squared and summed gives 9e6 + 16e6 = 25,000,000, the
            // squared distance with no square root taken.
            Assert.Equal(25_000_000L, IntVector2.SqrScaleDistance(new IntVector2(1, 1), new IntVector2(4, 5)));
        }

        [Fact]
        public void ASteeredPlaneTurnsAndFliesAtItsSpeedUntilTheWall()
        {
            using var fight = new Fight();
            Aircraft self = fight.Place(1, 1000, -400);
            AircraftData data = self.CharacterData;
            Assert.Equal((1000L, 0L), (data.direction.x, data.direction.y));
            IntVector2 from = data.position;
            fight.Turn(Fight.Op(1, 0, 5));
            // The plane goes straight up by a full turn's travel, so in one turn it takes the new
            // heading and the input's length (0, 5) does not scale the speed. MoveSpeed × 100
            // thousandths in 100 ms is MoveSpeed units per second.
            Assert.Equal(new IntVector2 { x = 0, y = data.attribute.MoveSpeed * 100 }, data.position - from);

            // Toward the right edge: it stops there, the radius inside, and turns back
            fight.Turn(Fight.Op(1, 3, 0)).TurnsUntil(() => data.moveDirection.x == 0);
            // The plane's radius stays inside the right edge. The range allows for the last turn's
            // travel beyond where it stopped.
            long edge = (data.liveArea.right - data.radius) * 1000L;
            Assert.InRange(data.position.x, edge, edge + data.attribute.MoveSpeed * 100);
            from = data.position;
            // With no ops and its movement stopped at the wall, three idle turns must leave the
            // plane where it is.
            fight.Turns(3);
            Assert.Equal(from, data.position);
            fight.Turn(Fight.Op(1, -1, 0));
            Assert.True(data.position.x < from.x);
        }

        private static T Row<T>(T[] rows, Predicate<T> match) => Array.Find(rows, match);

        [Fact]
        public void BulletsHitForAttackLessDefenceAKillScoresWithTipsAndTheShotPlaneRespawnsShielded()
        {
            using var fight = new Fight();
            // The target is placed first and the shooter 300 units to its left on the same line,
            // so that shooter, heading +x, fires straight at it.
            Aircraft target = fight.Place(2, -1100, -400);
            // Off the screen it is an arrow on the radar
            Assert.NotNull(Fight.Shown("UI_Battle/Radar/Aircraft2"));
            Aircraft self = fight.Place(1, -1400, -400);
            // Once seat 1 is placed 300 units away, seat 2 is on screen and its radar arrow is
            // gone.
            Assert.Null(Fight.Shown("UI_Battle/Radar/Aircraft2"));
            int hp = target.CharacterData.attribute.currHp;
            fight.Turn(Fight.Op(1, attack: 1)).TurnsUntil(() => target.CharacterData.attribute.currHp < hp);
            ConfigData config = ConfigData.Instance;
            // The expected damage per bullet is the level-1 attack of aircraft 1001, plus skin
            // 2002's attack, plus bullet 3001's attack, minus the target's defence.
            int hit = Row(config.lanvaza_aircraft_levels, l => l.aircraft_id == 1001 && l.battle_level == 1).att + Row(config.lanvaza_aircraft_skins, k => k.id == 2002).att
                + Row(config.lanvaza_aircraft_bullets, b => b.id == 3001).att - target.CharacterData.attribute.Def;
            // Two bullets may land in the same turn, so one hit or two are accepted.
            Assert.Contains(hp - target.CharacterData.attribute.currHp, new[] { hit, 2 * hit });

            // One more turn after the death lets the kill's experience, buff, tips and leaderboard
            // show.
            fight.TurnsUntil(() => !target.IsAlive).Turn();
            Assert.Equal(config.lanvaza_level_experiences[0].kill_experience, self.CharacterData.experience);
            Assert.True(self.CharacterBuff.Contains(config.lanvaza_global.kill_buff_id));
            // The first kill of the fight gets the first-blood tip; the multi-kill tip below shows
            // the same kill without that wording.
            Assert.Equal("P1 击落了 P2，拿下第一滴血！", Fight.Text("UI_Battle_KillTip/Top/Text"));
            Assert.Equal("P1 击落了 P2", Fight.Text("UI_Battle_MultiKillTip/Top/Text"));
            Assert.Contains("Assets/Resources/Audios/Battle/first_blood.mp3", AudioManager.Instance.Played);
            // The single aircraft kill puts P1 first on the leaderboard with a score of 1.
            Assert.Equal(("P1", "1"), (Fight.Text("UI_Battle_Chaos/Top/LeaderBoardBg/RankList/Rank1/Name"), Fight.Text("UI_Battle_Chaos/Top/LeaderBoardBg/RankList/Rank1/Score")));

            // Down for the revive time, then born with full hp and, alive, shielded
            int died = fight.Time;
            fight.TurnsUntil(() => target.CurrentStateName == nameof(AircraftStateBorn));
            // The born state starts exactly the revive time after the turn the plane died in.
            Assert.Equal(died + config.lanvaza_global.battle_aircraft_revive_time, fight.Time);
            Assert.Equal(target.CharacterData.attribute.Hp, target.CharacterData.attribute.currHp);
            fight.TurnsUntil(() => target.IsAlive);
            // The target is put 150 units to the right, where the shooter, still heading +x, keeps
            // firing at it for ten turns.
            target.CharacterData.position = self.CharacterData.position + new IntVector2(150, 0);
            fight.Turns(10, fight.Aim(1, target));
            // Unchanged hp after those hits is what shows the newly born plane is shielded.
            Assert.Equal(target.CharacterData.attribute.Hp, target.CharacterData.attribute.currHp);
        }

        [Fact]
        public void MedicineGivesItsBuffAndExpAndComesBackAndTheTimedBuffEnds()
        {
            using var fight = new Fight();
            Aircraft self = fight.Place(1, -1000, -400);
            AircraftData data = self.CharacterData;
            int speed = data.attribute.MoveSpeed;
            // The speed fuel: buff 303, movespeed +30 % for 6 s
            Medicine fuel = Fight.Characters.FindCharacters<Medicine>(m => m.CharacterData.medicineData?.id == 3)[0];
            lanvaza_medicine item = fuel.CharacterData.medicineData;
            // Standing on the medicine is enough: one turn picks it up.
            data.position = fuel.CharacterData.position;
            fight.Turn();
            // The buff's +30% uses integer arithmetic, so a speed of 205 becomes 205 × 130 / 100 =
            // 266.
            Assert.Equal((item.exp, speed * 130 / 100), (data.experience, data.attribute.MoveSpeed));
            Assert.Equal(nameof(MedicineStateDestroy), fuel.CurrentStateName);
            Assert.Null(Fight.Shown("BattleRoot(Clone)/BattleCanvas/MedicineLayer/" + fuel.name + "/Image"));

            int taken = fight.Time;
            fight.TurnsUntil(() => !self.CharacterBuff.Contains(item.buff_id));
            // The timed buff ends exactly 6000 ms, the 6 s above, after the pickup turn, and the
            // speed returns to its old value.
            Assert.Equal((taken + 6000, speed), (fight.Time, data.attribute.MoveSpeed));
            fight.TurnsUntil(() => fuel.CurrentStateName == nameof(MedicineStateBorn));
            // The medicine comes back at least one turn after the pickup and at most one turn
            // later than its respawn time.
            Assert.InRange(fight.Time - taken, 100, fuel.CharacterData.respawnTime + 100);
        }

        [Fact]
        public void AKilledMonsterDropsMedicineLevelsTheKillerUpAndComesBackStrongerWhileDeathTakesTheLevel()
        {
            using var fight = new Fight();
            Monster monster = Fight.Characters.FindCharacters<Monster>(m => m.CharacterData.monsterData.id == 2)[0];
            // The plane is placed 300 units to the left of monster 2 on the same line, heading +x
            // toward it.
            Aircraft self = fight.Place(1, (int)(monster.CharacterData.position.x / 1000) - 300, (int)(monster.CharacterData.position.y / 1000));
            AircraftData data = self.CharacterData;
            int exp, hp = monster.CharacterData.attribute.Hp;
            do
            {
                // The experience is read before each turn, so after the killing turn exp holds the
                // value from just before that turn.
                exp = data.experience;
                fight.Turn(fight.Aim(1, monster));
            }
            while (monster.IsAlive);
            Assert.Equal(exp + monster.CharacterData.killExperience, data.experience);
            // The plane is moved away from the monster's spot, where the monster's drop appears.
            data.position = new IntVector2(-1000, -400);
            // levelIndex counts from 0 while the label shows the level from 1.
            Assert.Equal((1, "2"), (data.levelIndex, Fight.Text("BattleRoot(Clone)/BattleCanvas/AircraftLayer/Layer0/Aircraft(Clone)/Exp/Level")));
            Assert.Equal(data.levelExperiences[1].battle_level, data.currentAircraftLevel.battle_level);

            IntVector2 at = monster.CharacterData.position;
            int died = fight.Time, speed = monster.CharacterData.attribute.AttackSpeeed;
            // Set to 10 before the respawn so that the respawned monster's attack speed grows by a
            // tenth: 50 becomes 55.
            monster.CharacterData.monsterData.growup_percents[5] = 10;
            fight.Turn();
            Medicine drop = Fight.Characters.FindCharacters<Medicine>(m => m.CharacterData.position == at)[0];
            Assert.Contains(drop.CharacterData.medicineData.id, new[] { 1, 2 });
            fight.TurnsUntil(() => monster.IsAlive);
            // The extra 100 is the one turn played just after the death.
            Assert.Equal(died + monster.CharacterData.respawnTime + 100, fight.Time);
            // The respawned monster's hp grows by growup_percents[0] percent, in integer
            // arithmetic.
            Assert.Equal(hp + hp * monster.CharacterData.monsterData.growup_percents[0] / 100, monster.CharacterData.attribute.Hp);
            Assert.Equal(speed + speed / 10, monster.CharacterData.attribute.AttackSpeeed);

            // A boss is worth 5 on the leaderboard
            Monster boss = Fight.Characters.FindCharacters<Monster>(m => m.CharacterData.monsterData.boss_ai_id != 0)[0];
            // The boss dies at once with self as the killer, with no need to fly to it.
            boss.CharacterData.ChangeCurrHp(self, -boss.CharacterData.attribute.currHp);
            fight.Turn();
            Assert.Equal(("P1", "5"), (Fight.Text("UI_Battle_Chaos/Top/LeaderBoardBg/RankList/Rank1/Name"), Fight.Text("UI_Battle_Chaos/Top/LeaderBoardBg/RankList/Rank1/Score")));

            data.ChangeCurrHp(null, -data.attribute.currHp);
            // Death takes effect on the hp change itself, with no turn played, and drops both the
            // level and the experience to 0.
            Assert.Equal((nameof(AircraftStateDie), 0, 0), (self.CurrentStateName, data.levelIndex, data.experience));
        }

        [Fact]
        public void ABornAreaWhoseMonsterIsNotConfiguredAndAWeatherThatDidNotLoadAreLeftOut()
        {
            int areas = 0;
            using var fight = new Fight(config: c =>
            {
                areas = c.lanvaza_global.battle_monster_born_areas.Length;
                // Monster 999 is not in the config, so this extra area has no monster to spawn.
                c.lanvaza_global.battle_monster_born_areas = c.lanvaza_global.battle_monster_born_areas.Append(new battle_monster_respawn_area { monster_id = 999 }).ToArray();
                c.lanvaza_weathers[0].asset = "Assets/LANVAZA/Battle/Resources/Battle/Weather/Weather_Missing.prefab";
            });
            // One monster per configured area: the added area adds none, and the battle still
            // starts.
            Assert.Equal(areas, Fight.Characters.FindCharacters<Monster>().Count);
            // The other weathers are still made
            Assert.Equal(new[] { 1, 2 }, Fight.Characters.FindCharacters<Weather>().Select(w => w.CharacterData.weatherData.type).OrderBy(t => t));
            // Exactly one error about the missing weather is expected. It is removed here so that
            // Dispose, which fails on new errors, passes.
            lock (Debug.Logged) Assert.Equal(1, Debug.Logged.RemoveAll(l => l.StartsWith("Error") && l.Contains("Weather_Missing")));
        }

        [Fact]
        public void TheSkillCastsOnceInItsCoolDownWhichTheSkillButtonFills()
        {
            using var fight = new Fight();
            Aircraft self = fight.Place(1, -1000, -400);
            lanvaza_skill skill = self.CharacterData.battleSkill.skillData;
            int cast = fight.Time;
            fight.Turn(Fight.Op(1, skill: 1));
            // Aircraft 1001's skill: 8 bullets around
            Assert.Equal(8, fight.Bullets(1).Count);
            // After the first cast's bullets are gone, a second cast within the cool-down must
            // fire nothing.
            fight.TurnsUntil(() => fight.Bullets(1).Count == 0).Turn(Fight.Op(1, skill: 1));
            Assert.Empty(fight.Bullets(1));
            var bar = Fight.Shown("UI_Battle/Bottom/SpeedUpButton/EnergyBar").GetComponent<UnityEngine.UI.Image>();
            // The bar fills with the fraction of the cool-down elapsed, to 3 decimals: 1500 ms
            // into a 5000 ms cool-down gives 0.3.
            Assert.Equal((float)(fight.Time - cast) / skill.skill_cd, bar.fillAmount, 3);

            fight.TurnsUntil(() => fight.Time - cast >= skill.skill_cd);
            // Once the cool-down has passed, the bar holds at full and the next cast fires the
            // eight bullets again.
            Assert.Equal(1f, bar.fillAmount);
            fight.Turn(Fight.Op(1, skill: 1));
            Assert.Equal(8, fight.Bullets(1).Count);
        }

        [Fact]
        public void TipsShowTheStartTheNearWallLowHpAndTheBoss()
        {
            using var fight = new Fight();
            // The own plane checks every configured trigger
            Assert.Equal(ConfigData.Instance.lanvaza_triggers.Select(t => t.id).OrderBy(id => id), TriggerInfoFactory.GetTriggerInfos(fight.Plane(1)).Select(t => t.TriggerConfig.id));
            fight.Turn();
            Assert.NotNull(Fight.Shown("UI_Battle_GameStartTip"));
            Assert.Contains("Assets/Resources/Audios/Battle/game_start.mp3", AudioManager.Instance.Played);
            // Place plays turns, and by then the start tip has closed.
            Aircraft self = fight.Place(1, -1400, -400);
            Assert.Null(Fight.Shown("UI_Battle_GameStartTip"));
            Assert.Null(Fight.Shown("UI_Battle_CloseToWallTip"));

            fight.TurnsUntil(() => Fight.Shown("UI_Battle_CloseToWallTip") != null, () => new[] { Fight.Op(1, -1, 0) });
            Assert.NotNull(Fight.Shown("UI_Battle_CloseToWallTip/Center/LeftTip"));
            Assert.Null(Fight.Shown("UI_Battle_CloseToWallTip/Center/RightTip"));
            // The wall tip has appeared with the plane within 150 units of the left edge.
            Assert.True(self.CharacterData.position.x < (self.CharacterData.liveArea.left + 150) * 1000L);

            Assert.Null(Fight.Shown("UI_Battle_LowHpTip"));
            // Losing three quarters of the hp triggers the low-hp tip within two turns. Flying
            // right, away from the wall, clears the wall tip over the same turns.
            self.CharacterData.ChangeCurrHp(null, -self.CharacterData.attribute.Hp * 3 / 4);
            fight.Turns(2, Fight.Op(1, 1, 0));
            Assert.NotNull(Fight.Shown("UI_Battle_LowHpTip/FullScreen/Border"));
            Assert.Null(Fight.Shown("UI_Battle_CloseToWallTip"));
            self.CharacterData.ChangeCurrHp(null, self.CharacterData.attribute.Hp);
            fight.Turns(2);
            Assert.Null(Fight.Shown("UI_Battle_LowHpTip"));

            // A monster's death announces the boss
            Monster monster = Fight.Characters.FindCharacters<Monster>(m => m.CharacterData.monsterData.boss_ai_id == 0)[0];
            monster.CharacterData.ChangeCurrHp(null, -monster.CharacterData.attribute.Hp);
            // A non-boss monster's death must bring up the boss tip within a minute of battle.
            fight.TurnsUntil(() => Fight.Shown("UI_Battle_BossBornTip") != null);
        }

        [Fact]
        public void RobotsAndTheBossFightOnTheTurnsAndTwoClientsAtOtherFrameRatesAgree()
        {
            string Run(float frame)
            {
                // Seats 3 to 6 are robots, and the fixed seed makes both runs start alike.
                using var fight = new Fight(robots: 4, seed: 11, frame: frame);
                Monster boss = Fight.Characters.FindCharacters<Monster>(m => m.CharacterData.monsterData.boss_ai_id != 0)[0];
                int bossShots = 0, robotShots = 0;
                for (int turn = 0; turn < 200; turn++)
                {
                    // Self circles the boss firing, seat 2 zigzags
                    fight.Turn(fight.Plane(1).IsAlive ? fight.Aim(1, boss)[0] : Fight.Op(1), Fight.Op(2, 1, turn % 20 < 10 ? 1 : -1));
                    // These sums add up the bullets alive after each turn, not distinct shots, so
                    // they only show that some shots were fired.
                    bossShots += fight.Bullets(boss.CharacterData.faction).Count;
                    // Bullets of factions 3 to 99 are counted here as the robots' shots.
                    robotShots += Fight.Characters.FindCharacters<Bullet>(b => b.CharacterData.faction > 2 && b.CharacterData.faction < 100).Count;
                }
                // Born heading along x, the robots turn of their own
                Assert.True(bossShots > 0 && robotShots > 0, "the boss or the robots never fired");
                Assert.Contains(Fight.Characters.FindCharacters<Aircraft>(a => a.CharacterData.id > 2), a => a.CharacterData.direction.y != 0);
                // The snapshot lists each character's type, id, state, position and hp, plus the
                // kill counts. Any drift between frame rates changes the string.
                return string.Join("\n", Fight.Characters.FindCharacters<CharacterLANVAZA>().Select(c => $"{c.GetType().Name} {c.CharacterData.id} {c.CurrentStateName} {c.CharacterData.position.x},{c.CharacterData.position.y} {c.CharacterData.attribute.currHp}"))
                    + "\nkills " + BattleInfoController.Instance.AllBattleKillInfos.Count + " " + BattleInfoController.Instance.AllKillMonsterInfos.Count;
            }
            string first = Run(0.1f);
            // Equal snapshots after 200 turns, 20 s of battle, at 10 and at 30 frames a second.
            Assert.Equal(first, Run(1f / 30));
        }

        [Fact]
        public void ARobotThatCaughtItsTargetFiresAtIt()
        {
            using var fight = new Fight(robots: 1);
            Aircraft robot = fight.Place(3, 0, 0);
            Monster boss = Fight.Characters.FindCharacters<Monster>(m => m.CharacterData.monsterData.boss_ai_id != 0)[0];
            // Under the robot: it flies past the boss every turn, heading away from it half the time
            boss.CharacterData.position = robot.CharacterData.position + new IntVector2(0, 5);
            int hp = boss.CharacterData.attribute.currHp;
            // No ops are sent for seat 3, so any hit on the boss comes from the robot's own play.
            fight.Turns(20);
            Assert.True(boss.CharacterData.attribute.currHp < hp, "the robot never hit the boss under it");
        }

        [Fact]
        public void WeatherSlowsSpinsAndSwallowsPlanes()
        {
            using var fight = new Fight();
            Aircraft self = fight.Place(1, -1000, -400);
            AircraftData data = self.CharacterData;
            // This takes the first weather of the given type. Each type tested here is expected to
            // exist.
            Weather Of(int type) => Fight.Characters.FindCharacters<Weather>(w => w.CharacterData.weatherData.type == type)[0];
            int speed = data.attribute.MoveSpeed;

            // The thunder cloud (type 0) slows a plane in it and fades
            Weather cloud = Of(0);
            data.position = cloud.CharacterData.position;
            fight.Turn();
            // Inside the cloud, the speed falls to 60% after one turn.
            Assert.Equal(speed * 60 / 100, data.attribute.MoveSpeed);
            Assert.Equal(0.1f, cloud.transform.Find("Effect").GetComponent<Renderer>().material.GetColor("_TintColor").a, 3);

            // The whirlwind (type 2) sends it a random way, and steering waits for buff 202 to end
            data.position = Of(2).CharacterData.position;
            fight.Turn(Fight.Op(1, 0, 1));
            IntVector2 spun = data.direction;
            // The steering asked for (0, 1), but the whirlwind's random heading replaces it in the
            // same turn.
            Assert.NotEqual(new IntVector2(0, 1), spun);
            fight.Turn(Fight.Op(1, 1, 0));
            // While buff 202 lasts, the steering op is ignored and the heading stays as spun.
            Assert.Equal(spun, data.direction);
            fight.TurnsUntil(() => !self.CharacterBuff.Contains(202)).Turn(Fight.Op(1, 1, 0));
            // Once the buff is gone, one turn of steering (1, 0) turns the plane fully to (1, 0).
            Assert.Equal(new IntVector2(1, 0), data.direction);

            // The black hole (type 1) kills or throws it elsewhere
            Weather hole = Of(1);
            data.position = hole.CharacterData.position;
            fight.Turn();
            // Positions are in thousandths, so 200_000 squared compares the distance against 200
            // units from the hole's centre.
            Assert.True(!self.IsAlive || IntVector2.SqrScaleDistance(data.position, hole.CharacterData.position) > 200_000L * 200_000L);
        }

        [Fact]
        public void AWingPlaneFollowsItsPlaneAndFiresOnItsOwn()
        {
            using var fight = new Fight(wingPlane: 4001);
            Aircraft self = fight.Place(1, -1000, -400);
            // Place's op did not fire and these turns send no ops, so every faction-1 bullet here
            // must come from the wing plane.
            fight.Turns(10);
            lanvaza_wingplane_level wing = Row(ConfigData.Instance.lanvaza_wingplane_levels, w => w.wingplane_id == 4001 && w.level == 1);
            List<Bullet> shots = fight.Bullets(1);
            Assert.NotEmpty(shots);
            Assert.All(shots, b => Assert.Equal(wing.bullet_asset, b.CharacterData.asset));
            Transform model = Fight.Shown("BattleRoot(Clone)/BattleCanvas/AircraftLayer/Layer0/WingPlane_4001(Clone)").transform;
            // The wing plane's model stays between 10 and 150 local units from its plane.
            Assert.InRange((model.localPosition - self.transform.localPosition).magnitude, 10f, 150f);

            self.CharacterData.ChangeCurrHp(null, -self.CharacterData.attribute.Hp);
            fight.Turns(20);
            Assert.Null(Fight.Shown("BattleRoot(Clone)/BattleCanvas/AircraftLayer/Layer0/WingPlane_4001(Clone)"));
            // Twenty turns after its plane dies, the wing plane's model is gone and none of its
            // bullets remain.
            Assert.Empty(fight.Bullets(1));
        }
    }
}
