/*
 * Binds a character to a Behavior Designer tree and swaps the external tree it runs between named
 * configs; it also holds two per-player input buffers that forward AI decisions as messages.
 * CharacterAIZFXD.Init attaches or reuses the BehaviorTree component, hands it to every
 * CharacterBehaviorConfig and indexes them by Name. SwitchBehavior and ResetBehavior then go
 * through the current config's ResetBehaviorTree, which loads its tree, pushes variable values and
 * injects the character into CharacterBehaviorAction and CharacterBehaviorConditional tasks.
 * AIAircraftAction and AIMonsterAction collect values through setters that mark input, and
 * ProcessAction sends them through Facade with the player id and a command name.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using UnityEngine;


namespace LANVAZA
{
    /// <summary>
    /// Holds one BehaviorTree shared by all configs; only one config is current at a time, and a
    /// switch assigns that config's external behavior to the same component.
    /// </summary>
    public class CharacterAIZFXD
    {
        protected CharacterLANVAZA character;
        protected BehaviorTree behaviorTree;
        protected ICharacterBehaviorConfig currentBehaviorConfig;
        protected Dictionary<string, ICharacterBehaviorConfig> behaviorConfigMap;
        /// <summary>
        /// Needs at least one config, because the first becomes current and an empty array throws
        /// at behaviorConfigs[0]. Names must be unique, since Dictionary.Add throws on a duplicate.
        /// </summary>
        public virtual void Init<T>(T character, CharacterBehaviorConfig<T>[] behaviorConfigs) where T : CharacterLANVAZA
        {
            
            this.character = character;
            //行为树
            behaviorTree = character.gameObject.GetComponent<BehaviorTree>();
            // Restart settings are applied only to a newly added component; an existing
            // BehaviorTree keeps whatever it was set up with.
            if (behaviorTree == null)
            {
                behaviorTree = character.gameObject.AddComponent<BehaviorTree>();
                behaviorTree.ResetValuesOnRestart = false;
                behaviorTree.RestartWhenComplete = true;
            }

            behaviorConfigMap = new Dictionary<string, ICharacterBehaviorConfig>();
            for (int i = 0; i < behaviorConfigs.Length; i++)
            {
                behaviorConfigs[i].Init(character, behaviorTree);
                behaviorConfigMap.Add(behaviorConfigs[i].Name, behaviorConfigs[i]);
            }
            currentBehaviorConfig = behaviorConfigs[0];
            // Loads the first config's tree, then disables it, so the character stays idle until
            // StartBehavior is called.
            currentBehaviorConfig.ResetBehaviorTree();
            StopBehavior();
        }
        /// <summary>
        /// 启动行为
        /// </summary>
        public virtual void StartBehavior()
        {
            // A null tree means Init has not run, so the call is ignored instead of throwing.
            if (behaviorTree == null)
            {
                return;
            }
            
            behaviorTree.EnableBehavior();
        }
        /// <summary>
        /// 停止行为
        /// </summary>
        public virtual void StopBehavior()
        {
            if (behaviorTree == null)
            {
                return;
            }
            behaviorTree.DisableBehavior();
        }
        /// <summary>
        /// 重置行为状态
        /// </summary>
        public virtual void ResetBehavior()
        {
            if (behaviorTree == null)
            {
                return;
            }
            // Reloads the current config whether or not the tree is enabled; enabling and
            // disabling are left to StartBehavior and StopBehavior.
            currentBehaviorConfig.ResetBehaviorTree();
        }
        /// <summary>
        /// 切换行为树
        /// </summary>
        /// <param name="name"></param>
        public void SwitchBehavior(string name)
        {
            if (behaviorTree == null)
            {
                return;
            }
            // An unknown name is ignored and the previous config stays current.
            if (!behaviorConfigMap.ContainsKey(name))
            {
                return;
            }

            currentBehaviorConfig = behaviorConfigMap[name];
            ResetBehavior();
        }
        /// <summary>
        /// 发送行为树pending行为
        /// </summary>
        public virtual void SendAIPendingActions()
        {
        }
    }
    /// <summary>
    /// 角色行为设置基类
    /// </summary>
    public abstract class CharacterBehaviorConfig<T> : ICharacterBehaviorConfig where T : CharacterLANVAZA
    {
        protected T character;
        protected BehaviorTree behaviorTree;
        /// <summary>
        /// Tree asset loaded by ResetBehaviorTree; subclasses are expected to set it, together with
        /// behaviorVariablesMap and name.
        /// </summary>
        protected ExternalBehaviorTree behaviorTreeConfig;
        /// <summary>
        /// Values keyed by shared variable name; only keys that match a variable in the loaded tree
        /// are applied, and the rest are ignored.
        /// </summary>
        protected Dictionary<string, object> behaviorVariablesMap;
        protected string name;
        /// <summary>
        /// 获取行为树名字
        /// </summary>
        public virtual string Name
        {
            get { return name; }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Init(T character, BehaviorTree behaviorTree)
        {
            this.character = character;
            this.behaviorTree = behaviorTree;
        }
        /// <summary>
        /// 重置行为状态
        /// </summary>
        public virtual void ResetBehaviorTree()
        {
            // Skips all work when there is no AIManager or the character is inactive in the
            // hierarchy, leaving the previous external behavior in place.
            if (AIManager.Instance==null||character.gameObject.activeInHierarchy == false)
            {
                return;
            }
            // Assigned first so the variable and task lookups below run against this config's
            // tree.
            behaviorTree.ExternalBehavior = behaviorTreeConfig;
            List<SharedVariable> allVariable = behaviorTree.GetAllVariables();
            foreach (SharedVariable variable in allVariable)
            {
                // Variables absent from the map keep the values they have after the external
                // behavior is assigned.
                if (behaviorVariablesMap.ContainsKey(variable.Name))
                {
                    behaviorTree.SetVariableValue(variable.Name, behaviorVariablesMap[variable.Name]);
                }
            }
            ////设置角色行为树的初始化数据
            List<CharacterBehaviorAction<T>> actionList = behaviorTree.FindTasks<CharacterBehaviorAction<T>>();
            // Injects the typed character into each matching action task; tasks built for a
            // different T are not found by this lookup.
            for (int i = 0; i < actionList.Count; i++)
            {
                actionList[i].Init(character);
            }
            List<CharacterBehaviorConditional<T>> conditionalList = behaviorTree.FindTasks<CharacterBehaviorConditional<T>>();
            for (int i=0; i < conditionalList.Count; i++)
            {
                conditionalList[i].Init(character);
            }
        }
    }
    /// <summary>
    /// Base for tree actions that need the typed character; the reference is set by
    /// CharacterBehaviorConfig.ResetBehaviorTree, so it stays null until a reset reaches this task.
    /// </summary>
    public abstract class CharacterBehaviorAction<T> : BehaviorDesigner.Runtime.Tasks.Action where T : CharacterLANVAZA
    {
        protected T character;
        /// <summary>
      /// 初始化
      /// </summary>
        public virtual void Init(T character)
        {
            this.character = character;
        }
    }
    public abstract class CharacterBehaviorConditional<T> : Conditional where T : CharacterLANVAZA
    {
        protected T character;
        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Init(T character)
        {
            this.character = character;
        }
    }

    public class AIDefine
    {
        public enum AISetDirType
        {
            ALL,
            TOP,
            DOWN,
            LEFT,
            RIGHT
        }
    }

    /// <summary>
    /// Buffers one aircraft's AI input for a step: every setter marks input, and Reset clears all
    /// values except PlayerID.
    /// </summary>
    public class AIAircraftAction
    {
        public int PlayerID;
        int x;
        int y;
        bool attack;
        bool isInput;
        int speedUp;
        int skill ;
        
        /// <summary>
        /// X
        /// </summary>
        public int X
        {
            get { return x; }
            set { x = value; isInput = true; }
        }
        /// <summary>
        /// Y轴偏移
        /// </summary>
        public int Y
        {
            get { return y; }
            set { y = value; isInput = true; }
        }
        /// <summary>
        /// 是否发射
        /// </summary>
        public bool Attack
        {
            get { return attack; }
            set { attack = value; isInput = true; }
        }
        /// <summary>
        /// 是否有输入
        /// </summary>
        public bool IsInput
        {
            get { return isInput; }
        }
        /// <summary>
        /// 加速
        /// </summary>
        public int SpeedUp
        {
            get { return speedUp; }
            set { speedUp = value; isInput = true; }
        }
        /// <summary>
        /// 技能
        /// </summary>
        public int Skill
        {
            get { return skill; }
            set { skill = value; isInput = true; }
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            x = 0;
            y = 0;
            attack = false;
            speedUp = 0;
            skill = 0;
            isInput = false;
        }
        /// <summary>
        /// 进行一次行为
        /// </summary>
        public void ProcessAction()
        {
            // Sends nothing when every value is zero or false, even if a setter ran. For example,
            // X = 0 alone sets IsInput but sends no message, while X = 1 sends.
            if (x == 0 && y == 0 && !attack && speedUp == 0&&skill==0)
            {
                return;
            }
            // Payload order is player id, command name, x, y, attack, a constant 0, speed up,
            // skill.
            object[] datas = new object[] { PlayerID, "CHARACTER_PROCESS_NEXT_ACTION", x, y, attack, 0, speedUp,skill };
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", datas);
        }
    }

    public class AIMonsterAction
    {
        public int PlayerID;
        int x;
        int y;
        int recoverHpPercent;
        bool isInput;

        BattleSkillSlot[] skillinfo;
        /// <summary>
        /// X
        /// </summary>
        public int X
        {
            get { return x; }
            set { x = value; isInput = true; }
        }
        /// <summary>
        /// Y轴偏移
        /// </summary>
        public int Y
        {
            get { return y; }
            set { y = value; isInput = true; }
        }
        /// <summary>
        /// 恢复生命百分比
        /// </summary>
        public int RecoverHpPercent
        {
            get { return recoverHpPercent; }
            set { recoverHpPercent = value; isInput = true; }
        }
        /// <summary>
        /// 是否有输入
        /// </summary>
        public bool IsInput
        {
            get { return isInput; }
        }

        /// <summary>
        /// 技能信息
        /// </summary>
        public BattleSkillSlot[] SkillInfo
        {
            get { return skillinfo; }
            set { skillinfo = value; isInput = true; }
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            x = 0;
            y = 0;
            recoverHpPercent = 0;
            skillinfo = null;
            isInput = false;
        }
        /// <summary>
        /// 进行一次行为
        /// </summary>
        public void ProcessAction()
        {
            // Unlike the aircraft version, this gates on IsInput, so setting only X or Y still
            // sends a message with whatever skill slots and percent are held, including null
            // slots.
            if (isInput)
            {
                // After the id and command name, the payload holds only the skill slots and the
                // recovery percent.
                object[] datas = new object[] { PlayerID, "CHARACTER_PROCESS_NEXT_ACTION", skillinfo, recoverHpPercent };
                Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", datas);
            }
        }
    }
}
