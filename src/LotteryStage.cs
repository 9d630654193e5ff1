/*
 * Runs a dice mini-game stage. Start shows the chip and bonus counts, starts the two flash
 * rotations and the music, and after 0.6 s StartRotating wires the dice callbacks and enables
 * selection. While selection is open, Update eases every die back to unit scale every 0.2 s. A tap
 * on one die rolls its number, flies it away, closes selection and fades the other dice. A second
 * later CheckBonus pays out by that number and shows the OK button, which loads the title stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class LotteryStage : StageBase {

	private bool canSelect ;
	private float switchPeriod = 0.2f;
	private float switchProgress;
	public List<UIDice> Dices;
	public List<bool> isStop;
	public UIButton TapedButton;
	public AudioClip BGM_MiniGame;
	public AudioClip SFX_ShakeDice;
	public AudioClip SFX_ChipsCollide;
	private int selectedDiceNum=0;
	public UIBase Flash;
	public UIBase Flash2;
	public UIButton OK;
	public tk2dTextMesh ResultInfo;
	public tk2dTextMesh ChipsTxt,BonusTxt;
	public List<UIBase> PrizeInfos;
	public float SFXPeriod=0.5f;
	private float progress=0.5f;
	void Start()
	{
		base.Start ();
		OK.setButtonDownCb(onTouchOK);
		OK.gameObject.SetActive (false);
		selectedDiceNum = 0;
		// The dice have no callbacks until StartRotating runs, so touches in the first 0.6 s do
		// nothing.
		Invoke ("StartRotating", 0.6f);
		CommonFunc.setText (ChipsTxt, userData.chip.ToString(), false);
		CommonFunc.setText (BonusTxt, userData.bonus.ToString(), false);
		Flash.startRotate (Random.Range (30, 50));
		Flash2.startRotate (Random.Range (-20, -35));
		SoundSystem.PlayBGM (BGM_MiniGame, true);

	}
	void StartRotating(){
		foreach (UIDice dice in Dices) {			
			dice.diceNum=0;
			dice.setButtonTouchCb(onTouchDice);		
			dice.setButtonDownCb(onReadyToThrow);
			dice.setButtonUpCb(onThrowDice);
		}

		canSelect = true;
	}
	void Update()
	{

		base.Update ();
			if(canSelect)
			{
			progress += Time.fixedDeltaTime;
			switchProgress += Time.deltaTime;
				if (switchProgress >= switchPeriod) {
					foreach (UIDice dice in Dices) {
						dice.smoothScale (new Vector3 (1, 1, 1), 0.1f);					
					}
					switchProgress = 0;
				}
			if(progress>SFXPeriod)
				progress=0;
			}

	}
	public void onReadyToThrow(UIButton button, params object[] args){
		Debug.Log ("CCCSCAD");
		if (!canSelect)
						return;
	}
	public void onThrowDice(UIButton button, params object[] args){
		if (!canSelect)
						return;
		// A throw only counts when the press and the release hit the same button, so dragging off
		// a die cancels it.
		if(GameSetting.buttonDownTouched==GameSetting.buttonUpTouched){
			Debug.Log("Click");
			for(int i=0;i<Dices.Count;++i)
			{

				if(GameSetting.buttonDownTouched==Dices[i].GetComponent<UIButton>())
				{	
					// Random.Range with ints excludes the maximum, so this gives 1–3 with chance
					// 0.33 and otherwise 3–6. That makes 1 about 11% likely and 3 about 28%
					// likely.
					if(Random.value<0.33f)
							Dices[i].diceNum=Random.Range(1,4);
					else
							Dices[i].diceNum=Random.Range(3,7);
					Dices[i].stopRotate();
					Dices[i].smoothRotate(0,720,0.5f);
					iTween.MoveTo(Dices[i].gameObject, new Vector3(360, 940, 37), 2);
					// isStop is indexed in step with Dices, so both lists need the same length and
					// order.
					isStop[i]=true;
					selectedDiceNum=Dices[i].diceNum;
				}
			}
			canSelect=false;	
			Invoke("StopDice",0);
		}
	}
	void StopDice(){
		for(int i=0;i<isStop.Count;++i)
		{			
				if(!isStop[i])	
					Dices[i].fade(1, 0, 1);
		}			
		// The one-second delay lets the fades and the thrown die's move play before the result
		// appears.
		Invoke ("CheckBonus", 1f);
	}

	void onTouchDice (UIButton button, params object[] args)
	{


	}
	void CheckBonus()
	{
		// A 1 adds 100 chips and a 2 adds 500. A 3 highlights the third prize without adding
		// chips, and any other value shows the retry text. PrizeInfos needs at least three
		// entries, each with a text mesh as its first child.
		if (selectedDiceNum == 1) {
			iTween.PunchScale (PrizeInfos[0].gameObject, Vector3.one, 1f);
			PrizeInfos[0].transform.GetChild(0).GetComponent<tk2dTextMesh>().color=Color.yellow;
			CommonFunc.setText(ResultInfo,"congrats , You won\n"+PrizeInfos[0].transform.GetChild(0).GetComponent<tk2dTextMesh>().text, true);
			userData.chip+=100;
			GetChipAnimation();
			CommonFunc.setText (ChipsTxt, userData.chip.ToString(), false);
		} else if (selectedDiceNum == 2) {
			iTween.PunchScale (PrizeInfos[1].gameObject, Vector3.one, 1f);
			PrizeInfos[1].transform.GetChild(0).GetComponent<tk2dTextMesh>().color=Color.yellow;
			CommonFunc.setText(ResultInfo,"congrats , You won\n"+PrizeInfos[1].transform.GetChild(0).GetComponent<tk2dTextMesh>().text, true);
			userData.chip+=500;
			GetChipAnimation();
			CommonFunc.setText (ChipsTxt, userData.chip.ToString(), false);
		} else if (selectedDiceNum == 3) {
			iTween.PunchScale (PrizeInfos[2].gameObject, Vector3.one, 1f);
			PrizeInfos[2].transform.GetChild(0).GetComponent<tk2dTextMesh>().color=Color.yellow;
			CommonFunc.setText(ResultInfo,"congrats , You won\n"+PrizeInfos[2].transform.GetChild(0).GetComponent<tk2dTextMesh>().text, true);
		} else {
			CommonFunc.setText(ResultInfo,"try again next time", true);
		}
		OK.gameObject.SetActive (true);
	}
	void onTouchOK (UIButton button, params object[] args){
		Application.LoadLevel ("TitleStage");

		}
	public void GetChipAnimation()
	{
		iTween.ScaleFrom(ChipsTxt.gameObject, Vector3.one*2.5f, 1.3f);
	}
	public void GetBonusAnimation()
	{
		iTween.ScaleFrom(BonusTxt.gameObject, Vector3.one*2.5f, 1.3f);
	}
}
