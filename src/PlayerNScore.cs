/*
 * Pairs a player with a score and orders instances by score, treating null as lowest.
 */
using UnityEngine;

public class PlayerNScore
{
    public int Score;
    public GamebitPlayer Player; 
    
    public PlayerNScore() {} 
    public int CompareTo(PlayerNScore comparePart)
    {
        if (comparePart == null)
            return 1;

        return Score.CompareTo(comparePart.Score);
    }
}
