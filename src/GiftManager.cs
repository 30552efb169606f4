/*
 * Hands out timed free coin gifts and schedules Android reminders for them. Start loads the number
 * of gifts collected and the tick time of the last one from PlayerPrefs. MinutesUntilNextGift
 * reads both to work out the remaining wait, and CollectGift updates and saves them.
 * OnApplicationFocus uses the same wait to schedule four reminder notifications when focus is lost
 * and cancels them when focus returns, but only while the reminder flag stored in PlayerPrefs is
 * on.
 */
using System;
using UnityEngine;
using Area730.Notifications;
using SELSALIO;

public class GiftManager : MonoBehaviour
{
    private const string PREF_GIFTS_COLLECTED_KEY = "GiftsCollected";
    private const string PREF_LAST_GIFT_TIME_KEY = "LastGiftTime";
    private const string PREF_REMINDERS_KEY = "queuenotifications";

    private int _giftsCollected = 0;
    private long _lastGiftTime = 0; //in ticks

    /// <summary>
    /// Wait in minutes before each gift, indexed by the number of gifts already collected; counts
    /// past the last entry keep reusing the final 360-minute wait.
    /// </summary>
    private int[] _waitingTime = { 0, 3, 6, 30, 60, 180, 360 }; //gifts free for 1st,2nd,3rd,4th, 5th, 6th+
    private int[] _giftValue = { 520, 210, 120, 85, 70, 60, 50, 40 }; // Amount of coins you can receive
    /// <summary>
    /// Paired by index with _giftValue; the weights sum to 100, so each weight is the percent
    /// chance of the value at the same index.
    /// </summary>
    private int[] _giftProbs = { 1, 1, 3, 5, 20, 20, 25, 25 }; // Probability to receive the reward

    // Use this for initialization
    private void Start ()
    {
        _giftsCollected = PlayerPrefs.GetInt(PREF_GIFTS_COLLECTED_KEY, 0);       
        string lastGiftString = PlayerPrefs.GetString(PREF_LAST_GIFT_TIME_KEY, null);
        // A missing key leaves the field at 0, and an unparsable string also falls back to 0; zero
        // makes the elapsed time huge, so the next gift counts as ready.
        if (lastGiftString != null && !long.TryParse(lastGiftString, out _lastGiftTime))
        {
            _lastGiftTime = 0;
        }
    }

    private int FreeGiftAmount()
    {
        // The first two gifts (count 0 and 1) always pay 120 coins without a roll.
        if (_giftsCollected < 2)
        {
            return 120;
        }
        // Cumulative weight walk: rn is 0 to 99; for rn = 3 the running sums go 1, 2, 5, so index
        // 2 is picked and 120 coins are returned.
        int rn = UnityEngine.Random.Range(0, 100);
        int sum = 0;
        for (int i = 0; i < _giftProbs.Length; i++)
        {
            sum += _giftProbs[i];
            if (rn < sum) return _giftValue[i];
        }
        return _giftValue[_giftValue.Length - 1];
    }

    public int MinutesUntilNextGift()
    {
        int idx = Mathf.Min(_waitingTime.GetUpperBound(0), _giftsCollected);
        long nextGiftIn = Ticks() - _lastGiftTime;
        const int Minute = 60;
        // Remaining seconds are the wait for this index minus the whole seconds elapsed; with 3
        // gifts collected the wait is 30 minutes, or 1800 s, and after 1000 s elapsed 800 s
        // remain.
        long nextGiftSecs = (_waitingTime[idx] * Minute) - nextGiftIn / TimeSpan.TicksPerSecond;
        
        if (nextGiftSecs > Minute)
        {
            // Rounds up to whole minutes, so (800 + 59) / 60 = 14; anything from 1 to 60 seconds
            // reports 1, and zero or less reports 0, meaning the gift is ready.
            return (int)((nextGiftSecs + Minute - 1) / Minute);
        }
        else if (nextGiftSecs > 0)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    public int CollectGift()
    {
        int amount = FreeGiftAmount();
        GameManager.Instance.AddCoin(amount);
        // Count and time are updated after the amount is rolled, so the roll uses the count before
        // this gift; saving the new time restarts the wait from now.
        ++_giftsCollected;
        _lastGiftTime = Ticks();
        PlayerPrefs.SetString(PREF_LAST_GIFT_TIME_KEY, _lastGiftTime.ToString());
        PlayerPrefs.SetInt(PREF_GIFTS_COLLECTED_KEY, _giftsCollected);
        GameDataManager.Instance.Save();
        return amount;
    }

    public bool IsRemindersEnabled()
    {
        return PlayerPrefs.GetInt(PREF_REMINDERS_KEY, 0) == 1;
    }

    public void SetRemindersEnabled(bool value)
    {
        PlayerPrefs.SetInt(PREF_REMINDERS_KEY, value ? 1 : 0);
    }

    private long Ticks()
    {
        return DateTime.Now.Ticks;
    }

    // Notifications stuff
    void OnApplicationFocus(bool pauseStatus)
    {
        // The flag is false when the app loses focus; reminders are scheduled then, and only while
        // a gift is still pending.
        if (!pauseStatus)
        {
            string[] msg = {
                "Your free gift is here!",
                "Don't forget to collect your free gift.",
                "Play a game of Paddle Panda and collect your gift too!",
                "You don't want your free gift? :-("
            };
            if (IsRemindersEnabled() && MinutesUntilNextGift() > 0)
            {
                for (int i = 0; i < 4; ++i)
                {
                    var title = "Paddle Panda";
                    // IDs 0 to 3 match the ones cancelled below. The delay is in milliseconds, so
                    // with 14 minutes left reminder 0 fires after 840000 ms and each later
                    // reminder one day after the previous one. 86400000 * 3 still fits in an int,
                    // and MinutesUntilNextGift is recomputed on each pass.
                    var builder = new NotificationBuilder(i, title, msg[i]);
                    builder.setDefaults(-1) // notification defaults vibrate, lights etc (-1 - all)
                        .setTicker(msg[i])
                        .setDelay(((long)MinutesUntilNextGift() * 60000) + (86400000 * i))  // when the gift is ready, then one more day per reminder
                        .setAutoCancel(true); // canceling notification after clicking on it.
                    var notification = builder.build();
                    AndroidNotifications.scheduleNotification(notification);
                }
            }
        }
        else
        {
            // On regaining focus, all four reminder IDs are cancelled and cleared.
            for (int i = 0; i < 4; ++i)
            {
                AndroidNotifications.cancelNotification(i);
                AndroidNotifications.clear(i);
            }
        }
    }
}
