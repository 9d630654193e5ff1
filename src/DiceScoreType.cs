/// <summary>
/// Dice hand scores, ordered by value from NONE (0) to FIVE_KINGS (7), each tagged with a
/// StringValue name.
/// </summary>
public enum DiceScoreType {
    [StringValue("None")] NONE,
    [StringValue("OnePair")] ONE_PAIR,
    [StringValue("TwoPair")] TWO_PAIR,
    [StringValue("ThreeKings")] THREE_KINGS,
    [StringValue("FullHouse")] FULL_HOUSE,
    [StringValue("FourKings")] FOUR_KINGS,
    [StringValue("Flush")] FLUSH,
    [StringValue("FiveKings")] FIVE_KINGS,
}
