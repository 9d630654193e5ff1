/*
 * Runs a three-dice mini game in which the player stops one spinning die and wins a bonus if its
 * face is at least as high as both others. Enabling hides the dice, and after 0.6 seconds
 * StartRotating spins them and wires their touch callbacks, while Update cycles random faces as
 * long as selection is open. A press and release on one die fixes its face and closes selection.
 * StopDice then stops the remaining dice one per 0.7-second call and records their faces in
 * leftTwoDiceNum. Once all three are stopped, CheckBonus compares the faces and shows the prize.
 */
using UnityEngine;

public class MiniGame_HighLow : MiniGameBase {

	bool canSelect = false;
	
	float switchPeriod = 0.2f;
	float switchProgress = 0f;
	
	/// <summary>
	/// One flag per die, indexed like Dices; StopDice uses it to find dice still spinning, so it
	/// needs three entries.
	/// </summary>
	public System.Collections.Generic.List<bool> isStop;
	
	public UIButton TapedButton;
	
	public AudioClip SFX_ShakeDice;
	public float SFXPeriod = 0.5f;
	float progress = 0.5f;
	
	public AudioClip SFX_ChipsCollide;
	
	private int selectedDiceNum = 0;
	
	/// <summary>
	/// Faces of the two dice the player did not pick; zero marks an empty slot that StopDice fills
	/// in order, so the list needs two entries.
	/// </summary>
	public System.Collections.Generic.List<int> leftTwoDiceNum;
	
	// Use this for initialization
	void Start () {		
	}
	
	public override void OnEnable()
	{
		base.OnEnable();

		Dices[0].hide();
		Dices[1].hide();
		Dices[2].hide();

		selectedDiceNum = 0;
	
		Invoke("StartRotating",0.6f);
	}

	void StartRotating()
	{
		// Resetting to zero lets StopDice fill the slots again each time the game is re-enabled.
		leftTwoDiceNum[0] = 0;
		leftTwoDiceNum[1] = 0;
		
		isStop[0] = false;
		isStop[1] = false;
		isStop[2] = false;

		Dices[0].fade(0, 1, 0.5f);
		Dices[0].startRotate(1080f);
		Dices[0].setButtonTouchCb(onTouchDice);
		Dices[0].setButtonDownCb(onReadyToThrow);
		Dices[0].setButtonUpCb(onThrowDice);
		
		Dices[1].fade(0, 1, 0.5f);
		Dices[1].startRotate(1080f);
		Dices[1].setButtonTouchCb(onTouchDice);
		Dices[1].setButtonDownCb(onReadyToThrow);
		Dices[1].setButtonUpCb(onThrowDice);
		
		Dices[2].fade(0, 1, 0.5f);
		Dices[2].startRotate(1080f);
		Dices[2].setButtonTouchCb(onTouchDice);
		Dices[2].setButtonDownCb(onReadyToThrow);
		Dices[2].setButtonUpCb(onThrowDice);

		SoundSystem.PlaySFX(SFX_ShakeDice);
		canSelect = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(canSelect)
		{
			// Both timers use the frame time, so the shake sound repeats every SFXPeriod seconds.
			progress += Time.deltaTime;
		
			switchProgress += Time.deltaTime;
			
			// With switchPeriod at 0.2, each die shows a new random face about five times a
			// second.
			if(switchProgress >= switchPeriod)
			{
				// The int overload of Random.Range excludes its upper bound, so faces run from 1
				// to 6.
				Dices[0].diceNum = Random.Range(1,7);
				Dices[0].smoothScale(new Vector3(1,1,1), 0.2f);
				
				Dices[1].diceNum = Random.Range(1,7);
				Dices[1].smoothScale(new Vector3(1,1,1), 0.2f);
				
				Dices[2].diceNum = Random.Range(1,7);
				Dices[2].smoothScale(new Vector3(1,1,1), 0.2f);
				
				switchProgress = 0;
			}
				
			if(progress > SFXPeriod)
			{
				SoundSystem.PlaySFX(SFX_ShakeDice);
				progress = 0f;
			}
		}
	}	


	void PlayChipsCollideSFX()
	{
		Debug.Log("PlayChipsCollideSFX" + Time.time.ToString());
		SoundSystem.PlaySFX(SFX_ChipsCollide);
	}

	
	void CheckBonus()
	{
		descriptionText.gameObject.SetActive(false);

		bool won = true;

		// Ties count as a win: picking 4 against a 4 and a 2 keeps won true and pays 40.
		foreach(int i in leftTwoDiceNum)
		{
			if(selectedDiceNum < i)
			{
				won = false;
			}
		}
		
		if(won == true)
		{
			GS.AddPlayerBonus(selectedDiceNum*10);
			SoundSystem.PlaySFX(GS.SFX_Clapping);

			Debug.Log("Got " + selectedDiceNum.ToString());
			wonText.text = "Congratulations!" + System.Environment.NewLine + "you won " + (selectedDiceNum*10).ToString() + " bonus!";
			wonText.Commit();
			wonText.gameObject.SetActive(true);
			wonText.inlineStyling = false;
	
			// One prize icon per pip, spaced 60 apart, with a start x that centres the row on 360;
			// for example, 3 icons land at 300, 360 and 420. Each later icon takes 0.3 seconds
			// longer, so the chip sound plays once per arrival.
			for(int i = 0; i < selectedDiceNum; i++)
			{
				UIBase newchips = Instantiate(PrizeIcon, new Vector3(360, 420, 0), Quaternion.identity) as UIBase;
			
				if(selectedDiceNum == 1)
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(360+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncomplete", "PlayChipsCollideSFX", "oncompletetarget", gameObject));
				else if(selectedDiceNum == 3)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(300+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncomplete", "PlayChipsCollideSFX", "oncompletetarget", gameObject));
				else if(selectedDiceNum == 5)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(240+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncomplete", "PlayChipsCollideSFX", "oncompletetarget", gameObject));

				else if(selectedDiceNum == 2)
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(330+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncomplete", "PlayChipsCollideSFX", "oncompletetarget", gameObject));
				else if(selectedDiceNum == 4)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(270+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncomplete", "PlayChipsCollideSFX", "oncompletetarget", gameObject));
				else if(selectedDiceNum == 6)					
					iTween.MoveTo(newchips.gameObject, iTween.Hash("position", new Vector3(210+60*i, 420, 0), "time", 0.7f + 0.3f*i, "oncomplete", "PlayChipsCollideSFX", "oncompletetarget", gameObject));
			}
	
	
		}
		else
		{
			wonNothingText.gameObject.SetActive(true);
		}
		
		GS.okButton_mini.gameObject.SetActive(true);
		GS.okButton_mini.fade(0f, 1f);
	}
	
	void EndMiniGame()
	{
		enabled = false;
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
			
		// Only a release on the same button that was pressed counts as a throw.
		if(GameSetting.buttonDownTouched == GameSetting.buttonUpTouched)
		{
			Debug.Log("Click");
				
			for(int i = 0; i < Dices.Count; i++)
			{
				if(GameSetting.buttonDownTouched == Dices[i].GetComponent<UIButton>())
				{
					Dices[i].diceNum = Random.Range(1,7);
					
					// After the fair roll, about a third of throws are overridden to 6.
					if(Random.value < 0.33f)
					{
						Dices[i].diceNum = 6;
					}
					
					Dices[i].stopRotate();
					Dices[i].smoothRotate(0f, 720f, 0.5f);
			
					selectedDiceNum = Dices[i].diceNum;
					
					isStop[i] = true;
				}
			}
		
			// Selection closes before the other dice stop, so Update stops cycling faces and later
			// taps are ignored.
			canSelect = false;
			
			Invoke("StopDice",0.7f);
		}
	
	}

	void StopDice()
	{
		int c = 0;
		
		// Each call stops at most one unstopped die and schedules itself again; the call that
		// finds none still spinning counts all three and scores.
		for(int i = 0; i < isStop.Count; i++)
		{
			if(!isStop[i])
			{
				Dices[i].diceNum = Random.Range(1,7);

				Dices[i].stopRotate();
				Dices[i].smoothRotate(0f, 720f, 0.5f);

				for(int j = 0; j < leftTwoDiceNum.Count; j++)
				{
					if(leftTwoDiceNum[j] == 0)
					{
						leftTwoDiceNum[j] = Dices[i].diceNum;
						break;
					}
					else
					{
						continue;
					}
				}
				
				isStop[i] = true;
				
				Invoke("StopDice",0.7f);
				
				return;
			}
			
			c++;
		}
		
		if(c == 3)
		{
			CheckBonus();
		}
	}
	
	void onTouchDice(UIButton button, params object[] args)
	{
	}
}
