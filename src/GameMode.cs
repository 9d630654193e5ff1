/// <summary>
/// Game modes, each tagged with a StringValue string that differs from its name, such as SLIP
/// mapping to "Title_SlipDice".
/// </summary>
public enum GameMode {
    [StringValue("Title_SlipDice")] SLIP,
    [StringValue("Title_PickDice")] PICK,
    [StringValue("Title_ClickDice")] CLICK,
    [StringValue("Title_LadderDice")] LADDER,
    [StringValue("Title_BigDice_OneLife")] BIG_ONELIFE,
    [StringValue("Title_BigDice_OneMin")] BIG_ONEMIN,
    [StringValue("Title_BigDice_Tour")] BIG_TOUR,
    [StringValue("Title_BigDice_Cashplay")]
    BIG_CASHPLAY,
}
