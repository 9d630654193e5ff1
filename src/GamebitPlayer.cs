/*
 * Runs one seat at the dice table: it holds the player's dice, the chip and bonus counters on
 * screen, and the score of the current roll. Every full roll goes through throwAllDice or
 * throwBig, and each roll, full or partial, ends in calculateDiceScore, which packs the hand type
 * and the ranked faces into one integer. startPlay wires the dice and the touch area to three
 * callbacks: button down opens a selection, touches collect dice into needThrowDice, and button up
 * acts on them according to GameSetting.gameMode. finishPlay unhooks those callbacks. Other
 * methods throw, collect and blink chip objects found by the "Chips" tag, and switch the seat's
 * join, fold and game-over displays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamebitPlayer : MonoBehaviour
{
  //第一局比倍iocn
  public tk2dSprite chipIcon;
  public tk2dSprite bonusIcon;

  //截图相关
  public UIBase foldImg;
  public UIBase GameOverImg;
  public UIBase chipTxt;
  public UIBase bonusTxt;

  public UIBase playHint;
  public GameObject chipUI;
  public UIButton touchDetectArea;
	public int JoystickNum = -1;

  public List<UIDice> playerDice = new List<UIDice>();
  /// <summary>
  /// Dice touched during the current press; cleared on every button down and after every full roll.
  /// </summary>
  private List<UIDice> needThrowDice = new List<UIDice>();
  /// <summary>
  /// Dice toggled on in CLICK or LADDER mode; clickModeRethrow rerolls exactly these and then
  /// empties the list.
  /// </summary>
  private List<UIDice> pickedDice = new List<UIDice>();

  private bool mIsUser;
  /// <summary>
  /// True only between button down and button up; onThrowDice returns at once without it, so a
  /// release with no matching press does nothing.
  /// </summary>
  private bool selectingDice;
  /// <summary>
  /// Set by a release in PICK mode so pickModeRethrow stops rerolling; ready clears it for the next
  /// round.
  /// </summary>
  public bool pickModeStop;
  
  //比倍分数 e.g. 666661 --> bonus
  private DiceScoreType mDiceScoreType; // statistics

  /// <summary>
  /// Public mirror of mDiceScore, written by the diceScore setter at the same time.
  /// </summary>
  public int DiceScore;//dice score value
  private int mDiceScore;

  //剩余筹码数 statistics
  private int mChip;

  //比倍筹码数 statistics
  private int mBonus;

  //中间扔下的筹码
  public Transform chipTosser;

  //收掉桌上的筹码
  public Transform chipGrabber;
  
  public AudioClip SFX_ThrowChips;
  public AudioClip SFX_SlipDice;
  public AudioClip SFX_StopDice;

  //多人模式
  public UIBase mPlayerTxt;
  public UIBase mStatusTxt;
  public UIBase mJoinTxt ;
  public UIBase mJoinBtn;

  /// <summary>
  /// Gates the pick toggling in CLICK and LADDER modes and the index-based LADDER reroll.
  /// </summary>
  private bool m_canClickDice;
  

  //判断是否还要继续加筹码 Ladder
  public bool wantBitMore = false;
  //判断该局游戏是否踢馆了
  public bool outThisTime = false;

  //动感景效果
  public UIBase Flash;
  public UIBase Flash2;
  
  public bool canClickDice{
    get { return m_canClickDice; }
    set {
      m_canClickDice = value;
    }
  }

  // Use this for initialization
  protected virtual void Start()
  {
    // Every die starts unpicked, and the hint sprite is chosen by game mode but kept hidden until
    // standby shows it for the user seat.
    foreach (UIDice dice in playerDice)
    {
      dice.unpick();
    }

    if (GameSetting.gameMode == GameMode.SLIP)
    {
      CommonFunc.setSprite(playHint.sprite, "Tips_SlipDice");
    }
    else if (GameSetting.gameMode == GameMode.PICK)
    {
      CommonFunc.setSprite(playHint.sprite, "Tips_PickDice");
    }
    else if (GameSetting.gameMode == GameMode.CLICK)
    {
      CommonFunc.setSprite(playHint.sprite, "Tips_ClickDice");
    }

    playHint.hide();
  }

  // Update is called once per frame
  protected virtual void Update () {
  
  }

  //剩余筹码数
  public int chip {
    get { return mChip; }
    // Past four digits the icon moves left 20 units per digit from -55, e.g. 12345 has 5 digits
    // and puts it at x = -155; at four digits or fewer its position is left as it was.
    set {
      mChip = value;
      ///////////4位数居左显示修正
      CommonFunc.setText(chipTxt.textMesh, mChip.ToString(), true);

      //文字越来越长时图标靠左
      if(mChip.ToString().Length > 4)
      chipIcon.transform.localPosition = new  Vector3(-55 + mChip.ToString().Length * -20, -310, -1);
    }
  }

  //比倍分数
  public int bonus {
    get { return mBonus; }
    set {
      mBonus = value;
      CommonFunc.setText(bonusTxt.textMesh, mBonus.ToString(), true);
    }
  }

  public void GetChipAnimation()
  {
    // ScaleFrom starts the text at 2.5 times its size and shrinks it back to its current scale
    // over 1.3 s.
    iTween.ScaleFrom(chipTxt.gameObject, Vector3.one * 2.5f, 1.30F);
  }

  public void GetBonusAnimation()
  {
    iTween.ScaleFrom(bonusTxt.gameObject, Vector3.one * 2.5f, 1.30f); 
  }

  //双人模式修正函数
  public void MultyPlayerSettings()
  {
    // Seat layout for two players: blue chip icon at fixed positions, and the bonus icon and text
    // switched off.
    chipIcon.SetSprite("Chip_B");
    chipIcon.transform.localPosition = new Vector3(-85, -310, 0);
    chipTxt.transform.localPosition = new Vector3(0, -310, 0);
    bonusIcon.gameObject.SetActive(false);
    bonusTxt.gameObject.SetActive(false);
  }

  
  public DiceScoreType diceScoreType//比倍成绩做统计用
  {
    get { return mDiceScoreType; }
    set { mDiceScoreType = value; }
  }
  
  public int diceScore
  {
    get { return mDiceScore; }
    set { 
      // Both copies are kept equal; the getter reads the private one.
      DiceScore = value;
      mDiceScore = value; }
  }

  public bool isUser
  {
    get { return mIsUser; }
    set { 
      mIsUser = value;

      // Setting false hides the chip text, but setting true does not bring it back;
      // StartArcadeMode reactivates it.
      if (!isUser)
      {
        chipTxt.gameObject.SetActive(false);
      }
    }
  }

  public void ready()
  {
    // A non-user seat in SLIP mode starts with a hand of at least two pair via throwBig; every
    // other seat shows all ones, which calculateDiceScore rates FIVE_KINGS with face 1.
    if (!isUser && GameSetting.gameMode == GameMode.SLIP)
    {
      throwBig();
    }
    else
    {
      //First hand score
      foreach (UIDice die in playerDice)
      {
        die.throwDice(1);
        die.GetComponent<Collider>().enabled = true;
      }
      calculateDiceScore();
    }

    // Selection state is reset after the opening hand so the round begins with no touched or
    // picked dice and rerolling allowed.
    needThrowDice.Clear();
    pickedDice.Clear();

    selectingDice = false;
    pickModeStop = false;
    if (foldImg)
    {
      foldImg.hide();
    }
  }

  //第一局扔筹码UI
  public void ThrowChips()
  {
    // The float overload of Random.Range puts the chip anywhere from 50 units left to 50 units
    // right of chipTosser.
    var chipUIObj = Instantiate(chipUI, chipTosser.position + new Vector3(Random.Range(-50f, 50), 0, 0), Quaternion.identity) as GameObject;
    chipUIObj.gameObject.name = "Chips from " + gameObject.name;

    if (GameSetting.gameType == GameType.DUEL || GameSetting.gameType == GameType.ARCADE)
    {
      chipUIObj.GetComponent<UIBase>().sprite.SetSprite("Chip_B100");
    }
    else if (GameSetting.gameType == GameType.ONLINE)
    {
      chipUIObj.GetComponent<UIBase>().sprite.SetSprite("Chip_G100");
    }

    SoundSystem.PlaySFX(SFX_ThrowChips);

    if (GameSetting.gameMode == GameMode.LADDER)
    {
      // In LADDER mode the stage object is looked up by the name "Stage" on each throw so it can
      // recount chips.
      GamebitStage stage = GameObject.Find("Stage").GetComponent<GamebitStage>();
      stage.RefreshChipsCount();
    }
  }

  //end 筹码被双方各收一半
  public void GrabChips()
  {
    // Collects every chip tagged "Chips", orders them by name and flies them into this seat one
    // after another.
    GameObject[] chipsOnTable = GameObject.FindGameObjectsWithTag("Chips");

    #region 筹码排序
    List<GameObject> chipsGrab = new List<GameObject>();

    for (int i = 0; i < chipsOnTable.Length; i++)
    {

      // The distance to this seat is appended to the name as text, so the name sort orders chips
      // by those strings compared as text.
      chipsOnTable[i].name += Vector3.Distance(chipsOnTable[i].transform.position, gameObject.transform.position).ToString();
      chipsGrab.Add(chipsOnTable[i]);
    }

    chipsGrab.Sort(CompareListByName);

    // The sorted order is copied back so that index i sets each chip's delay and sound offset
    // below.
    for (int i = 0; i < chipsOnTable.Length; i++)
    {
      chipsOnTable[i] = chipsGrab[i];
    }
    #endregion
    #region 筹码收取
    for (int i = 0; i < chipsOnTable.Length; i++)
    {
      // Reparenting makes the target (38, 0, -396) local to this seat. Each chip leaves 0.1 s
      // after the previous one and calls FadeOutNScale on itself when it arrives.
      chipsOnTable[i].transform.parent = gameObject.transform;
      if (chipsOnTable.Length == 4 && (GameSetting.gameType == GameType.ARCADE))
      {
        iTween.MoveTo(chipsOnTable[i], iTween.Hash("time", 1f, "delay", (0.1f * i), "position", new Vector3(38, 0, -396), "islocal", true, "easetype", "easeInCubic", "oncomplete", "FadeOutNScale", "oncompletetarget", chipsOnTable[i]));
      }
      else if (chipsOnTable.Length == 2 && (GameSetting.gameType == GameType.ARCADE))
      {
        iTween.MoveTo(chipsOnTable[i], iTween.Hash("time", 1f, "delay", (0.1f * i), "position", new Vector3(38, 0, -396), "islocal", true, "easetype", "easeInCubic", "oncomplete", "FadeOutNScale", "oncompletetarget", chipsOnTable[i]));
      }
      else if (chipsOnTable.Length == 3 && (GameSetting.gameType == GameType.ARCADE))
      {
        iTween.MoveTo(chipsOnTable[i], iTween.Hash("time", 1f, "delay", (0.1f * i), "position", new Vector3(38, 0, -396), "islocal", true, "easetype", "easeInCubic", "oncomplete", "FadeOutNScale", "oncompletetarget", chipsOnTable[i]));
      }
      else
        iTween.MoveTo(chipsOnTable[i], iTween.Hash("time", 1f, "delay", (0.1f * i), "position", new Vector3(38, 0, -396), "islocal", true, "easetype", "easeInCubic", "oncomplete", "FadeOutNScale", "oncompletetarget", chipsOnTable[i]));

      // One throw sound per chip, each 0.2 s after the previous one.
      SoundSystem.PlaySFX(SFX_ThrowChips, 0.2f * i);
	  }
    #endregion
  }

  public void GrabChipOnDraw()
  {
    // The single chip is retagged "Chip" so the "Chips" search in showOffChips no longer finds it.
    GameObject chip = GameObject.FindGameObjectWithTag("Chips");
    chip.tag = "Chip";
    // The chip flies to chipGrabber's world position, and on arrival StartShowOffChips runs on
    // this seat.
    iTween.MoveTo(chip, iTween.Hash("time", 1f, "delay", 0.2f, "position", chipGrabber.transform.position, "easetype", "easeInCubic"
        , "oncomplete", "StartShowOffChips","oncompletetarget",gameObject ));

    SoundSystem.PlaySFX(SFX_ThrowChips, 0.2f);
  }

  public void StartShowOffChips()
  {
    StartCoroutine(showOffChips());
  }
  //展示筹码
  private IEnumerator showOffChips()
  {
    // The set is captured once before the waits. The null checks skip chips destroyed meanwhile,
    // which Unity reports as null.
    GameObject[] chipsOnTable = GameObject.FindGameObjectsWithTag("Chips");

    // Chips blink off, on, off, on at 0.15 s steps, 0.6 s in all.
    yield return new WaitForSeconds(0.15f);

    foreach (GameObject chipsWon in chipsOnTable)
    {
      if (chipsWon != null)
      {
        chipsWon.GetComponent<UIBase>().setAlpha(0);
      }
    }

    yield return new WaitForSeconds(0.15f);

    foreach (GameObject chipsWon in chipsOnTable)
    {
      if (chipsWon != null)
      {
        chipsWon.GetComponent<UIBase>().setAlpha(1);
      }
    }

    yield return new WaitForSeconds(0.15f);

    foreach (GameObject chipsWon in chipsOnTable)
    {
      if (chipsWon != null)
      {
        chipsWon.GetComponent<UIBase>().setAlpha(0);
      }
    }

    yield return new WaitForSeconds(0.15f);

    foreach (GameObject chipsWon in chipsOnTable)
    {
      if (chipsWon != null)
      {
        chipsWon.GetComponent<UIBase>().setAlpha(1);
      }
    }

  }
  //进行比倍
  public void throwBig()
  {
    clearDiceScore();

    // clearDiceScore leaves the type at NONE, so at least one roll happens; full rolls repeat
    // until the hand is neither NONE nor ONE_PAIR.
    while (diceScoreType == DiceScoreType.NONE || diceScoreType == DiceScoreType.ONE_PAIR)
    {
      throwAllDice();
    }
  }

  //待机
  public void standby()
  {
    if (isUser)
    {
      playHint.show();
    }
  }

  public void startPlay()
  {
    // Only the user seat is rolled and wired here; other seats get no callbacks.
    if (isUser)
    {
      playHint.hide();
      throwAllDice();
      foreach (UIDice dice in playerDice)
      {
        dice.setButtonTouchCb(onTouchDice);
        dice.setButtonDownCb(onReadyToThrow);
        dice.setButtonUpCb(onThrowDice);
      }
      
      touchDetectArea.setButtonDownCb(onReadyToThrow);
      touchDetectArea.setButtonUpCb(onThrowDice);

      if (GameSetting.gameMode == GameMode.PICK)
      {
        foreach (UIDice dice in playerDice)
        {
          // In PICK mode each die's collider is enlarged to 120 by 120 so it is easier to hit.
          dice.GetComponent<BoxCollider>().size = new Vector3(120,120,0);
        }
      }
    }
  }

  public void finishPlay()
  {
    // Clearing the callbacks with null on every die and the touch area stops input between rounds,
    // for user and non-user seats alike.
    foreach (UIDice dice in playerDice)
    {
      dice.setButtonTouchCb(null);
      dice.setButtonDownCb(null);
      dice.setButtonUpCb(null);
    }
    touchDetectArea.setButtonDownCb(null);
    touchDetectArea.setButtonUpCb(null);
  }

  public void sortDice()
  {
    // Exchange sort into ascending faces: it swaps diceNum values between the UIDice objects
    // rather than reordering the list, so list index i keeps the same object. E.g. faces 5,2,6,2,1
    // become 1,2,2,5,6.
    for (int i = 0; i < playerDice.Count; i++)
    {
      for (int j = i + 1; j < playerDice.Count; j++)
      {
        if (playerDice[i].diceNum > playerDice[j].diceNum)
        {
          int tmp = playerDice[i].diceNum;
          playerDice[i].diceNum = playerDice[j].diceNum;
          playerDice[j].diceNum = tmp;
        }
      }
    }
  }

  public void clearDiceScore()
  {
    diceScore = 0;
    diceScoreType = DiceScoreType.NONE;
  }

  public void calculateDiceScore()
  {
    // Ranked faces, best first. Unused slots stay 0, which getSingleDiceScore maps to 0, so any
    // real face outranks an empty slot. Slots up to index 4 are written, so the layout assumes
    // five dice.
    int[] diceScores = new int[playerDice.Count];

    // With five dice this is 100000, so the hand type sits one digit above the five face digits.
    int decimalPlaceFactor = (int)Mathf.Pow(10, playerDice.Count);

    diceScore = 0;

    // Maps each face to the positions showing it; only the list sizes are used below.
    Dictionary<int, List<int>> diceCount = new Dictionary<int, List<int>>();

    for (int i = 0; i < playerDice.Count; i++)
    {
      int dice = playerDice[i].diceNum;

      if (diceCount.ContainsKey(dice))
      {
        List<int> posList = diceCount[dice];
        posList.Add(i);
      }
      else
      {
        List<int> posList = new List<int>();
        posList.Add(i);
        diceCount.Add(dice, posList);
      }
    }

    // The count of distinct faces picks the branch: 1 five of a kind, 2 four of a kind or full
    // house, 3 three of a kind or two pair, 4 one pair, 5 a straight or no hand.
    if (diceCount.Count == 1)
    {
      diceScoreType = DiceScoreType.FIVE_KINGS;

      foreach(int diceKey in diceCount.Keys){
        diceScores[0] = diceKey;
      }
    }
    else if (diceCount.Count == 2)
    {
      // The face held four or three times goes to slot 0 and the other face to slot 1.
      foreach (KeyValuePair<int, List<int>> pair in diceCount)
      {
        if (pair.Value.Count == 4){
          diceScoreType = DiceScoreType.FOUR_KINGS;
          diceScores[0] = pair.Key;
        }else if(pair.Value.Count == 3){
          diceScoreType = DiceScoreType.FULL_HOUSE;
          diceScores[0] = pair.Key;
        }else{
          diceScores[1] = pair.Key;
        }
      }
    }
    else if (diceCount.Count == 3)
    {
      // A triple or the higher pair takes slot 0 and the lower pair slot 1; singles fill slots 2
      // and 3 by rank, so with a triple slot 1 stays 0.
      foreach (KeyValuePair<int, List<int>> pair in diceCount)
      {
        if (pair.Value.Count == 3)
        {
          diceScoreType = DiceScoreType.THREE_KINGS;
          diceScores[0] = pair.Key;
        }
        else if (pair.Value.Count == 2)
        {
          diceScoreType = DiceScoreType.TWO_PAIR;

          // E.g. pairs of 4s and 1s end as [1, 4] in either visiting order, because 1 ranks 6 and
          // 4 ranks 3.
          if(getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[0])){
            diceScores[1] = diceScores[0];
            diceScores[0] = pair.Key;
          }else{
            diceScores[1] = pair.Key;
          }
        }
        else
        {
          if (getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[2]))
          {
            diceScores[3] = diceScores[2];
            diceScores[2] = pair.Key;
          }
          else
          {
            diceScores[3] = pair.Key;
          }
        }
      }
    }
    else if (diceCount.Count == 4)
    {
      // The pair's face takes slot 0, and the three singles are insertion-sorted into slots 1 to
      // 3, highest rank first.
      foreach (KeyValuePair<int, List<int>> pair in diceCount)
      {
        if (pair.Value.Count == 2)
        {
          diceScoreType = DiceScoreType.ONE_PAIR;
          diceScores[0] = pair.Key;
        }
        else
        {
          if (getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[1]))
          {
            diceScores[3] = diceScores[2];
            diceScores[2] = diceScores[1];
            diceScores[1] = pair.Key;
          }
          else if (getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[2]))
          {
            diceScores[3] = diceScores[2];
            diceScores[2] = pair.Key;
          }
          else
          {
            diceScores[3] = pair.Key;
          }
        }
      }
    }else if(diceCount.Count == 5){
      // Five distinct faces without a 1 must be 2–6, and without a 6 must be 1–5. The 1–5 straight
      // stores face 1 (rank 6) and beats 2–6, which stores face 2 (rank 1). Faces with both 1 and
      // 6 lack a middle value and are no hand.
      if (!diceCount.ContainsKey(1))
      {
        diceScoreType = DiceScoreType.FLUSH;
        diceScores[0] = 2;
      }
      else if (!diceCount.ContainsKey(6))
      {
        diceScoreType = DiceScoreType.FLUSH;
        diceScores[0] = 1;
      }
      else
      {
        diceScoreType = DiceScoreType.NONE;
        foreach (KeyValuePair<int, List<int>> pair in diceCount)
        {

          // Insertion into five slots: each face shifts the lower slots down one place from where
          // it belongs.
          if (getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[0]))
          {
            diceScores[4] = diceScores[3];
            diceScores[3] = diceScores[2];
            diceScores[2] = diceScores[1];
            diceScores[1] = diceScores[0];
            diceScores[0] = pair.Key;
          }
          else if (getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[1]))
          {
            diceScores[4] = diceScores[3];
            diceScores[3] = diceScores[2];
            diceScores[2] = diceScores[1];
            diceScores[1] = pair.Key;
          }
          else if (getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[2]))
          {
            diceScores[4] = diceScores[3];
            diceScores[3] = diceScores[2];
            diceScores[2] = pair.Key;
          }
          else if (getSingleDiceScore(pair.Key) > getSingleDiceScore(diceScores[3]))
          {
            diceScores[4] = diceScores[3];
            diceScores[3] = pair.Key;
          }
          else
          {
            diceScores[4] = pair.Key;
          }
        }
      }
    }

    // E.g. 6,6,6,6,1 gives (int)FOUR_KINGS × 100000 + 5 × 10000 + 6 × 1000. Comparing packed
    // values compares the type first, then the faces slot by slot.
    diceScore += (int)diceScoreType * decimalPlaceFactor;
    
    for(int i = 0; i < playerDice.Count; i ++){
      decimalPlaceFactor /= 10;
      diceScore += getSingleDiceScore(diceScores[i]) * decimalPlaceFactor;
    }
  }

  /// <summary>
  /// Face ranking with 1 highest: 1→6, 6→5, 5→4, 4→3, 3→2, 2→1.
  /// </summary>
  private int getSingleDiceScore(int num)
  {
    if (num == 1)
    {
      return 6;
    }
    else if (num == 6)
    {
      return 5;
    }
    else if (num == 5)
    {
      return 4;
    }
    else if (num == 4)
    {
      return 3;
    }
    else if (num == 3)
    {
      return 2;
    }
    else if (num == 2)
    {
      return 1;
    }

    // Any other value, including 0 in an empty slot, ranks 0.
    return 0;
  }

  private void throwAllDice()
  {
    foreach (UIDice dice in playerDice)
    {
      // The int overload excludes the maximum, so each face is 1 to 6.
      int diceNum = Random.Range(1, 7);
      dice.throwDice(diceNum);
    }

    // Faces are sorted before scoring so they show in ascending order, and both selection lists
    // are emptied so no stale pick survives a full roll.
    sortDice();
    calculateDiceScore();
    pickedDice.Clear();
    needThrowDice.Clear();
  }

  public void clickModeRethrow()
  {
    // The user rerolls only the picked dice, without sorting; another seat rerolls everything
    // until it has at least two pair.
    if (isUser)
    {
      foreach (UIDice dice in pickedDice)
      {
        int diceNum = Random.Range(1, 7);
        dice.throwDice(diceNum);
        SoundSystem.PlaySFX(SFX_SlipDice);
      }

      pickedDice.Clear();
      calculateDiceScore();
    }
    else
    {
      throwBig();
    }
  }

  public void pickModeRethrow()
  {
    // Rerolls only until a release in PICK mode sets pickModeStop.
    if (!pickModeStop)
    {
      throwBig();
      SoundSystem.PlaySFX(SFX_SlipDice);
    }
  }

  public void SlipModeRethrow()
  {
    throwBig();
    SoundSystem.PlaySFX(SFX_SlipDice);
  }

  public void onReadyToThrow(UIButton button, params object[] args)
  {
    // Button down opens a new selection and forgets dice touched by any earlier press.
    selectingDice = true;
    needThrowDice.Clear();
  }

  public void onThrowDice(UIButton button, params object[] args)
  {
    if (!selectingDice)
      return;

    selectingDice = false;  

    if (GameSetting.gameMode == GameMode.SLIP)
    {
      // In SLIP mode, two or more touched dice reroll the whole hand, one rerolls just that die,
      // and none leaves the hand as it is.
      if (needThrowDice.Count >= 2)
      {
        SoundSystem.PlaySFX(SFX_SlipDice);
        throwAllDice();
      }
      else if (needThrowDice.Count == 1)
      {
        SoundSystem.PlaySFX(SFX_StopDice);

        int diceNum = Random.Range(1, 7);
        needThrowDice[0].throwDice(diceNum);
        calculateDiceScore();
      }
      else
      {
        return;
      }
    }
    else if (GameSetting.gameMode == GameMode.PICK)
    {
      // In PICK mode the release freezes the reroll loop; each die gets a 1 s punch, and its scale
      // is set back to one after 0.7 s.
      pickModeStop = true;
      foreach (UIDice dice in playerDice)
      {
        iTween.PunchScale(dice.gameObject, Vector3.one, 1f);
        iTween.ScaleTo(dice.gameObject, iTween.Hash("scale", Vector3.one, "delay", 0.7f, "time", 0.3f));
      }
    }
    else if (GameSetting.gameMode == GameMode.CLICK)
    {
      print("canClickDice:"+canClickDice);
      if (!canClickDice)
      {
        return;
      }
      // In CLICK mode each touched die flips between picked and unpicked.
      foreach (UIDice dice in needThrowDice)
      {
        if (pickedDice.Contains(dice))
        {
          dice.unpick();
          pickedDice.Remove(dice);
        }
        else
        {
          SoundSystem.PlaySFX(SFX_StopDice);
          dice.pick();
          pickedDice.Add(dice);
        }
      }
    }else if(GameSetting.gameMode == GameMode.LADDER){
      print("canClickDice:"+canClickDice);
      if (!canClickDice)
      {
        return;
      }
      foreach (UIDice dice in needThrowDice)
      {
        if (pickedDice.Contains(dice))
        {
          dice.unpick();
          pickedDice.Remove(dice);
        }
        else
        {
          // The first pick in LADDER mode costs 100 chips and throws one chip; wantBitMore then
          // blocks further charges, and nothing in this class sets it back to false.
          if (!wantBitMore)
          {
            chip -= 100;
            wantBitMore = true;
            ThrowChips();
          }
          SoundSystem.PlaySFX(SFX_StopDice);
          dice.pick();
          pickedDice.Add(dice);
        }
      }
    }
  }
  /// <summary>
  /// Index-based input: no selectingDice gate, and ButtonNum indexes playerDice directly, so it
  /// must lie from 0 to Count − 1. SLIP rerolls that die, CLICK toggles it, and LADDER rerolls the
  /// whole hand with throwBig.
  /// </summary>
  public void onThrowDice(int ButtonNum)
  {
    if (GameSetting.gameMode == GameMode.SLIP)
    {
        SoundSystem.PlaySFX(SFX_StopDice);

        int diceNum = Random.Range(1, 7);
        playerDice[ButtonNum].throwDice(diceNum);
        calculateDiceScore();
    }
    else if (GameSetting.gameMode == GameMode.PICK)
    {
      pickModeStop = true;
      foreach (UIDice dice in playerDice)
      {
        iTween.PunchScale(dice.gameObject, Vector3.one, 1f);
        iTween.ScaleTo(dice.gameObject, iTween.Hash("scale", Vector3.one, "delay", 0.7f, "time", 0.3f));
      }
    }
    else if (GameSetting.gameMode == GameMode.CLICK)
    {
      print("canClickDice:"+canClickDice);
      if (!canClickDice)
      {
        return;
      }
      if (pickedDice.Contains(playerDice[ButtonNum]))
      {
        playerDice[ButtonNum].unpick();
        pickedDice.Remove(playerDice[ButtonNum]);
      }
      else
      {
        SoundSystem.PlaySFX(SFX_StopDice);
       playerDice[ButtonNum].pick();
       pickedDice.Add(playerDice[ButtonNum]);
      }
    }else if(GameSetting.gameMode == GameMode.LADDER){
      print("canClickDice:"+canClickDice);
      if (!canClickDice)
      {
        return;
      }
      throwBig();
    }
  }

  private void onTouchDice(UIButton button, params object[] args)
  {
    // Outside SLIP a touch counts only during an open selection, while in SLIP any touch counts.
    // In every mode the stage must be in PHASE_PLAY, and only this seat's dice are added, each
    // once.
    if (!selectingDice && GameSetting.gameMode != GameMode.SLIP)
      return;

    GamebitStage stage = GameObject.Find("Stage").GetComponent<GamebitStage>();
    if (stage.gamePhase != GamebitPhase.PHASE_PLAY)
      return;

    // Only dice register this callback in startPlay, so the cast sees UIDice senders.
    UIDice tmpButton = (UIDice)button;
    if (playerDice.Contains(tmpButton) && !needThrowDice.Contains(tmpButton))
    {
      Debug.Log(tmpButton.gameObject.name);
      needThrowDice.Add(tmpButton);
    }
  }

  public int getNeedThrowDiceCount()
  {
    return needThrowDice.Count;
  }

  public void hideDices()
  {
	  foreach (UIDice dice in playerDice)
  	{
		  dice.hide();
      // The collider is disabled along with the sprite so hidden dice take no touches; showDices
      // turns both back on.
      dice.GetComponent<Collider>().enabled = false;
  	}
  }

  public void setDicesAlpha(float al)
  {
	  foreach (UIDice dice in playerDice)
  	{
		  dice.setAlpha(al);
	  }
  }
  
  public void showDices()
  {
    foreach (UIDice dice in playerDice)
    {
      dice.show();
      dice.GetComponent<Collider>().enabled = true;
    }

    if(foldImg){
      foldImg.hide();
    }
  }

  //多人模式下的start玩家参与提示
  public void showJoinInfo(bool showOrNot)
  {
    // true shows the invitation: white "Press Button To Join" text, hidden dice, chip icon and
    // player label. false shows the joined state in yellow with the active button sprite.
    if (showOrNot == true)
    {
      if (mJoinTxt)
      {
        mJoinTxt.GetComponent<tk2dTextMesh>().color = Color.white;
        CommonFunc.setText(mJoinTxt.GetComponent<tk2dTextMesh>(), "Press Button\nTo Join");
        mJoinTxt.gameObject.SetActive(true);
      }
      if (mJoinBtn)
      {
        mJoinBtn.sprite.SetSprite("Button_PayerJoin");
      }
      foreach (UIDice dice in playerDice)
      {
        dice.hide();
      }
      if (chipIcon)
      {
        chipIcon.gameObject.SetActive(false);
      }
      if(mPlayerTxt)
      {
        mPlayerTxt.hide();
      }
    }
    else
    {
      if (mJoinTxt)
      {
        mJoinTxt.GetComponent<tk2dTextMesh>().color = Color.yellow;
        // The last character of the object name is used as the player number.
        CommonFunc.setText(mJoinTxt.GetComponent<tk2dTextMesh>(), "Player" + gameObject.name.Remove(0, gameObject.name.Length - 1) + "\nJoin");
      }
      if (mJoinBtn)
      {
        mJoinBtn.sprite.SetSprite("Button_PayerJoin-Active");
      }
    }
  }

  public void StartArcadeMode()
  {
    if (mJoinTxt)
    {
      CommonFunc.setText(mJoinTxt.GetComponent<tk2dTextMesh>(), "Player" + getArcadePlayerNum() + "\nJoin");
      mJoinTxt.gameObject.SetActive(false);
    }
    if (mJoinBtn)
    {
      mJoinBtn.sprite.SetSprite("Button_PayerJoin");
      mJoinBtn.gameObject.SetActive(false);
    }
    foreach (UIDice dice in playerDice)
    {
      dice.show();
    }
    if (chipIcon)
    {
      chipIcon.gameObject.SetActive(true);
    }
    if (mPlayerTxt)
    {
      mPlayerTxt.show();
    }

    chipTxt.gameObject.SetActive(true);
  }

  //多人模式无筹码提示
  public void noMoreChipsToPlay()
  {
    // Faces are zeroed; the dice go to half alpha when a status text exists and vanish otherwise.
    // With a fold image, the dice are hidden, the status text is hidden again, and the game-over
    // image replaces it.
    foreach (UIDice dice in playerDice)
    {
      dice.diceNum = 0;

      if (mStatusTxt)
      {
        dice.setAlpha(0.5f);
      }
      else
      {
        dice.setAlpha(0);
      }
    }

    if (mStatusTxt)
    {
      mStatusTxt.gameObject.SetActive(true);
    }

    if (foldImg)
    {
      hideDices();
      if (mStatusTxt)
        mStatusTxt.gameObject.SetActive(false);
      foldImg.sprite.SetSprite("Text_GameOver-ENG");
      foldImg.show();
      foldImg.transform.localPosition  = new Vector3(0,-85,-7);
    }
  }

  public string getArcadePlayerNum()
  {
    // The last character of the object name, e.g. "Player3" gives "3"; the name must not be empty.
    return gameObject.name.Remove(0, gameObject.name.Length - 1);
  }

  public void ShowAsFold()
  {
    // A folded seat shows the lost image, and its dice are hidden with colliders off and set to
    // 0.3 alpha.
    foldImg.sprite.SetSprite("Text_PlayerLost-ENG");
    foldImg.show();
    hideDices();
    setDicesAlpha(0.3f);
  }

  public void showFlash()
  {
    Flash.gameObject.SetActive(true);
    Flash2.gameObject.SetActive(true);

    // The two flashes spin at random speeds with opposite signs.
    Flash.startRotate(Random.Range(30f, 50f));
    Flash2.startRotate(Random.Range(-20f, -30f)); 

  }

  private static int CompareListByName(GameObject i1, GameObject i2)
  {
    // Culture-sensitive comparison of the names, so chips are ordered by text.
    return i1.name.CompareTo(i2.name);
  }
}
