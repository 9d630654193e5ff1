/*
 * Plays the intro and teardown of a mini-game overlay by switching its own enabled state. Awake
 * turns the component off. OnEnable fades and spins the dice in, fades and stretches the mask,
 * drops the title and starts the two rotating flashes. OnDisable fades the dice out, deactivates
 * them, hides the title, flashes and mask, and empties and hides the result texts. MiniGameEnd is
 * the switch-off that starts the teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameBase : MonoBehaviour {


	public List <UIDice> Dices;
	public GamebitStage GS;

	/// <summary>
	/// Counts dice over every enable and is never reset; OnDisable checks only whether it is still
	/// zero.
	/// </summary>
	private int initTimes;

	public UIBase Title;

	public UIBase Flash;
	public UIBase Flash2;

	public UIBase Masq;


	public tk2dTextMesh wonText;
	public tk2dTextMesh wonNothingText;

	public tk2dTextMesh descriptionText;
  
    //获奖图片
    public UIBase PrizeIcon;

	// Use this for initialization
	void Awake () {
    
	  enabled = false;
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	  public virtual void OnEnable ()
	  {

		  foreach (UIDice dice in Dices)
		  {

				initTimes++;//>1多人的情况 文字显示太快效果差 留时间会比较好
				
				dice.fade (0f,1f, .5f);
				dice.smoothRotate(0f,720f, .5f);
				dice.gameObject.SetActive(true);
		  }
			
			
		  // The mask fades to 0.6 alpha over 1.2 s while stretching to five times its height.
		  this.Masq.fade (0f, 0.6f, 1.2f);
		  this.Masq.gameObject.SetActive (true);
			
			
		  
		  this.Flash.gameObject.SetActive (true);
		  this.Flash.fade (0f, 1f, .6f);
		  this.Flash.startRotate (Random.Range(-10 , -30));
		
		  
		  
		  this.Flash2.gameObject.SetActive (true);
		  this.Flash2.fade (0f, 1f, .6f);
		  // Masq向下滑动效果
		  iTween.ScaleTo(Masq.gameObject, new Vector3(1, 5, 1), 0.6f);
		  this.Flash2.startRotate (Random.Range(50,90));
		  
		this.descriptionText.gameObject.SetActive(true);
		
		this.Title.gameObject.SetActive(true);
		// The title drops from local y 900 to its place with a bounce over 2 s.
		iTween.MoveFrom(Title.gameObject , iTween.Hash ("time" , 2, "y", 900, "easetype", iTween.EaseType.easeOutBounce, "islocal",true));

		iTween.ScaleFrom(Flash2.gameObject, iTween.Hash("time", .7f, "scale", new Vector3(0, 0, 0)));


	  }
		void MiniGameEnd()	{
		enabled = false;
	}

	  void OnDisable ()
	  {
		  foreach (UIDice dice in Dices)
		  {
				// Zero means OnEnable never ran, so the dice are cleared at once instead of over
				// 0.5 s.
				if (initTimes == 0)
					{
						dice.fade (1f, 0f, .0f);
					}
				else{
						dice.fade (1f, 0f, .5f);
					}
		
				dice.smoothRotate(360f,0f, .5f);
		  }
          
		  foreach (UIDice dice in Dices)
		  {		
					dice.gameObject.SetActive(false);
					dice.fade (1f, 0f, .6f);
		  }
			
		
		  this.Masq.gameObject.SetActive (false);		  
		  this.Title.gameObject.SetActive(false);
		  this.Flash.gameObject.SetActive (false);
		  this.Flash2.gameObject.SetActive (false);
		  // Result text is emptied and inline styling switched back on before the next game.
		  this.wonText.text = string.Empty;
		  this.wonText.inlineStyling = true;
		  this.wonText.gameObject.SetActive (false);
		  this.wonNothingText.gameObject.SetActive(false);
	  }
}
