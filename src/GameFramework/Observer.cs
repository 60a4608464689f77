/*
 * A listener that is not a view: one handler per message name, called with the message body.
 * RegisterMessage/RemoveMessage (re)register all added names with Facade.
 */
using System;
using System.Collections.Generic;

namespace GameFramework
{
    public class Observer : IView
    {
        private readonly Dictionary<string, Action<object>> methods = new Dictionary<string, Action<object>>();

        public void AddMethod(string name, Action<object> method)
        {
            methods[name] = method;
        }

        public void RegisterMessage()
        {
            Facade.Instance.RegisterMessage(this, new List<string>(methods.Keys));
        }

        public void RemoveMessage()
        {
            Facade.Instance.RemoveMessage(this, new List<string>(methods.Keys));
        }

        public void RemoveMessage(List<string> names)
        {
            Facade.Instance.RemoveMessage(this, names);
        }

        public void OnMessage(IMessage message)
        {
            Action<object> method;
            if (methods.TryGetValue(message.Name, out method))
            {
                method(message.Body);
            }
        }
    }
}
