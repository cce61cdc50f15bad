using System;
using Game.Remote;

public static class User
{
    public static readonly SavedValue<int> SID = new("user_sid", 0);
    public static readonly SavedValue<string> Name = new("user_name", "Player");
    public static readonly SavedValue<DateTime> LastLaunch = new("user_last_launch", DateTime.Now);

    public static PlayerData data = new();

    /// <summary>
    /// Whole days since the saved date of the last launch.
    /// </summary>
    public static int DaysLastLaunch { get => (int)(DateTime.Now - LastLaunch.value).TotalDays; }
}
