/// <summary>
/// Kinds of game session, numbered from SINGLE (0) to CASINO (4).
/// </summary>
public enum GameType {
    SINGLE,
    DUEL,
    ONLINE,
    ARCADE,
    CASINO,
}
