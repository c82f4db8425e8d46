/*
 * Schedules and cancels local notifications through Alarm under fixed ids. Each Register method
 * first unregisters its own ids, so calling it again replaces the alarms rather than adding more.
 * The shared static title is overwritten by each method before it registers. Register sets up the
 * daily-reward and daily alarms, and UnregisterAll clears every id named here and then all alarms.
 */
using System;
using PriveLio;
using SeltaVex;
using UnityEngine;
using Random = UnityEngine.Random;

public static class PushAlarm
{
    private static string title = "ROLLTHEBALL HIDDENPATH";

    public static void Register()
    {
        RegisterDailyReward();
        RegisterDaily();
    }

    public static void UnregisterAll()
    {
        UnregisterDailyBonus();
        UnregisterDaily();
        UnregisterDailyReward();
        Alarm.AllUnregister();
    }

    public static bool canReceiveNoti()
    {
        var result = false;
        int get_noti = PlayerPrefs.GetInt ("GET_NOTIFICATION", 0);
        // Any stored value above 0 means notifications are off; the default 0 means they are on.
        if (get_noti > 0) {
            result = false;
        } else {
            result = true;
        }

        return result;
    }

    public static void RegisterSpin()
    {
        Alarm.Unregister("SpinNoti");

        string message = string.Empty;
        string spinTime = PlayerPrefs.GetString("SPIN_REWARD_TIME", "NONE");
        // Until a spin reward time is saved ("NONE") the spin is ready now, so nothing is scheduled.
        DateTime notificationTime;
        // A saved time that cannot be parsed also skips scheduling.
        if (!DateTime.TryParse (spinTime, out notificationTime))
            return;
        
        title = "⚡Spin to Win⚡";
        message = "Your 'Lucky Spin' is ready!";
        
        Alarm.Register("SpinNoti", title, message, notificationTime);
    }

    public static void RegisterBonus()
    {
        UnregisterDailyBonus();

        int coin = Wallet.GetItemCount("coin");
        // Only players with 100 coins or fewer get the bonus alarm, set 30 minutes from now.
        if (coin <= 100)
        {
            var now = DateTime.Now;
            var notificationTime = now.AddMinutes(30);
            string message = string.Empty;

            title = "✉ FREE COINS!(10min) ✉";
            message = "✉ Bonus reward await you! ✉";

            Alarm.Register("DailyBonusNoti", title, message, notificationTime);
        }
    }

    public static void RegisterDailyReward()
    {
        UnregisterDailyReward();

        // The alarm is set for exactly one day from now, and only when GameData.canShowDailyReward
        // allows it.
        if (GameData.canShowDailyReward())
        {
            var now = DateTime.Now;
            var notificationTime = now.AddDays(1);
            string message = string.Empty;

            title = "✨ FREE GIFT! ✨";
            message = "☝ Daily Reward waiting for you! ☝";

            Alarm.Register("DailyRewardNoti", title, message, notificationTime);
        }
    }

    public static void RegisterDaily()
    {
        UnregisterDaily();
        // Clears the bonus alarm as well, so it does not overlap the daily set.
        UnregisterDailyBonus();

        string message = string.Empty;
        var today = DateTime.Today;
        // Random.Range with ints leaves out the top value, so the offset is 0 to 14 minutes, with
        // a coin flip for the sign. For example, 7 negated gives 11:53 tomorrow.
        int minute = Random.Range(0, 15);
        if (Random.Range(0, 2) == 0)
        {
            minute *= -1;
        }
        var notificationTime = today.AddDays(1).AddHours(12).AddMinutes(minute);

        title = "⏰ ROLLING TIME! ⏰";
        message = "⏰ It’s time to train your brain! ⏰";
        Alarm.Register("DailyLunchNoti", title, message, notificationTime);

        // The later alarms fire at midnight two, three, four and seven days from today.
        notificationTime = today.AddDays(2);
        title = "❗ Roll the Ball: Hidden Path! ❗";
        message = "❗ Solve the puzzle, find a path! ❗";
        Alarm.Register("DailyNoti2", title, message, notificationTime);

        notificationTime = today.AddDays(3);
        title = "❗ HIDDEN PATH! ❗";
        message = "❓ Can you solve this? ❓";
        Alarm.Register("DailyNoti3", title, message, notificationTime);

        notificationTime = today.AddDays(4);
        title = "❗ COME BACK! ❗";
        message = "❓ Can you solve this Hidden Path? ❓";
        Alarm.Register("DailyNoti4", title, message, notificationTime);

        notificationTime = today.AddDays(7);
        title = "✉ BIG REWARDS! ✉";
        message = "✉ Come back quickly! ✉";
        Alarm.Register("DailyNoti7", title, message, notificationTime);
    }

    static void UnregisterDailyBonus()
    {
        Alarm.Unregister("DailyBonusNoti");
    }

    static void UnregisterDailyReward()
    {
        Alarm.Unregister ("DailyRewardNoti");
    }

    static void UnregisterDaily()
    {
        Alarm.Unregister("DailyLunchNoti");
        Alarm.Unregister("DailyNoti2");
        Alarm.Unregister("DailyNoti3");
        Alarm.Unregister("DailyNoti4");
        Alarm.Unregister("DailyNoti7");
    }
    
}
