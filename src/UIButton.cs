/*
 * A UIBase that holds one down, one touch and one up callback. Each callback's arguments are fixed
 * when it is set and passed back on every call. The three onButton methods are what invoke them.
 */
using UnityEngine;
using Cashplay;

public class UIButton : UIBase {
	public delegate void ButtonDelegate(UIButton button, params object[] args);
	
	ButtonDelegate buttonDownCb;
	ButtonDelegate buttonTouchCb;
	ButtonDelegate buttonUpCb;
	
	object[] buttonDownParams;
	object[] buttonTouchParams;
	object[] buttonUpParams;
	
	string audioName = string.Empty;

    protected bool mIsActive = true;

	public override void Start () {
		base.Start ();
	}

	public override void Update () {
		base.Update ();
	}

    public bool isActive
    {
        get { return mIsActive; }
        set { mIsActive = value; }
    }

	/// <summary>
	/// Setting a callback replaces the previous one and its arguments.
	/// </summary>
	public void setButtonDownCb ( ButtonDelegate func, params object[] args ) {
		buttonDownCb = func;
		buttonDownParams = args;
	}

	public void setButtonTouchCb ( ButtonDelegate func, params object[] args ) {
		buttonTouchCb = func;
		buttonTouchParams = args;
	}

	public void setButtonUpCb ( ButtonDelegate func, params object[] args ) {
		buttonUpCb = func;
		buttonUpParams = args;
	}

	public void setAudio ( string input ) {
		audioName = input;
	}

	/// <summary>
	/// An inactive button ignores all three events and plays no sound; the named sound plays before
	/// the down callback runs.
	/// </summary>
	public void onButtonDown () {
        if (!isActive) { return; }

        if(audioName != string.Empty) 
        {
            AudioManager.instance.playOneShotAudio(audioName);
        }      
        
        if (buttonDownCb != null) 
        {
            buttonDownCb (this, buttonDownParams);
        }
	}

	public void onButtonTouch () {
        if (!isActive) { return; }
		if ( buttonTouchCb != null ) {
			buttonTouchCb ( this, buttonTouchParams );
		}
	}

	public void onButtonUp () {
        if (!isActive) { return; }
		if ( buttonUpCb != null ) {
			buttonUpCb ( this, buttonUpParams );
		}
	}

	public void reinstate(){
		// Returns the button to unit scale over 0.05 seconds from whatever scale it has now.
		smoothScale(new Vector3(1f,1f,1f), 0.05f);
	}
}
