/*
 * Holds a player's dice, rolls them and turns the result into one comparable integer: the hand
 * category times 10^diceCount, plus the tie-break faces, with the most important face in the
 * highest digit. throwAllDice rolls, optionally sorts the faces, then scores. Enable and Disable
 * toggle whether each die is active. The score is written through diceScore, which keeps the
 * public DiceScore field in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DiceSet : UIButton {
    public List<UIDice> playerDice = new List<UIDice> ();
    /// <summary>
    /// Public mirror of mDiceScore; only the diceScore setter updates it, so assigning this field
    /// directly leaves the getter unchanged.
    /// </summary>
    public int DiceScore = 0;
    private int mDiceScore = 0;
    private DiceScoreType mDiceScoreType;

    public DiceScoreType diceScoreType
    {
        get
        {
            return mDiceScoreType;
        }
        set
        {
            mDiceScoreType = value;
        }
    }

    public int diceScore
    {
        get
        {
            return mDiceScore;
        }
        set
        {
            DiceScore = value;
            mDiceScore = value;
        }
    }

    // Use this for initialization
    void Start () {
	}

    public void Disable()
    {
        foreach (UIDice dice in playerDice)
        {
            dice.isActive = false;
        }
    }

    public void Enable()
    {
        foreach (UIDice dice in playerDice)
        {
            dice.isActive = true;
        }
    }

    public void throwAllDice(bool SortDice = true)
    {
        foreach (UIDice dice in playerDice)
        {

            // Unity's integer Range excludes the upper bound, so each face is 1 to 6.
            int num = UnityEngine.Random.Range(1, 7);
            dice.throwDice(num);
        }

        if (SortDice)
        {
            sortDice();
        }
        calculateDiceScore();
    }

    /// <summary>
    /// Exchange sort into ascending order by face; it swaps diceNum values between the dice rather
    /// than reordering the list, so each UIDice keeps its list position.
    /// </summary>
    public void sortDice()
    {
        for (int index = 0; index < playerDice.Count; index++)
        {
            for (int index2 = index + 1; index2 < playerDice.Count; index2++)
            {
                if (playerDice[index].diceNum > playerDice[index2].diceNum)
                {
                    int temp = playerDice[index].diceNum;
                    playerDice[index].diceNum = playerDice[index2].diceNum;
                    playerDice[index2].diceNum = temp;
                }
            }
        }
    }

    /// <summary>
    /// Maps faces 1 to 6 to themselves and anything else to 0, so an unfilled nums slot (0) loses
    /// to any real face in the comparisons below.
    /// </summary>
    int getSingleDiceScore(int num)
    {
        if (num == 1)
        {
            return 1;
        }
        else if (num == 6)
        {
            return 6;
        }
        else if (num == 5)
        {
            return 5;
        }
        else if (num == 4)
        {
            return 4;
        }
        else if (num == 3)
        {
            return 3;
        }
        else if (num == 2)
        {
            return 2;
        }
        return 0;
    }
    
    public void calculateDiceScore()
    {
        // Hand shapes below (4+1, 3+2, five distinct faces) assume five dice.
        int[] nums = new int[playerDice.Count];
        // With five dice this is 100000: the category takes the 100000s place and the five
        // tie-break faces take the digits below.
        int digits = (int)Mathf.Pow(10, playerDice.Count);
        // Reset through the property so both score fields start from 0 before accumulating.
        diceScore = 0;
        
        // Groups dice indices by face; the number of distinct faces picks the branch, and group
        // sizes separate hands with the same count (4+1 vs 3+2, 3+1+1 vs 2+2+1).
        Dictionary<int, List<int>> map = new Dictionary<int, List<int>>();
        for (int index = 0; index < playerDice.Count; index++) {
            int num = playerDice[index].diceNum;
            if (map.ContainsKey(num))
            {
                List<int> temp = map[num];
                temp.Add(index);
            }
            else
            {
                List<int> temp = new List<int>();
                temp.Add(index);
                map.Add(num, temp);
            }
        }

        if (map.Count == 1)
        {
            // five kings
            diceScoreType = DiceScoreType.FIVE_KINGS;
            foreach (KeyValuePair<int, List<int>> pair in map)
            {
                nums[0] = pair.Key;
            }
        }
        else if (map.Count == 2)
        {
            // four kings or full house
            foreach (KeyValuePair<int, List<int>> pair in map)
            {
                if (pair.Value.Count == 4)
                {
                    diceScoreType = DiceScoreType.FOUR_KINGS;
                    nums[0] = pair.Key;
                }
                else if (pair.Value.Count == 3)
                {
                    diceScoreType = DiceScoreType.FULL_HOUSE;
                    nums[0] = pair.Key;
                }
                else
                {
                    nums[1] = pair.Key;
                }
            }
        }
        else if (map.Count == 3)
        {
            // three kings or two pair
            foreach (KeyValuePair<int, List<int>> pair in map)
            {
                // For three of a kind nums[1] stays 0 and the two singles fill nums[2] and
                // nums[3]; for two pair the pairs are ranked into nums[0] and nums[1] and the
                // single lands in nums[2].
                if (pair.Value.Count == 3)
                {
                    diceScoreType = DiceScoreType.THREE_KINGS;
                    nums[0] = pair.Key;
                }
                else if (pair.Value.Count == 2)
                {
                    diceScoreType = DiceScoreType.TWO_PAIR;
                    // Two-slot descending insertion, so dictionary order doesn't matter: a pair of
                    // 3s goes to nums[0], then a pair of 5s pushes it to nums[1].
                    if(getSingleDiceScore(pair.Key)>getSingleDiceScore(nums[0]))
                    {
                        nums[1] = nums[0];
                        nums[0] = pair.Key;
                    }
                    else
                    {
                        nums[1] = pair.Key;
                    }
                }
                else
                {
                    if(getSingleDiceScore(pair.Key)>getSingleDiceScore(nums[2]))
                    {
                        nums[3] = nums[2];
                        nums[2] = pair.Key;
                    }
                    else
                    {
                        nums[3] = pair.Key;
                    }
                }
            }
        }
        else if(map.Count == 4)
        {
            // one pair
            foreach (KeyValuePair<int, List<int>> pair in map)
            {
                if(pair.Value.Count == 2)
                {
                    diceScoreType = DiceScoreType.ONE_PAIR;
                    nums[0] = pair.Key;
                }
                else
                {
                    // The three singles are inserted into nums[1..3] in descending order, shifting
                    // lower ones down.
                    if (getSingleDiceScore(pair.Key) > getSingleDiceScore(nums[1]))
                    {
                        nums[3] = nums[2];
                        nums[2] = nums[1];
                        nums[1] = pair.Key;
                    }
                    else if(getSingleDiceScore(pair.Key) > getSingleDiceScore(nums[2]))
                    {
                        nums[3] = nums[2];
                        nums[2] = pair.Key;
                    }
                    else
                    {
                        nums[3] = pair.Key;
                    }
                }
            }
        }
        else if(map.Count == 5)
        {
            //single
            if(!map.ContainsKey(1))
            {
                diceScoreType = DiceScoreType.FLUSH;
                nums[0] = 1;
            }
            else if(!map.ContainsKey(6))
            {
                diceScoreType = DiceScoreType.FLUSH;
                nums[0] = 2;
            }
            else 
            {
                diceScoreType = DiceScoreType.NONE;
                foreach (KeyValuePair<int, List<int>> pair in map)
                {
                    // Full five-slot descending insertion of the faces.
                    if (getSingleDiceScore(pair.Key) > getSingleDiceScore(nums[0]))
                    {
                        nums[4] = nums[3];
                        nums[3] = nums[2];
                        nums[2] = nums[1];
                        nums[1] = nums[0];
                        nums[0] = pair.Key;
                    }
                    else if (getSingleDiceScore(pair.Key) > getSingleDiceScore(nums[1]))
                    {
                        nums[4] = nums[3];
                        nums[3] = nums[2];
                        nums[2] = nums[1];
                        nums[1] = pair.Key;
                    }
                    else if (getSingleDiceScore(pair.Key) > getSingleDiceScore(nums[2]))
                    {
                        nums[4] = nums[3];
                        nums[3] = nums[2];
                        nums[2] = pair.Key;
                    }
                    else if (getSingleDiceScore(pair.Key) > getSingleDiceScore(nums[3]))
                    {
                        nums[4] = nums[3];
                        nums[3] = pair.Key;
                    }
                    else
                    {
                        nums[4] = pair.Key;
                    }
                }
            }
        }
        // Example: 3,3,5,5,2 gives TWO_PAIR with nums 5,3,2,0,0, so the score is
        // (int)TWO_PAIR*100000 + 53200. Faces never exceed 6, so the digits never carry and the
        // category dominates.
        diceScore += (int)diceScoreType * digits;
        for (int index = 0; index < playerDice.Count; index++)
        {
            // Dividing first puts the first face one place below the category.
            digits /= 10;
            diceScore += getSingleDiceScore(nums[index]) * digits;
        }
    }


    // Update is called once per frame
    void Update () {
	
	}
}
