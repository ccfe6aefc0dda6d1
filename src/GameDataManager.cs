/*
 * Keeps the player's saved progress as key/value entries through GameDataBridge: currency, scores,
 * settings, skin flags, the gift cooldown and play statistics, each read with a default when
 * nothing is stored. Most counters and flags that change progress then call CheckAcheivements,
 * whose body here is empty. GetAllkeys defines which keys make up a save. PlayerDataSnapshot reads
 * those keys into a string dictionary and converts it to JSON and UTF-8 bytes and back. It can
 * also write every key back into storage.
 */
using UnityEngine;
using System;
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using LitJson;

public class GameDataManager
{
    /// <summary>
    /// Prices indexed by tier 0 to 5; GetPriceByTier clamps to maxTier, so this array must keep
    /// exactly maxTier + 1 entries.
    /// </summary>
    private static int[] priceList = new int[6] { 0, 100, 200, 500, 1000, 2500 };
    private const string PP_CURRENCY_KEY = "currency";
    private const string PP_LAST_GAME_CURRENCY_EARNS = "last_game_currency_earns";
    private const string PP_LAST_GAME_SCORE = "last_game_score";
    private const string PP_TOP_SCORE = "top_score";
    private const string PP_IS_NEED_TO_SHOW_RATE = "is_need_to_show_rate";

    private const string AUDIO_MUTE_KEY = "AudioIsMute";
    private const string NOTIFICATION_KEY = "Notification";

    private const string PP_SKIN_KEY = "skin"; 
    private const string PP_AVAILABLE = "_available"; // 手机上是否开启这个皮肤
    private const string PP_USED = "_used"; // 这个皮肤是否已经被使用过
    private const string PP_LAST_USED_SKIN = "last_used_skin";

	/// <summary>
	/// Highest index allowed into priceList; changing it without resizing priceList makes
	/// GetPriceByTier index past the array or leave prices unreachable.
	/// </summary>
	private const int maxTier = 5;

    public static int CURRENCY
    {
        get { return GameDataBridge.GetInt(PP_CURRENCY_KEY,
                          0);
        }
        private set { GameDataBridge.SetInt(PP_CURRENCY_KEY, value);
        }
    }

    /// <summary>
    /// Credits both the spendable balance and the lifetime Total_Stars counter; SpendCurrency
    /// lowers only CURRENCY, so Total_Stars keeps everything ever earned.
    /// </summary>
    public static void AddCurrency(int number)
    {
        CURRENCY += number;
        Total_Stars += number;

        CheckAcheivements(string.Empty);
    }

    /// <summary>
    /// Debits only when the balance covers the whole amount, otherwise leaves it unchanged. E.g.
    /// balance 150, cost 200 gives false and the balance stays 150.
    /// </summary>
    public static bool SpendCurrency(int number)
    {
        bool isEnough = CURRENCY >= number;
        if (isEnough)
        {
            CURRENCY -= number;
        }
        return isEnough;
    }

    public static int LastGameCurrencyEarns
    {
        get { return GameDataBridge.GetInt(PP_LAST_GAME_CURRENCY_EARNS, 0); }
    }

    public static void SetLastGameCurrencyEarns(int number)
    {
        GameDataBridge.SetInt(PP_LAST_GAME_CURRENCY_EARNS, number);

    }

    public static int LastGameScore
    {
        get { return GameDataBridge.GetInt(PP_LAST_GAME_SCORE, 0); }
    }

    public static void SetLastGameScore(int number)
    {
        GameDataBridge.SetInt(PP_LAST_GAME_SCORE, number);
    }

    public static int TopScore
    {
        get { return GameDataBridge.GetInt(PP_TOP_SCORE, 0); }
    }

    /// <summary>
    /// Only a strictly higher score is stored and uploaded, so an equal or lower score triggers no
    /// leaderboard call.
    /// </summary>
    public static void SetTopScore(int score)
    {
        if (score > TopScore)
        {
            GameDataBridge.SetInt(PP_TOP_SCORE, score);
            CM_APIController.GameServiceUploadScore("YOUR_LEADERBOARD_ID", score);

        }
    }

    public static bool IsNeedToShowRate
    {
        get
        {
            // Defaults to true, so a fresh profile reports true until RegistRate stores false.
            return GameDataBridge.GetBool(PP_IS_NEED_TO_SHOW_RATE, true);
        }
    }

    public static void RegistRate()
    {
        GameDataBridge.SetBool(PP_IS_NEED_TO_SHOW_RATE, false);
    }

    public static bool IsAudioMute
    {
        get { return GameDataBridge.GetBool(AUDIO_MUTE_KEY, false); }
        set { GameDataBridge.SetBool(AUDIO_MUTE_KEY, value); }
    }

    public static bool IsNotificationOn
    {
        get { return GameDataBridge.GetBool(NOTIFICATION_KEY, true); }
        set { GameDataBridge.SetBool(NOTIFICATION_KEY, value); }
    }

    public static string GetSkinKeyByID(int id)
    {
        // Skin keys are "skin" plus the decimal id, e.g. id 3 gives "skin3"; the flag methods
        // append "_available" or "_used", giving "skin3_available".
        return PP_SKIN_KEY + id.ToString();
    }

    public static bool GetSkinIsUsed(int id)
    {
        var key = GetSkinKeyByID(id) + PP_USED;
        return GameDataBridge.GetBool(key, false);
    }

    public static void SetSkinIsUsed(int id)
    {
        var key = GetSkinKeyByID(id) + PP_USED;
        GameDataBridge.SetBool(key, true);
    }


    public static bool GetSkinAvailable(int id)
    {
        var key = GetSkinKeyByID(id) + PP_AVAILABLE;
        return GameDataBridge.GetBool(key, false);
    }

    public static void UnLockSkin(int id)
    {
        // Only sets the availability flag and charges nothing; BuySkin is the path that takes
        // currency first.
        var key = GetSkinKeyByID(id);
        GameDataBridge.SetBool(key + PP_AVAILABLE, true);
        Debug.Log("unlock skin: " + id);
        CheckAcheivements(string.Empty);
    }

    public static bool BuySkin(int id)
    {
        // The price comes from SkinLibrary, and UnLockSkin runs only after SpendCurrency
        // succeeded, so a failed purchase leaves both the balance and the flag untouched.
        var skinData = SkinLibrary.GetSkinByID(id);
        var price = skinData.price;
        bool isBuySuccess = SpendCurrency(price);
        if (isBuySuccess)
        {
            UnLockSkin(id);
        }
        return isBuySuccess;
    }


    private static Skin GetSkinByKey(int key)
    {
        // Treats the list position as the skin id, the same way GetAvailableSkinCount and
        // GetAllkeys loop over indexes as ids.
        return SkinLibrary.AllSkin[key];
    }

    public static int GetLastSkinID()
    {
        return GameDataBridge.GetInt(PP_LAST_USED_SKIN, 0);
    }

    public static void SetLastSkinID(int id)
    {
        GameDataBridge.SetInt(PP_LAST_USED_SKIN, id);
    }

    // 匹配不同形状的售价
    public static int GetPriceByTier(int tier)
    {

        // Out-of-range tiers are clamped rather than rejected: tier 7 becomes 5 and costs 2500,
        // tier -1 becomes 0 and costs 0.
        tier = Mathf.Clamp(tier, 0, maxTier);

        return priceList[tier];
    }

    public static DateTime LastGiftActiveTime
    {
        // Stored as DateTime.ToString text and read with DateTime.Parse, both under the current
        // culture; with nothing stored it parses tick 0, so far more than six hours appear to have
        // passed and the gift starts out of cooldown.
        get { return DateTime.Parse(GameDataBridge.GetString(PP_GIFT_LASTTIME_TAG, new DateTime(0).ToString())); }
        private set { GameDataBridge.SetString(PP_GIFT_LASTTIME_TAG, value.ToString()); }
    }

    public static float GetGiftRemainTimeSeconds()
    {
        // Goes negative once the cooldown is over. E.g. activated two hours ago: 21600 - 7200 =
        // 14400 seconds left.
        TimeSpan passedTime = DateTime.Now - LastGiftActiveTime;
        float remainTime = _GIFT_DURATION - (float)passedTime.TotalSeconds;
        return remainTime;
    }

    public static void CleanGiftCD()
    {
        // default(DateTime) equals tick 0, so the next IsGiftInCoolDown returns false.
        LastGiftActiveTime = default(DateTime);
    }

    public static TimeSpan GetGiftRemainTimeSpan()
    {
        var ts = DateTime.Now - LastGiftActiveTime;
        // Same value as GetGiftRemainTimeSeconds but as a TimeSpan, also negative after expiry.
        return TimeSpan.FromSeconds(_GIFT_DURATION).Subtract(ts);
    }

    public static void RefreshGift()
    {
        // Starts a new cooldown from now, writing the key directly the same way the private setter
        // does; the notification is scheduled with the same duration so it fires when the gift is
        // ready again.
        GameDataBridge.SetString(PP_GIFT_LASTTIME_TAG, DateTime.Now.ToString());
        // 可以领取的时候发送推送。
        NotificationManager.RegistLocalNotification(ScriptLocalization.notification_title, ScriptLocalization.notification_content, 
        															TimeSpan.FromSeconds(_GIFT_DURATION));

        // Each refresh counts as one opened gift.
        IncreaseGiftOpenCount();
    }


	public static bool IsGiftInCoolDown()
	{
        TimeSpan timePassed = DateTime.Now - LastGiftActiveTime;
		// True while fewer than _GIFT_DURATION seconds have passed since the stored activation
		// time.
		return timePassed.TotalSeconds < _GIFT_DURATION;
	}

    public static int GiftBonusCurrencyAmount
    {
        get; private set;
    }

    public static void GenerateGiftCurrency()
    {
        // A fixed 100 while the tutorial flag is set; otherwise the integer Random.Range excludes
        // its upper bound, giving 40 to 59. The amount is kept only in memory, not in storage.
        if (isShowTutorial)
        {
            GiftBonusCurrencyAmount = 100;
        }
        else
        {
            GiftBonusCurrencyAmount = UnityEngine.Random.Range(40, 60);
        }
    }

    public static void DoubleGiftCurrency()
    {
        // Doubles whatever amount is held now, so calling it twice quadruples it: 50 becomes 100,
        // then 200.
        GiftBonusCurrencyAmount *= 2;
    }

    // 是否是第一次玩，播放教学
    public static bool isShowTutorial
    {
        // Defaults to true so a fresh profile shows the tutorial; it also selects the fixed gift
        // amount in GenerateGiftCurrency.
        get { return GameDataBridge.GetBool (isShowTutorialKey, true); }
        set {   GameDataBridge.SetBool (isShowTutorialKey, value); }
    }

    public static DateTime LastSaveDate
    {
        // With nothing stored it parses today's short date, so a fresh profile reports today at
        // midnight.
        get { return DateTime.Parse(GameDataBridge.GetString(PP_LAST_SAVE_DATE, DateTime.Now.ToShortDateString())); }
    }
    public static void SetLastSaveDate(DateTime date)
    {
        GameDataBridge.SetString(PP_LAST_SAVE_DATE, date.ToString());
    }

    public static TimeSpan Total_Play_Duration
    {
        // Stored as TimeSpan.ToString text and read with TimeSpan.Parse, defaulting to zero.
        get { return TimeSpan.Parse(GameDataBridge.GetString(PP_TOTAL_PLAY_DURATION, (new TimeSpan(0).ToString()))); }
        private set
        {
            GameDataBridge.SetString(PP_TOTAL_PLAY_DURATION, value.ToString());
            Debug.Log("TotalPlayDuration:" + value.ToString());
        }
    }

    public static void RegistShapePlayed(ShapeType shapeType)
    {
        // One flag per shape, "shape_played_" plus the enum's integer value; achievements are
        // checked only the first time a shape is recorded.
        var key = PP_SHAPE_PLAYED + (int)shapeType;
        var isRecorded = GameDataBridge.GetBool(key, false);
        if (!isRecorded)
        {
            GameDataBridge.SetBool(key, true);
            CheckAcheivements(string.Empty);
        }
    }

    private static bool IsMeetAllShapes()
    {
        bool isPlayedAll = true;
        // Requires the flags for values 0 to 11 all to be set; a shape whose value lies outside
        // that range never counts here.
        for ( int i = 0; i < 12; i ++ )
        {
            isPlayedAll = isPlayedAll && GameDataBridge.GetBool(PP_SHAPE_PLAYED + i, false);
        }

        return isPlayedAll;
    }

    public static int TotalPlayTime
    {
        get { return GameDataBridge.GetInt(PP_PLAY_TIME, 0); }
        private set { GameDataBridge.SetInt(PP_PLAY_TIME, value); }
    }


    public static void IncreasePlayTime()
    {
        // SetPlayTime overwrites this counter directly and skips the achievement check.
        TotalPlayTime++;
        CheckAcheivements(string.Empty);

    }

    public static void SetPlayTime(int time)
    {
        TotalPlayTime = time;
    }

    public static void RegistEverRevived()
    {
        GameDataBridge.SetBool(PP_EVER_REVIVED_CONTINUED, true);
        CheckAcheivements(string.Empty);
    }

    public static int TotalPlayRound
    {
        get { return GameDataBridge.GetInt(PP_PLAY_ROUND, 0); }
        private set { GameDataBridge.SetInt(PP_PLAY_ROUND, value); }
    }


    public static void IncreasePlayRound()
    {
        TotalPlayRound++;
        CheckAcheivements(string.Empty);
    }

    public static void SetPlayRound(int n)
    {
        TotalPlayRound = n;
    }

    /// <summary>
    /// Only AddCurrency raises this; spending never lowers it.
    /// </summary>
    public static int Total_Stars
    {
        get { return GameDataBridge.GetInt(PP_TOTAL_EARNED_STAR, 0); }
        private set { GameDataBridge.SetInt(PP_TOTAL_EARNED_STAR, value); }
    }

    public static int GetAvailableSkinCount()
    {
        int count = 0; 
        // Counts skins by scanning ids 0 to Count - 1, so ids outside that range are not counted.
        for (int i = 0; i < SkinLibrary.AllSkin.Count; i ++)
        {
            if (GetSkinAvailable(i))
            {
                count++; 
            }
        }
        return count; 
    }

    // 3 shapes in a row, and exactly with the number 3.
    public static void RegistExactly_3Times_In_A_Row()
    {
        GameDataBridge.SetBool(PP_IN_A_ROW_EXACTLY_3_TIMES, true);
        CheckAcheivements(string.Empty);
    }

    public static int Total_OK_Round
    {
        get { return GameDataBridge.GetInt(PP_OK_ROUND, 0); }
        private set { GameDataBridge.SetInt(PP_OK_ROUND, value); }
    }

    public static void RegistOKRound()
    {
        Total_OK_Round++;
        CheckAcheivements(string.Empty);

    }

    public static int Gift_Opened_Count
    {
        get { return GameDataBridge.GetInt(PP_OPEN_GIFT_COUNT, 0); }
        private set { GameDataBridge.SetInt(PP_OPEN_GIFT_COUNT, value); }
    }

    public static void IncreaseGiftOpenCount()
    {
        Gift_Opened_Count++;
        CheckAcheivements(string.Empty);

    }

    public static int Skin_Change_Count
    {
        get { return GameDataBridge.GetInt(PP_SKIN_CHANGE_COUNT, 0); }
        private set { GameDataBridge.SetInt(PP_SKIN_CHANGE_COUNT, value); }
    }

    public static void IncreaseSkinChangeCount()
    {
        Skin_Change_Count++;
        CheckAcheivements(string.Empty);

    }

    public static void CheckAllAcheivements()
    {
    }

    /// <summary>
    /// Called with string.Empty after the progress changes above; with this empty body those calls
    /// have no effect.
    /// </summary>
    public static  void CheckAcheivements(string ids)
    {
    }

    public static void ClearGameCacheData()
    {
        // Clears only the per-game values; top score and lifetime totals stay.
        SetLastGameCurrencyEarns(0);
        SetLastGameScore(0);
    }

    public static void SaveToCloud()
    {
        //添加最后游玩日期与游玩时间
        SetLastSaveDate(DateTime.Now);
        // Adds the time since GameController.openAppTime to the stored total, then moves
        // openAppTime to now so the next call does not count the same interval twice.
        TimeSpan thisTime = DateTime.Now - GameController.openAppTime;

        Total_Play_Duration += thisTime;
        GameController.openAppTime = DateTime.Now;
        // LoadFromPlayerPref adds every key from GetAllkeys, so GetData finds the duration key
        // here rather than throwing.
        PlayerDataSnapshot currentSnapshot = PlayerDataSnapshot.LoadFromPlayerPref();
        TimeSpan savedPlayDuration = TimeSpan.Parse(currentSnapshot.GetData(PP_TOTAL_PLAY_DURATION));
    }

    /// <summary>
    /// 21600 seconds is six hours; all gift cooldown checks and the notification delay use it.
    /// </summary>
    public const float _GIFT_DURATION = 21600; // 6h


    public const string PP_GIFT_LASTTIME_TAG = "LastAdTime";

    private const string isShowTutorialKey = "IsShowTutorial";


    public const string PP_LAST_SAVE_DATE = "LastSaveDate";

    public const string PP_TOTAL_PLAY_DURATION = "TotalPlayDuration";

    private const int Param_PracticeMakePerfection = 50;
    private const int Param_NeverGiveUp = 100;
    private const int Param_CannotStop = 1000;
    private const int Param_SoManyStar = 10000;
    private const int Param_BuyBuyBuy = 20;
    private const int Param_Whatever = 100;
    private const int Param_GiveMeMore = 20;
    private const int Param_CostumeParty = 20;

    private const string PP_SHAPE_PLAYED = "shape_played_";
    private const string PP_PLAY_TIME = "PlayTime";
    private const string PP_EVER_REVIVED_CONTINUED = "IsContinued";
    private const string PP_PLAY_ROUND = "PlayRound";
    private const string PP_TOTAL_EARNED_STAR = "TotalEarndStar";
    private const string PP_IN_A_ROW_EXACTLY_3_TIMES = "Exactly3Times";
    private const string PP_OK_ROUND = "OK_ROUND";
    private const string PP_OPEN_GIFT_COUNT = "Gift_Opened_Count";
    private const string PP_SKIN_CHANGE_COUNT = "Skin_Change_Count";

    /// <summary>
    /// Builds the key set that makes up a save. Audio, notification, tutorial and skin "_used" keys
    /// are not listed, so snapshots do not carry them. Each key must appear once, because
    /// LoadFromPlayerPref adds them to a dictionary with Add, which throws on a duplicate.
    /// </summary>
    public static string[] GetAllkeys()
    {
        var keyList = new List<string>();
        keyList.AddRange(new string[] {
        PP_CURRENCY_KEY,
        PP_EVER_REVIVED_CONTINUED,
        PP_GIFT_LASTTIME_TAG,
        PP_IN_A_ROW_EXACTLY_3_TIMES,
        PP_IS_NEED_TO_SHOW_RATE,
        PP_LAST_GAME_CURRENCY_EARNS,
        PP_LAST_GAME_SCORE,
        PP_LAST_SAVE_DATE,
        PP_LAST_USED_SKIN,
        PP_OK_ROUND,
        PP_OPEN_GIFT_COUNT,
        PP_PLAY_ROUND,
        PP_PLAY_TIME,
        PP_SKIN_CHANGE_COUNT,
        PP_TOP_SCORE,
        PP_TOTAL_EARNED_STAR,
        PP_TOTAL_PLAY_DURATION
        });
        Skin[] skins = SkinLibrary.AllSkin.ToArray();

        for (int i = 0; i < skins.Length; i++)
        {
            // One availability key per skin in the library, using the list index as the id.
            keyList.Add(GetSkinKeyByID(i) + PP_AVAILABLE);
        }
        // One "shape_played_" key per shape value, 0 to 11, as RegistShapePlayed writes them.
        for (int i = 0; i < 12; i++)
        {
            keyList.Add(PP_SHAPE_PLAYED + i);
        }
        return keyList.ToArray();
    }

}
/// <summary>
/// A save as a key-to-string map; the public data field is what JsonMapper writes and reads.
/// </summary>
[Serializable]
public class PlayerDataSnapshot
{
    public Dictionary<string, string> data = new Dictionary<string, string>();

    public PlayerDataSnapshot()
    {
    }

    public string GetData(string key)
    {
        string s = string.Empty; 
        // A missing key raises NullReferenceException carrying the key name instead of returning a
        // default, so callers fail on any snapshot lacking a key from GetAllkeys.
        if (!data.TryGetValue(key, out s))
        {
            throw new NullReferenceException(key);
        }
        return s;
    }

    public static PlayerDataSnapshot LoadFromPlayerPref()
    {
        PlayerDataSnapshot s = new PlayerDataSnapshot();
        var keys = GameDataManager.GetAllkeys();
        for (int i = 0; i < keys.Length; i++)
        {
            // Every key is read as a string with an empty default.
            var value = GameDataBridge.GetString(keys[i], string.Empty);
            s.data.Add(keys[i], value);
        }
        return s;
    }

    public static string ByteArrayToString(byte[] byteArray)
    {
        return System.Text.Encoding.UTF8.GetString(byteArray);
    }

    public static byte[] StringToByteArray(string strings)
    {
        return System.Text.Encoding.UTF8.GetBytes(strings);
    }

    /// <summary>
    /// 转换玩家的Snap Shot为相应的Player Pref數據
    /// </summary>
    /// <param name="snapshot"></param>
    public static void SetPlayerprefToSnapShot(PlayerDataSnapshot snapshot)
    {
        // Writes the snapshot into storage, every key as a string. A snapshot lacking any listed
        // key throws partway, after the keys before it have already been overwritten.
        var keys = GameDataManager.GetAllkeys();
        foreach(var key in keys)
        {
            GameDataBridge.SetString(key, snapshot.GetData(key));
        }
    }

    public static PlayerDataSnapshot GetPlayerSnapshotFromByteArray(byte[] data)
    {
        // Decodes the bytes as UTF-8, then parses the result as JSON, reversing ToJSON followed by
        // StringToByteArray.
        return GetFromJSON(ByteArrayToString(data));
    }

    public string ToJSON()
    {
        // JsonMapper serializes the public data dictionary, and GetFromJSON reads the same shape
        // back.
        return JsonMapper.ToJson(this);
    }

    public static PlayerDataSnapshot GetFromJSON(string JSON)
    {
        return JsonMapper.ToObject<PlayerDataSnapshot>(JSON);
    }
}
