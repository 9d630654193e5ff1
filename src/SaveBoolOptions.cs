/// <summary>
/// Saved boolean options, each tagged with a StringValue name.
/// </summary>
public enum SaveBoolOptions {
    [StringValue("FirstTimeCashplayPromotion")]
    FirstTimeCashplayPromotion,
}
