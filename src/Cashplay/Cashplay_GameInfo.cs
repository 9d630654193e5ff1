/*
 * Plain data holders for one Cashplay game: its result, entry fee and winnings as strings, its
 * player count, and one player's score row.
 */
namespace Cashplay
{
    public class GameInfo
    {
        public GameResult Result { get; set; }
        public string EntryFee { get; set; }
        public string WinningAmount { get; set; }
        public int PlayersCount { get; set; }
    }

    public class PlayerScore
    {
        public string Name { get; set; }
        public string Score { get; set; }
        public string Country { get; set; }
        public bool Me { get; set; }
    }
}
