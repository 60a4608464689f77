/*
 * A named state whose Enter, Update and Exit steps do nothing; subclasses set the protected name
 * and override the steps, and StateName is virtual so a subclass may also replace the name lookup.
 */
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// 状态基类
    /// </summary>
    public class GameStateBase : IGameState
    {
        protected string stateName;

        /// <summary>
        /// 状态名
        /// </summary>
        public virtual string StateName
        {
            get { return stateName; }
        }
        /// <summary>
        /// 状态进入
        /// </summary>
        public virtual void Enter()
        {
        }
        /// <summary>
        /// 处于状态
        /// </summary>
        public virtual void Update()
        {
        }
        /// <summary>
        /// 退出状态
        /// </summary>
        public virtual void Exit()
        {
        }
    }
}
