/// <summary>
/// NONE is zero and is what default(PromoType) returns.
/// </summary>
public enum PromoType {
    NONE,
    Cashplay,
    HighScore,
    Upgrade,
}
