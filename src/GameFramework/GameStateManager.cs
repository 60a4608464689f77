/*
 * Runs the game states of Resources/GameState/GameStateConfig. SetNextState only records the
 * request; the change happens in the next Update: the old state's Exit, the managers told
 * (OnEndStateExit), the old state's own managers destroyed and the new state's created (from
 * Resources/Manager/ManagerConfig), the managers told again (OnBeginStateEnter), the new state's
 * Enter. A request for the state already running does nothing. CurrState.Update runs every frame.
 * The constant managers of ManagerConfig are created with this manager and live for the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Turns a recorded state name into a full state change during the next Update. stateManagers
    /// holds only the managers made for the current state, so the next change can destroy them
    /// while constManagers are left alone. Several SetNextState calls before one Update collapse
    /// into the last one. The manager list is rebuilt for each notification pass, so OnEndStateExit
    /// reaches the old state's managers and OnBeginStateEnter reaches the new state's managers.
    /// </summary>
    public class GameStateManager : Singleton<GameStateManager>
    {
        private Dictionary<string, IGameState> states;
        private ManagerConfig managerConfig;
        private readonly List<Component> constManagers = new List<Component>();
        // Managers of the current state only
        private readonly List<Component> stateManagers = new List<Component>();
        /// <summary>
        /// The pending request, where null means none; a later call before the next Update
        /// overwrites an earlier one.
        /// </summary>
        private string nextStateName;

        public IGameState CurrState { get; private set; }

        protected override void SingletonAwake()
        {
            GameStateConfig config = Resources.Load<GameStateConfig>(GameConst.GAMESTATE_CONFIG_PATH);
            // A missing config, or one that yields no states, leaves states null; every request is
            // then logged as unknown and CurrState stays null.
            states = config == null ? null : GameStateHelper.GetGameStates(config);
            if (states == null)
            {
                Debug.LogError("No game states in Resources/" + GameConst.GAMESTATE_CONFIG_PATH);
            }
            managerConfig = Resources.Load<ManagerConfig>(GameConst.MANAGER_CONFIG_PATH);
            if (managerConfig != null && managerConfig._constConfigs != null)
            {
                CreateManagers(managerConfig._constConfigs, constManagers);
            }
        }

        public void SetNextState(string stateName)
        {
            nextStateName = stateName;
        }

        void Update()
        {
            if (nextStateName != null)
            {
                string name = nextStateName;
                // Cleared before ChangeState, so a SetNextState made from inside Exit or Enter is
                // kept for the next frame rather than wiped.
                nextStateName = null;
                // For example, requesting "Battle" while "Battle" runs skips ChangeState, so its
                // managers survive and Enter is not run again.
                if (CurrState == null || CurrState.StateName != name)
                {
                    ChangeState(name);
                }
            }
            if (CurrState != null)
            {
                CurrState.Update();
            }
        }

        private void ChangeState(string name)
        {
            IGameState next;
            if (states == null || !states.TryGetValue(name, out next))
            {
                Debug.LogError("Unknown game state " + name);
                // An unknown name leaves the current state running, and its Exit is not called.
                return;
            }
            string currName = CurrState == null ? null : CurrState.StateName;
            if (CurrState != null)
            {
                CurrState.Exit();
            }
            // currName is null on the first change, so managers then receive (null, name).
            foreach (IGameManager manager in GameManagers())
            {
                manager.OnEndStateExit(currName, name);
            }
            foreach (Component manager in stateManagers)
            {
                // The engine's null check skips managers whose object is already destroyed.
                if (manager)
                {
                    Destroy(manager.gameObject);
                }
            }
            stateManagers.Clear();
            // The names come from GetManagerTypeNamesByGameState, and CreateManagers returns early
            // if they are null.
            if (managerConfig != null && managerConfig._dynamicConfigs != null)
            {
                CreateManagers(managerConfig.GetManagerTypeNamesByGameState(name), stateManagers);
            }
            foreach (IGameManager manager in GameManagers())
            {
                manager.OnBeginStateEnter(currName, name);
            }
            // CurrState is swapped only after both notification passes, so during
            // OnBeginStateEnter it still names the old state.
            CurrState = next;
            next.Enter();
        }

        private List<IGameManager> GameManagers()
        {
            var managers = new List<IGameManager>();
            foreach (Component manager in constManagers.Concat(stateManagers))
            {
                // Listed components that don't implement IGameManager are still destroyed with
                // their state but are never notified.
                if (manager && manager is IGameManager)
                {
                    managers.Add((IGameManager)manager);
                }
            }
            return managers;
        }

        // A manager by type name (bare or with namespace): its live singleton, else a new one
        private static void CreateManagers(string[] typeNames, List<Component> into)
        {
            if (typeNames == null)
            {
                return;
            }
            Assembly game = typeof(GameStateManager).Assembly;
            foreach (string typeName in typeNames)
            {
                // Tries the full name first; the fallback takes the first type GetTypes lists with
                // that bare name, so two types sharing a bare name resolve to that one.
                Type type = game.GetType(typeName);
                if (type == null) type = Array.Find(game.GetTypes(), t => t.Name == typeName);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError("Unknown manager " + typeName + " in Resources/" + GameConst.MANAGER_CONFIG_PATH);
                    continue;
                }
                Component manager = GameManageHelper.GetCustomManage(type) as Component;
                if (manager == null)
                {
                    // FlattenHierarchy lets a public static Instance declared on a base class be
                    // found too.
                    PropertyInfo instance = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    manager = instance == null ? null : instance.GetValue(null) as Component;
                }
                if (manager == null)
                {
                    manager = new GameObject(type.Name).AddComponent(type);
                }
                into.Add(manager);
            }
        }
    }
}
