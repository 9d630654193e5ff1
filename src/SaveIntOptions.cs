/// <summary>
/// Saved high-score options, each tagged with a StringValue name.
/// </summary>
public enum SaveIntOptions {
    [StringValue("OneLifeHighScore")] OneLifeHighScore,
    [StringValue("OneMinHighScore")] OneMinHighScore,
    [StringValue("TourGameHighScore")]
    TourGameHighScore,
}
