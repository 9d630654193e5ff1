/// <summary>
/// Stage kinds, each tagged with a StringValue string, such as STAGE_TITLE mapping to "TitleStage".
/// </summary>
public enum StageType {
    [StringValue("TitleStage")] STAGE_TITLE,
    [StringValue("GamebitStage")] STAGE_GAMEBIT,
    [StringValue("ArcadeTitle")] STAGE_ARCADETITLE,
    [StringValue("ArcadeGameBitStage")] STAGE_ARCADEGAMEBIT,
    [StringValue("PadGameBitStage")] STAGE_PADGAMEBIT,
    [StringValue("PadTitle")] STAGE_PADTITLE,
}
