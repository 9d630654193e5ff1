/*
 * Keeps the player's chips, bonus, jackpot values and single-game counters in one lazily created
 * instance and mirrors them to PlayerPrefs. The first read of instance either loads the stored
 * values, when a user ID key exists, or starts a new user and saves at once. After that, field
 * changes are not stored until saveData writes every field and flushes PlayerPrefs.
 */
using UnityEngine;

public class UserData 
{

    private UserData()
    {
    }
    private static UserData mInstance = null;

    /// <summary>
    /// initData runs once, on the first read, so PlayerPrefs are consulted before the caller ever
    /// sees the instance.
    /// </summary>
    public static UserData instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new UserData();
                mInstance.initData();
            }
            return mInstance;
        }
    }
	public int jp1 = 0;
	public int jp2 = 0;
	public int jp3 = 0;

    public string id = string.Empty;
    public int chip = 0;
    public int bonus = 0;
	public int SingleGameNum = 0;
	public int singleWinNum = 0;
	public int singleLoseNum = 0;
	public int addChipTimes = 0;

    public void addChip(int coinGained)
    {
        chip += coinGained;
    }

    public void addBonus(int bonusGained)
    {
        bonus += bonusGained;
    }

    /// <summary>
    /// A player counts as registered once the user ID key exists, whatever value it holds.
    /// </summary>
    public bool hasRegistered()
    {
        return hasData(StorageDataType.USER_ID);
    }

    /// <summary>
    /// A new user starts with GameSetting.defaultchip (1000) chips and a fixed ID. Saving right
    /// away also writes every other field at its zero default and creates the ID key, so the next
    /// launch loads these values instead.
    /// </summary>
    public void createNewUser()
    {
        chip = GameSetting.defaultchip;
		id = "TestPlayer";
		this.saveLocalData ();
    }

    private void initData()
    {
        if (this.hasRegistered())
        {
            this.initLocalData();
        }
        else
        {
            this.createNewUser();
        }
    }

    /// <summary>
    /// Each field is read only when its guard key exists; otherwise it keeps its initial value of 0
    /// or empty.
    /// </summary>
    private void initLocalData()
    {
		if (hasData (StorageDataType.USER_JP1))
			this.jp1 = getIntData (StorageDataType.USER_JP1);
		if (hasData (StorageDataType.USER_JP1))
			this.jp2 = getIntData (StorageDataType.USER_JP2);
		if (hasData (StorageDataType.USER_JP1))
			this.jp3 = getIntData (StorageDataType.USER_JP3);
        if (hasData(StorageDataType.USER_CHIP))
            this.chip = getIntData(StorageDataType.USER_CHIP);
        if (hasData(StorageDataType.USER_BONUS))
            this.bonus = getIntData(StorageDataType.USER_BONUS);

        if (hasData(StorageDataType.USER_ID))
            this.id = getStringData(StorageDataType.USER_ID);
		if (hasData(StorageDataType.SINGLE_GAME_NUM))
			this.SingleGameNum = getIntData(StorageDataType.SINGLE_GAME_NUM);
		if (hasData(StorageDataType.SINGLE_WIN_NUM))
			this.singleWinNum = getIntData(StorageDataType.SINGLE_WIN_NUM);
		if (hasData(StorageDataType.SINGLE_LOSE_NUM))
			this.singleLoseNum = getIntData(StorageDataType.SINGLE_LOSE_NUM);
		if (hasData(StorageDataType.ADD_COIN_TIMES))
			this.addChipTimes = getIntData(StorageDataType.ADD_COIN_TIMES);
        
    }

    private void saveLocalData()
    {
		setIntData (StorageDataType.USER_JP1, jp1);
		setIntData (StorageDataType.USER_JP2, jp2);
		setIntData (StorageDataType.USER_JP3, jp3);
        setIntData(StorageDataType.USER_CHIP, chip);
        setIntData(StorageDataType.USER_BONUS, bonus);
        setStringData(StorageDataType.USER_ID, id);
		setIntData(StorageDataType.SINGLE_GAME_NUM, SingleGameNum);
		setIntData(StorageDataType.SINGLE_WIN_NUM, singleWinNum);
		setIntData(StorageDataType.SINGLE_LOSE_NUM, singleLoseNum);
		setIntData(StorageDataType.ADD_COIN_TIMES, addChipTimes);
        // Flushes the values to disk; otherwise PlayerPrefs writes them only on a normal quit.
        PlayerPrefs.Save();
    }
	public void AddJP(int value)
	{
		// Adds to the current mode's jackpot: SLIP goes to jp1, CLICK to jp2 and PICK to jp3, and
		// any other mode adds nothing. The new value isn't saved here.
		if (GameSetting.gameMode == GameMode.SLIP) jp1 += value;
        else if (GameSetting.gameMode == GameMode.CLICK) jp2 += value;
        else if (GameSetting.gameMode == GameMode.PICK) jp3 += value;
	}
	
    public void saveData()
    {
        this.saveLocalData();
    }
	#region 存取本地資料
	/// <summary>
	/// Keys are the type's string value followed by subString, which lets one storage type hold
	/// several keys, one per suffix.
	/// </summary>
	private static bool hasData(StorageDataType type, string subString = "")
	{
		return PlayerPrefs.HasKey(type.GetStringValue() + subString);
	}
	
	private static int getIntData(StorageDataType type, string subString = "")
	{
		return PlayerPrefs.GetInt(type.GetStringValue() + subString);
	}
	
	private static float getFloatData(StorageDataType type, string subString = "")
	{
		return PlayerPrefs.GetFloat(type.GetStringValue() + subString);
	}
	
	private static string getStringData(StorageDataType type, string subString = "")
	{
		return PlayerPrefs.GetString(type.GetStringValue() + subString);
	}
	
	private static void setIntData(StorageDataType type, int input, string subString = "")
	{
		PlayerPrefs.SetInt(type.GetStringValue() + subString, input);
	}
	
	private static void setFloatData(StorageDataType type, float input, string subString = "")
	{
		PlayerPrefs.SetFloat(type.GetStringValue() + subString, input);
	}
	
	private static void setStringData(StorageDataType type, string input, string subString = "")
	{
		PlayerPrefs.SetString(type.GetStringValue() + subString, input);
	}
	#endregion

	public void update(float deltaTime)
	{
	}
}
