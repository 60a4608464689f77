/*
 * Turns a state name into a state by reflection: the constructor looks up a class of that name,
 * creates one instance of it and caches its public parameterless Enter, Update and Exit methods.
 * The overridden steps invoke whichever of these were found on that single instance, so fields of
 * the instance persist from Enter through every Update to Exit.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// 动态游戏状态
    /// </summary>
    public class DynamicGameState : GameStateBase
    {
        protected object scriptInstance;
        protected MethodInfo enterMethod;
        protected MethodInfo updateMethod;
        protected MethodInfo exitMethod;

        /// <summary>
        /// 将gamemanager反射加入
        /// </summary>
        /// <param name="state"></param>
        public DynamicGameState(string state)
        {
            this.stateName = state;
            
            ReflectMethod();
        }

        protected void ReflectMethod()
        {
            // Example: the name Login gives LANVAZA.GameState.Login; without an assembly name,
            // Type.GetType searches only the calling assembly and mscorlib, and on null all three
            // methods stay null so every step does nothing.
            Type t = Type.GetType(string.Format("LANVAZA.GameState.{0}", stateName));
            if (t == null) return;
            // CreateInstance needs a public parameterless constructor and throws otherwise, so
            // that failure surfaces while the state list is built.
            scriptInstance = Activator.CreateInstance(t);
            //GameStateEnter
            MethodInfo method = t.GetMethod("Enter", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
            if (method != null)
            {
                if (method.GetParameters().Length == 0)
                {
                    enterMethod = method;
                }
            }
            //GameStateUpdate
            method = t.GetMethod("Update", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
            if (method != null)
            {
                if (method.GetParameters().Length == 0)
                {
                    updateMethod = method;
                }
            }

            //GameStateExit
            method = t.GetMethod("Exit", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
            if(method != null)
            {
                if(method.GetParameters().Length == 0)
                {
                    exitMethod = method;
                }
            }
        }
        /// <summary>
        /// 执行gamemanager的Enter
        /// </summary>
        public override void Enter()
        {
            if (enterMethod != null)
            {
                enterMethod.Invoke(scriptInstance, null);
            }
        }

        /// <summary>
        /// 执行gamemanager的Update
        /// </summary>
        public override void Update()
        {
            if (updateMethod != null)
            {
                updateMethod.Invoke(scriptInstance, null);
            }
        }
        /// <summary>
        /// 执行gamemanager的Exit
        /// </summary>
        public override void Exit()
        {
            if (exitMethod != null)
            {
                exitMethod.Invoke(scriptInstance, null);
            }
        }
    }
}
