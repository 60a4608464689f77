/*
 * A character's event table: name → handlers. Removal matches by delegate equality, and a
 * notification calls the handlers registered when it started (a handler may add or remove some).
 */
using System;
using System.Collections.Generic;

namespace GameFramework
{
    public class CharacterEvent
    {
        private readonly Dictionary<string, Action<object>> events = new Dictionary<string, Action<object>>();

        public void Register(string name, Action<object> handler)
        {
            Action<object> handlers;
            events.TryGetValue(name, out handlers);
            events[name] = handlers + handler;
        }

        public void Remove(string name, Action<object> handler)
        {
            Action<object> handlers;
            if (events.TryGetValue(name, out handlers))
            {
                events[name] = handlers - handler;
            }
        }

        public void Notify(string name, object arg)
        {
            Action<object> handlers;
            if (events.TryGetValue(name, out handlers) && handlers != null)
            {
                handlers(arg);
            }
        }
    }
}
