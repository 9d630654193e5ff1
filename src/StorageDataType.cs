/// <summary>
/// Stored user data fields, each tagged with a StringValue name, such as USER_JP1 mapping to "JP1"
/// and USER_CHIP mapping to "UserChip".
/// </summary>
public enum StorageDataType {
    [StringValue("UserId")] USER_ID,
    [StringValue("JP1")] USER_JP1,
    [StringValue("JP2")] USER_JP2,
    [StringValue("JP3")] USER_JP3,
    [StringValue("UserChip")] USER_CHIP,
    [StringValue("UserBonus")] USER_BONUS,
    [StringValue("SingleGameNum")] SINGLE_GAME_NUM,
    [StringValue("SingleWinNum")] SINGLE_WIN_NUM,
    [StringValue("SingleLoseNum")] SINGLE_LOSE_NUM,
    [StringValue("AddCoinTimes")] ADD_COIN_TIMES,
}
