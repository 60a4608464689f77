/*
 * Message hub between the game and its views. Views (and Observers) register for message names;
 * SendMessageCommand reaches every view registered for the name, active or not, in registration
 * order. The body is null for no arguments (or a null array), the argument itself for one, and
 * the argument array for two or more.
 */
using System.Collections.Generic;
using GameFramework;

public class Facade
{
    private static Facade instance;

    private readonly Dictionary<string, List<IView>> listeners = new Dictionary<string, List<IView>>();

    public static Facade Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Facade();
            }
            return instance;
        }
    }

    public void SendMessageCommand(string name, params object[] args)
    {
        List<IView> views;
        if (!listeners.TryGetValue(name, out views) || views.Count == 0)
        {
            return;
        }
        object body = args == null || args.Length == 0 ? null : args.Length == 1 ? args[0] : args;
        IMessage message = new Message(name, body);
        // A handler may register or remove views while the message goes round
        foreach (IView view in views.ToArray())
        {
            view.OnMessage(message);
        }
    }

    public void RegisterMessage(IView view, List<string> names)
    {
        foreach (string name in names)
        {
            List<IView> views;
            if (!listeners.TryGetValue(name, out views))
            {
                views = new List<IView>();
                listeners[name] = views;
            }
            if (!views.Contains(view))
            {
                views.Add(view);
            }
        }
    }

    public void RemoveMessage(IView view, List<string> names)
    {
        foreach (string name in names)
        {
            List<IView> views;
            if (listeners.TryGetValue(name, out views))
            {
                views.Remove(view);
            }
        }
    }

    // Called when the game clears its caches. The game registers no ICommand, so there is
    // nothing to clear; view registrations stay, as the cached views (popups, chat) keep listening.
    public void ClearAllCommand()
    {
    }
}
