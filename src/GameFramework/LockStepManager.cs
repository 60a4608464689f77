/*
 * Runs a fixed-length lockstep turn loop driven by FixedUpdate. Observer messages start the loop
 * and deliver per-turn action arrays, and the gap between deliveries is fed into NetworkAverage.
 * Once a full turn of milliseconds has built up, each tick first replays reconnect actions, then
 * moves to the next received turn and runs its actions; if that turn hasn't arrived, game frames
 * run ahead by up to one turn of prep time. Within a turn, each tick either runs a game frame on
 * CharacterManager or, on the tick that reaches the turn's end, a lockstep turn.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using static LANVAZA.GameData;
using System.Diagnostics;

namespace GameFramework
{
	//锁帧同步管理器
	public class LockStepManager : GameManagerBase<LockStepManager>
	{
		//锁帧ID
		public int LockStepTurnID { get; private set; }

		//自定义观察者
		private Observer customObserver;
		//接收到的锁帧动作
		private Dictionary<int, StepAction[]> actionsReceived = null;
		//接收到的消息计时器
		private Stopwatch stopwatchReceived = null;
		//累计时间
		private int accumulatedTime;
		//上次游戏帧的运行时间
		private int gameFrameRuntime;
		private int gameFramePreptime;//准备时间
		//游戏帧与锁帧的速度比例数值 1:正常速度 2:逻辑跑了2次
		private int gameFrameRateScale;
		//锁帧长度
		private int lockstepTurnLength;
		//网络平均值 这里暂时网络信息统一由这里提供
		public NetworkAverage NetworkAverage { get; private set; }

		protected override void SingletonAwake()
		{
			customObserver = new Observer();
			customObserver.AddMethod("LOCKSTEP_GAME_START", CheckGameStart);
			customObserver.AddMethod("LOCKSTEP_RECIEVE_ACTIONS", ReceiveActions);
			customObserver.RemoveMessage();
			customObserver.RegisterMessage();
			PrepGameStart();
		}

		protected override void SingletonDestroy()
		{
			customObserver.RemoveMessage();
			customObserver = null;
		}

		//初始化
		private void PrepGameStart()
		{
			actionsReceived = new Dictionary<int, StepAction[]>();
			stopwatchReceived = new Stopwatch();
			NetworkAverage = new NetworkAverage(100, 10);
			LockStepTurnID = 0;
			gameFrameRuntime = 0;
			gameFrameRateScale = 1;
			lockstepTurnLength = GameConst.LOCKSTEP_TURN_LENGTH;
			// Starting at the full turn length makes the first tick after game start look for turn
			// 1 right away.
			accumulatedTime = lockstepTurnLength;
		}

		//确认游戏开始
		private void CheckGameStart(object arg)
		{
			stopwatchReceived.Start();
			// The start message is handled once, and the stopwatch then times the gap until the
			// first actions arrive.
			customObserver.RemoveMessage(new List<string>() { "LOCKSTEP_GAME_START" });
			initialized = true;
		}

		//动作处理
		private void ProcessActions()
		{
			// The indexer throws if the turn is absent; it is reached only after NextTurn has
			// confirmed the key.
			StepAction[] actions = actionsReceived[LockStepTurnID];
			for(int i = 0; i<actions.Length;i++) {
				actions[i].ProcessAction();
			}
		}

		//接收动作
		private void ReceiveActions(object arg)
		{
			object[] values = arg as object[];
			ReceiveActions((int)values[0], values[1] as StepAction[]);
		}

		//接收动作
		private void ReceiveActions(int lockStepTurnID, StepAction[] stepActions)
		{
			// Turns already run, and turns already buffered, are ignored, so late or repeated
			// deliveries never run twice.
			if (lockStepTurnID <= LockStepTurnID || actionsReceived.ContainsKey(lockStepTurnID))
			{
				return;
			}
			if(stepActions == null) {
				stepActions = new StepAction[] { };
			}
			actionsReceived[lockStepTurnID] = stepActions;
			
			// The time since the previous delivery goes into NetworkAverage; at normal pacing it
			// is about one 100 ms turn.
			stopwatchReceived.Stop();
			NetworkAverage.Add(stopwatchReceived.ElapsedMilliseconds);
			stopwatchReceived.Reset();
			stopwatchReceived.Start();
		}
		
		//FixedUpdate
		private void FixedUpdate()
		{
			NetworkAverage.OnUpdate(Time.fixedDeltaTime);
			// With fixedDeltaTime 0.02 and scale 1, each tick adds 20 ms, so five ticks make a 100
			// ms turn.
			if(accumulatedTime >= lockstepTurnLength)
			{
				if(!initialized)
				{
					return;
				}
				if(ReconnectedRunAction()) {
					return;
				}
				if(!NextTurn())
				{
					// While waiting, frames run ahead but are capped at one turn: prep 90 plus
					// runtime 20 gives 110, so runtime becomes 10 and prep 100.
					if (gameFramePreptime < lockstepTurnLength)
					{
						gameFrameRuntime = Convert.ToInt32(Time.fixedDeltaTime * 1000) * gameFrameRateScale;
						gameFramePreptime += gameFrameRuntime;
						if (gameFramePreptime > lockstepTurnLength)
						{
							gameFrameRuntime += lockstepTurnLength - gameFramePreptime;
							gameFramePreptime = lockstepTurnLength;
						}
						GameFrameTurn();
					}
					
					return;
				}
				LockStepTurnStart();
			}
			gameFrameRuntime = Convert.ToInt32(Time.fixedDeltaTime * 1000) * gameFrameRateScale;
			// Trace from 0: ticks at 0, 20, 40 and 60 run game frames; at 80, 20 >= 100-80, so the
			// lockstep turn runs instead, and the total reaches 100.
			if(gameFrameRuntime >= lockstepTurnLength - accumulatedTime)
			{
				LockStepTurn();
			}
			else
			{
				GameFrameTurn();
			}
			accumulatedTime += gameFrameRuntime;
		}

		//游戏帧
		private void GameFrameTurn()
		{
			Singleton<CharacterManager>.Instance.UpdateGameFrameTurn(gameFrameRuntime);
		}

		//更新游戏运行速度
		private void UpdateGameFrameRate()
		{
			// The scale equals the number of buffered turns, at least 1, so three pending turns
			// make each tick count 60 ms and the backlog drains faster.
			gameFrameRateScale = Math.Max(1, actionsReceived.Count);
		}

		//开启下一轮
		private bool NextTurn()
		{
			if (actionsReceived.ContainsKey(LockStepTurnID + 1))
			{
				LockStepTurnID++;
				return true;
			}
			return false;
		}

		//锁帧开始
		private void LockStepTurnStart()
		{
			ProcessActions();
			//重置累积时间
			accumulatedTime = gameFramePreptime;
			gameFramePreptime = 0;
			// Removing the finished turn keeps the dictionary count equal to the backlog that
			// UpdateGameFrameRate reads.
			actionsReceived.Remove(LockStepTurnID);
		}

		//锁帧逻辑
		private void LockStepTurn()
		{
			UpdateGameFrameRate();
			Singleton<CharacterManager>.Instance.UpdateLockStepTurn(lockstepTurnLength);
		}

		/// <summary>
		/// 重新启动处理的逻辑的动作 一般用于网络断线回来的时候 将之前断线时间未处理的部分重新开始处理 直到达到当前正确的位置
		/// 此方法需要指定ReconnectActions字典是有正确的数据的
		/// </summary>
		public bool ReconnectedRunAction()
		{
			if (BattleStateData.ReconnectActions.Count > 0)
			{
				// Consecutive turns are replayed with no game frames in between and stop at the
				// first gap; the whole dictionary is then cleared, and true makes FixedUpdate skip
				// the rest of the tick.
				while(BattleStateData.ReconnectActions.ContainsKey(LockStepTurnID+1))
				{
					LockStepTurnID++;
					StepAction[] actions = BattleStateData.ReconnectActions[LockStepTurnID];
					if(actions!=null)
						for (int i = 0; i < actions.Length; i++)
						{
							actions[i].ProcessAction();
						}
					LockStepTurn();
				}
				BattleStateData.ReconnectActions.Clear();
				return true;
			}
			return false;
		}
	}
}
