/*
 * Holds process-wide game state as static fields of GameSetting, including touch bookkeeping that
 * the UI input code shares. Pressing a UIButton adds a Button record keyed by finger ID and marks
 * that button as buttonDownTouched. Releasing the finger reinstates that finger's buttons and
 * drops their records. Touches does the same for raw screen touches, tracking each finger's start
 * and current position. Lookups scan the lists in order and return the first entry with a matching
 * finger ID, or null.
 */
using UnityEngine;
using System.Collections.Generic;


public class Button
{
	public int ID;
	public UIButton Btn;
	public Vector2 TapPosition;

	public Button()
	{

	}

	public Button(UIButton BTN, int FingerID, Vector2 TAPosition)
	{
		ID = FingerID;
		Btn = BTN;
		TapPosition = TAPosition;
	}
}

public class Touches
{
	public int ID;
	public Vector2 StartPos;
	public Vector2 CurPos;
    public UIDice DicesTouch;

	public Touches()
	{

	}

	public Touches(int FingerID, Vector2 TAPosition)
	{
		ID = FingerID;
		StartPos = TAPosition;
		CurPos = StartPos;
	}
}

public class GameSetting 
{
    /// <summary>
    /// These hold the most recently pressed and released buttons; release callbacks compare the two
    /// so that they act only when a press ends on the same button.
    /// </summary>
    public static UIButton buttonDownTouched;
    public static UIButton buttonUpTouched;
	public static List<Button>BtnsDownTouched = new List<Button>();
    public static List<Button> BtnsHoldTouched = new List<Button>();
    public static List<Button> BtnsUpTouched = new List<Button>();
	public static List<Touches>TouchesInScreen = new List<Touches>();
	public static int AdsCountDown = 4;
	public static PromoType PromotionType = PromoType.NONE;
	public static GameType gameType = GameType.SINGLE;
	public static int RanSeed = 0;
	public static bool isCashplay = false;
    public static GameMode gameMode = GameMode.PICK;
    public static GameMode lastGameMode = GameMode.PICK;
    public static float chipInTime = 1.5f;
    public static float standbyTime = 4f;
    public static float throwDiceTime = .2f;
    public static float DesktopScale = 1f;
    public static int LastGameScore = 0;
    public static int defaultchip = 1000;
    public static int duelDefaultchip = 300;
    public static int wager = 100;
    /// <summary>
    /// Round length by mode: 10 in PICK and 5 in every other mode.
    /// </summary>
    public static float playTime => (gameMode == GameMode.PICK) ? 10 : 5;

    public static void AddBtn(UIButton BTN, int FingerID, Vector2 TapPosition)
	{
		Button btn = new Button(BTN, FingerID, TapPosition);
		BtnsDownTouched.Add (btn);
        buttonDownTouched = BTN;
    }

	/// <summary>
	/// Matches are gathered first and removed afterwards, so the list isn't changed while it is
	/// being indexed. When exactly one touch is reported, the list is emptied entirely, which also
	/// drops entries left by other fingers. The result stays ordered by finger ID.
	/// </summary>
	public static void RemoveBtn(int FingerID)
	{
		List<Button>BTN = new List<Button>();

		for (int i = 0;i < BtnsDownTouched.Count; i++)
		{
			if (BtnsDownTouched[i].ID == FingerID)
			{
				BTN.Add (BtnsDownTouched[i]);
                // Each released button has reinstate called on it before its record is removed.
                BtnsDownTouched[i].Btn.reinstate();
            }
		}

		for (int i = 0; i < BTN.Count; i++) {
			BtnsDownTouched.Remove(BTN[i]);
		}

		if (Input.touchCount == 1) {
            BtnsDownTouched.Clear();
		}

        BtnsDownTouched.Sort((a, b) => a.ID.CompareTo(b.ID));
    }

	private static bool SameIdBtn(Button btn, int id)
	{
		if (btn.ID == id)
			return true;
		return false;
	}

	public static bool HaveSameBtnDown(int FingerID)
	{
		for (int i = 0; i < BtnsDownTouched.Count; i++)
		{
			if (BtnsDownTouched [i].ID == FingerID)
				return true;
		}
		Debug.Log (false);
		return false;
	}

	public static Button GetButtonByID(int FingerID)
	{
		for (int i = 0; i < BtnsDownTouched.Count; i++)
		{
			if (BtnsDownTouched [i].ID == FingerID)
				return BtnsDownTouched[i];
		}
		return null;
	}

	public static void AddTouches(Vector2 pos, int FingerID)
	{
		Touches touch = new Touches (FingerID, pos);
		TouchesInScreen.Add (touch);
	}

	public static Touches GetTouchesByID(int FingerID)
	{
		for (int i = 0; i < TouchesInScreen.Count; i++)
		{
			if (TouchesInScreen[i].ID == FingerID)
				return TouchesInScreen[i];
		}
		return null;
	}

	/// <summary>
	/// Uses the same collect-then-remove pass as RemoveBtn, without reinstating or sorting, and
	/// does the same full clear when only one touch is reported.
	/// </summary>
	public static void RemoveTouches(int FingerID)
	{
		List<Touches>Touches = new List<Touches>();
		
		for (int i = 0; i < TouchesInScreen.Count; i++)
		{
			if (TouchesInScreen[i].ID == FingerID)
			{
				Touches.Add(TouchesInScreen[i]);
			}
		}
		
		for (int i = 0; i < Touches.Count; i++) {
			TouchesInScreen.Remove(Touches[i]);
		}
		
		if (Input.touchCount == 1) {
			TouchesInScreen.Clear();
		}
	}

	void OnGUI()
	{
	}
}
