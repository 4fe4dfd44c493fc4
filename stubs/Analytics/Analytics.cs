// Stand-in for the analytics service: each event goes to the game's log instead of being sent.
public static class Analytics
{
    public static void LogEvent(string category, string action, string label, int value, bool b = false)
    {
        Utils.Log("Analytics: {0} / {1} / {2} / {3}", category, action, label, value);
    }

    public static void LogEventCond(bool condition, string category, string action, string label, int value, bool b)
    {
        if (condition)
            LogEvent(category, action, label, value, b);
    }
}
