using UnityEngine;

public class UIDice : UIButton {

	public UIBase pickArrow;
	
	//player number
	public int PlayerNumber = 0;

	protected int mDiceNum = 0;
	
	public override void Start () {
		base.Start ();
		
		if ( pickArrow != null ) {
			pickArrow.hide();
		}
	}

	public override void Update () {
		base.Update ();
	}

	//change dice number
	public int diceNum {
		get {
			return mDiceNum;
		}
		set {
			// Values outside 0 to 6 are ignored and the old face stays. The face sprite is named
			// "Dice_" plus the number.
			if(value > 6 || value < 0){
				return;
			}
			
			mDiceNum = value;
			
			string diceSpriteStr = "Dice_" + mDiceNum;
			CommonFunc.setSprite(sprite, diceSpriteStr);
		}
	}

	//choose dice and get bigger
	public void pick () {
		// pickArrow must be set here, unlike in Start, which checks it for null.
		pickArrow.show ();
		
		setScale ( Vector3.one * 1.2f );
	}
	
	public void unpick () {
		pickArrow.hide ();
		
		setScale ( Vector3.one );
	}
	
	//throw dice
	public void throwDice ( int num ) {
		//make number
		diceNum = num;

		//fade in
		fade ( 0, 1f, GameSetting.throwDiceTime );

		//set size
		smoothScale (Vector3.one*2, Vector3.one, GameSetting.throwDiceTime );
		// Turns 180 degrees over the whole throw; for a throw time of 0.5 the speed is 360 degrees
		// per second.
		startRotate (180*(1.0f/GameSetting.throwDiceTime));
		
		//set callback, after throw ends, stop rotating
		setDelay( onThrownDice , GameSetting.throwDiceTime );
		
		//hide visual effect
		pickArrow.hide();
	}

	/// <summary>
	/// Ends the spin started by throwDice and puts the face upright.
	/// </summary>
	private void onThrownDice( UIBase ui ){
		stopRotate ();
		setRotation (0);
	}
	
}
