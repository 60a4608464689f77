// Stand-in for the TalkingData analytics SDK (TalkingDataGA, TDGAAccount): reports nothing, keeps what it was told.
using System.Collections.Generic;

public class TalkingDataGA
{
    public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

    /// <summary>
    /// Adds the event name and a copy of its parameters to Events and sends nothing, where the
    /// TalkingData SDK reports the event.
    /// </summary>
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, object>>(actionId, parameters == null ? null : new Dictionary<string, object>(parameters)));
    }
}

public class TDGAAccount
{
    private TDGAAccount(string accountId)
    {
        AccountId = accountId;
    }

    public static TDGAAccount Last { get; private set; }

    public string AccountId { get; private set; }

    public static TDGAAccount SetAccount(string accountId)
    {
        Last = new TDGAAccount(accountId);
        return Last;
    }
}
