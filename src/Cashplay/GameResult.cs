/*
 * Lists game outcomes, from Lose (value 0) through NotBestPrivateScore (6).
 */
namespace Cashplay {
    public enum GameResult {
        Lose,
        Win,
        Draw,
        Unknown,
        BestGlobalScore,
        BestPrivateScore,
        NotBestPrivateScore,
    }
}
