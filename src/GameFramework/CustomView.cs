/*
 * Drives a Unity view from a plain script object chosen by the serialized scriptName. The type is
 * looked up by name in the UI script namespace and instantiated, and its public instance methods
 * are sorted by signature into message handlers and lifecycle hooks. Awake builds those maps
 * first, so every later callback and OnMessage depends on it having run; it also registers the
 * handler names with Facade as message names. Each Unity callback forwards to the script method of
 * the same name, passing this view, and OnDestroy unregisters the names and drops the maps.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GameFramework
{
    public class CustomView : View
    {
        /// <summary>
        /// Bare type name of the script class, without namespace; ReflectMethod adds the prefix.
        /// </summary>
        [SerializeField]
        protected string scriptName;
        /// <summary>
        /// Created once per view with the parameterless constructor, and every reflected method is
        /// invoked on it.
        /// </summary>
        protected object scriptInstance;
        /// <summary>
        /// Keyed by method name, so a handler's method name is also the message name registered
        /// with Facade.
        /// </summary>
        protected Dictionary<string, MethodInfo> messageMethodMap;
        /// <summary>
        /// Lifecycle hooks keyed by name; for example, a script method Update(CustomView) runs
        /// every frame.
        /// </summary>
        protected Dictionary<string, MethodInfo> InternalMethodMap;

        void Awake()
        {
            ReflectMethod();

            var messageNameList = new List<string>(messageMethodMap.Keys);
            Facade.Instance.RemoveMessage(this,messageNameList );    //防止重复记录
            Facade.Instance.RegisterMessage(this, messageNameList);

            // If the script type was not found, both maps are empty and no hook runs.
            if (InternalMethodMap.ContainsKey("Awake"))
            {
                InternalMethodMap["Awake"].Invoke(scriptInstance, new object[] { this });
            }
        }
        void Start()
        {
            if (InternalMethodMap.ContainsKey("Start"))
            {
                InternalMethodMap["Start"].Invoke(scriptInstance, new object[] { this });
            }
        }
        void OnEnable()
        {
            if (InternalMethodMap.ContainsKey("OnEnable"))
            {
                InternalMethodMap["OnEnable"].Invoke(scriptInstance, new object[] { this });
            }
        }
        void OnDisable()
        {
            if (InternalMethodMap.ContainsKey("OnDisable"))
            {
                InternalMethodMap["OnDisable"].Invoke(scriptInstance, new object[] { this });
            }
        }
        void OnDestroy()
        {
            if (InternalMethodMap.ContainsKey("OnDestroy"))
            {
                InternalMethodMap["OnDestroy"].Invoke(scriptInstance, new object[] { this });
            }

            var messageNameList = new List<string>(messageMethodMap.Keys);
            Facade.Instance.RemoveMessage(this,messageNameList);

            // Cleared only after the hook and the unregistration, because both still read these
            // fields.
            scriptInstance = null;
            messageMethodMap = null;
            InternalMethodMap = null;
        }
        void Update()
        {
            if (InternalMethodMap.ContainsKey("Update"))
            {
                InternalMethodMap["Update"].Invoke(scriptInstance, new object[] { this });
            }
        }

        protected void ReflectMethod()
        {
            messageMethodMap = new Dictionary<string, MethodInfo>();
            InternalMethodMap = new Dictionary<string, MethodInfo>();
            // Only a prefix is added, so scriptName "Shop" resolves to the type Shop in that
            // namespace. Type.GetType with a name that is not assembly-qualified searches only the
            // calling assembly and mscorlib.
            Type type = Type.GetType("LANVAZA.UI." + scriptName);
            if (type == null)
            {
                return;
            }
            scriptInstance = Activator.CreateInstance(type);

            //获取本类声明的公共实例方法
            MethodInfo[] mInfos = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
            foreach (MethodInfo item in mInfos)
            {
                ParameterInfo[] paramInfos = item.GetParameters();
                // A method taking (CustomView, IMessage) is a message handler, and one taking just
                // (CustomView) is a hook; all others are ignored. Two qualifying overloads with
                // the same name make Add throw.
                if (paramInfos.Length == 2 && paramInfos[0].ParameterType == typeof(CustomView) && paramInfos[1].ParameterType == typeof(IMessage))
                {
                    messageMethodMap.Add(item.Name, item);
                }
                else if (paramInfos.Length == 1 && paramInfos[0].ParameterType == typeof(CustomView))
                {
                    InternalMethodMap.Add(item.Name, item);
                }
            }
        }

        /// <summary>
        /// Looks up the handler by message.Name and calls it with this view and the message.
        /// </summary>
        public override void OnMessage(IMessage message)
        {

            MethodInfo mInfo = messageMethodMap[message.Name];
            if (mInfo != null)
            {
                mInfo.Invoke(scriptInstance, new object[] { this, message });
            }
        }
    }
}
