/*
 * Runs a slot-style mini game in which both outer dice show one random face and the player stops
 * the spinning middle die to try to match it. Enabling rolls Dices[0], copies that face to
 * Dices[2] and hides the middle die. After 0.6 seconds StartRotating spins only Dices[1] and wires
 * its callbacks. Update cycles the middle face while selection is open. A press and release on
 * that die fixes its face and calls CheckBonus at once, which pays chips on a match and plays the
 * flash and mask effects.
 */
using UnityEngine;
 
public class MiniGame_Slot : MiniGameBase {

	bool canSelect = false;
	
	float switchPeriod = 0.2f;
	float switchProgress = 0f;
	
	public AudioClip SFX_ShakeDice;
	public float SFXPeriod = 0.5f;
	
	public AudioClip SFX_ChipsCollide;
	
	float progress = 0.5f;
	
	public UIButton TapedButton;

	// Use this for initialization
	void Start () {		
	}
	
	public override void OnEnable()
	{
		base.OnEnable();

		Dices[0].diceNum = Random.Range(1,7);
		// Both outer dice share one face, so CheckBonus only compares against Dices[0].
		Dices[2].diceNum = Dices[0].diceNum;
		
		Dices[1].hide();
		
		foreach(UIDice i in Dices)
		{
			i.gameObject.SetActive(true);
		}
	
		Invoke("StartRotating",0.6f);
	}

	void StartRotating()
	{
		Dices[1].fade(0, 1, 0.5f);
		Dices[1].startRotate(1080f);
		Dices[1].setButtonTouchCb(onTouchDice);
		Dices[1].setButtonDownCb(onReadyToThrow);
		Dices[1].setButtonUpCb(onThrowDice);
		
		canSelect = true;
	}
	
	public void onReadyToThrow(UIButton button, params object[] args)
	{
		if(canSelect == false)
			return;
			
		TapedButton = GameSetting.buttonDownTouched;		
	}

	public void onThrowDice(UIButton button, params object[] args)
	{
		if(canSelect == false)
			return;
			
		if(GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
		{
			Dices[1].diceNum = Random.Range(1,7);
					
			// Forcing a match a third of the time raises the win chance to about 0.33 + 0.67/6,
			// roughly 0.44.
			if(Random.value < 0.33f)
			{
				Dices[1].diceNum = Dices[0].diceNum;
			}
					
			Dices[1].stopRotate();
			Dices[1].smoothRotate(0f, 720f, 0.5f);
		
			canSelect = false;
			
			// Scoring runs in this same call, so it does not wait for the rotation started just
			// above.
			CheckBonus();		
		}
	
	}
	
	void onTouchDice(UIButton button, params object[] args)
	{
	}
	

	void PlayChipsCollideSFX()
	{
		Debug.Log("PlayChipsCollideSFX" + Time.time.ToString());
		SoundSystem.PlaySFX(SFX_ChipsCollide);
	}
	
	void CheckBonus()
	{
		descriptionText.gameObject.SetActive(false);

		if(Dices[0].diceNum == Dices[1].diceNum)
		{
			// The payout is 100 chips per pip; a matched 5 pays 500 and sends five icons to x
			// positions 240 through 480.
			GS.AddPlayerChips(100*Dices[0].diceNum);
			
			Debug.Log(Dices[0].diceNum);
			wonText.text = "Congratulations!" + System.Environment.NewLine;
			wonText.text += "you won " + (100*Dices[0].diceNum).ToString() + " chips!";
			wonText.Commit();
			wonText.gameObject.SetActive(true); 
			
			// The start x centres a row of 60-unit steps on 360, and each icon arrives 0.3 seconds
			// after the previous one.
			for(int i = 0; i < Dices[0].diceNum; i++)
			{
				UIBase newchips = Instantiate(PrizeIcon, new Vector3(360, 420, 0), Quaternion.identity) as UIBase;
			
				if(Dices[0].diceNum == 1)
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(360+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncompletetarget", gameObject, "oncomplete", "PlayChipsCollideSFX"));
				else if(Dices[0].diceNum == 3)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(300+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncompletetarget", gameObject, "oncomplete", "PlayChipsCollideSFX"));
				else if(Dices[0].diceNum == 5)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(240+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncompletetarget", gameObject, "oncomplete", "PlayChipsCollideSFX"));

				else if(Dices[0].diceNum == 2)
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(330+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncompletetarget", gameObject, "oncomplete", "PlayChipsCollideSFX"));
				else if(Dices[0].diceNum == 4)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(270+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncompletetarget", gameObject, "oncomplete", "PlayChipsCollideSFX"));
				else if(Dices[0].diceNum == 6)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(210+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncompletetarget", gameObject, "oncomplete", "PlayChipsCollideSFX"));
			}
		}
		else
		{
			wonNothingText.gameObject.SetActive(true);
		}
				
		Flash.fade(1f, 0f, 2f);
		Flash2.fade(1f, 0f, 2f);
		
		GS.okButton_mini.gameObject.SetActive(true);
		GS.okButton_mini.fade(0f, 1f);
		
		iTween.ScaleTo(Masq.gameObject, Vector3.one, 2f);
		
	}
	
	/// <summary>
	/// CheckBonus only fades the flash objects, so they are deactivated here along with the
	/// component.
	/// </summary>
	void EndMiniGame()
	{
		enabled = false;
		
		Flash.gameObject.SetActive(false);
		Flash2.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(canSelect)
		{
			progress += Time.deltaTime;
		
			switchProgress += Time.deltaTime;
			
			if(switchProgress >= switchPeriod)
			{
				Dices[1].diceNum = Random.Range(1,7);
				Dices[1].smoothScale(new Vector3(1,1,1), 0.2f);
			
				switchProgress = 0;
			}
		
			if(progress > SFXPeriod)
			{
				SoundSystem.PlaySFX(SFX_ShakeDice, 0.4f);
				progress = 0f;
			}
		}
	}
}
