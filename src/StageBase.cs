/*
 * Base behaviour for scene controllers. On start it makes sure one sound manager object exists,
 * links the shared user data and this scene's audio source, and picks a language suffix. Each
 * frame it ticks the AudioManager and UserData, then turns touches (Android and iPhone) or the
 * left mouse button (editors and web players) into UIButton down, touch and up calls. Buttons are
 * found by a raycast, and pressed buttons and live touches are kept in GameSetting keyed by finger
 * id, with 0 standing for the mouse. Subclasses register move, press and release callbacks through
 * the protected setters, and user data is saved on pause and quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Start and Update are virtual, so a subclass that overrides them must call the base versions to
/// keep the sound setup, language suffix, data ticking and all input handling.
/// </summary>
public class StageBase : MonoBehaviour {

	protected Vector2 inputMovement = Vector2.zero;
	/// <summary>
	/// Mouse position at the last press or release. It is not updated while the button is held, so
	/// drag sampling and the release delta are both measured from the press point.
	/// </summary>
	protected Vector2 lastPosition = Vector2.zero;

    /// <summary>
    /// Stays "ENG" except on Android, where Start replaces it with the locale's language name in
    /// English.
    /// </summary>
    protected string SysLanguage = "ENG";
    /// <summary>
    /// Start always overwrites this with "_CHT", "_JPN" or "_ENG", so subclasses should read it
    /// only after base.Start has run.
    /// </summary>
    protected string LanguageSuffix = "ENG";

	/// <summary>
	/// Optional. When set, it is shown just before a scene load so it covers the switch.
	/// </summary>
	public GameObject loadingImg;
	public AudioSource aSource;
	/// <summary>
	/// Instantiated only when no object named "SoundManager" exists yet.
	/// </summary>
	public GameObject SoundSysPrefab;

	/// <summary>
	/// Cached from UserData.instance in initData. Update skips ticking it while it is null.
	/// </summary>
	protected UserData userData;

	/// <summary>
	/// Pairs a joystick number with a button number.
	/// </summary>
	public class InputData {
		public int JoyStick;
		public int Button;
		public InputData(int JoystickNum, int ButtonNum){
			JoyStick = JoystickNum;
			Button = ButtonNum;
		}
	}
	/// <summary>
	/// One callback of each kind. A setter replaces the previous one, and null means nothing is
	/// called.
	/// </summary>
	protected InputMoveDelegate touchMoveCb;
	protected InputDelegate touchBeganCb;
	protected InputDelegate touchReleaseCb;

	public List<InputData> ID;
	public delegate void InputMoveDelegate(Vector2 move);
	public delegate void InputDelegate();
	public delegate void WaitFunction();
	protected bool TouchDebug;

	// Use this for initialization
	protected virtual void Start () {
		// The rename below is what lets later stages find this object by name, so the prefab is
		// instantiated only once.
		if(GameObject.Find("SoundManager") == null){
			GameObject SoundSys = Instantiate(SoundSysPrefab) as GameObject;
			SoundSys.gameObject.name = "SoundManager";
		}

		initData();
		// Routes this stage's AudioSource into the shared AudioManager, which Update ticks every
		// frame.
		AudioManager.instance.setSource(aSource);

        // getDisplayLanguage is passed Locale.US, so the language name comes back in English
        // whatever the device language is. That is why the plain comparisons against "Chinese" and
        // "Japanese" below work. This uses the Android Java bridge, which only Android has; other
        // platforms take the English suffix.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jcls_Locale = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject jobj_Default = jcls_Locale.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject jobj_US = jcls_Locale.GetStatic<AndroidJavaObject>("US");
            SysLanguage = jobj_Default.Call<string>("getDisplayLanguage", jobj_US);
        }

        // Java's getDisplayLanguage reports only the language, so both Chinese locales, for
        // example zh_CN and zh_TW, yield "Chinese" and map to "_CHT".
        if (SysLanguage == "Chinese")
        { 
            LanguageSuffix = "_CHT";
        }

        else if (SysLanguage == "Japanese")
        {
            LanguageSuffix = "_JPN";
        }

        else
        { 
            LanguageSuffix = "_ENG";
        }
        
        Debug.Log(SysLanguage);
        Debug.Log(LanguageSuffix);
	}

	void initData() {
		userData = UserData.instance;
	}

	protected void setTouchMoveCb( InputMoveDelegate func ){
		touchMoveCb = func;
	}
	protected void setTouchBeganCb( InputDelegate func ){
		touchBeganCb = func;
	}
	protected void setTouchReleaseCb( InputDelegate func ){
		touchReleaseCb = func;
	}

    /// <summary>
    /// The scene name comes from CommonFunc.GetStringValue(type), and Application.LoadLevel loads
    /// that scene.
    /// </summary>
    protected void changeStage(StageType type) {
        if (loadingImg != null)
        {
            loadingImg.SetActive(true);
        }
        
		Debug.Log("Change Stage : "+CommonFunc.GetStringValue(type));
		Application.LoadLevel(CommonFunc.GetStringValue(type));
	}

	/// <summary>
	/// Same as the StageType overload but takes the scene name directly.
	/// </summary>
	protected void changeStage(string SceneString){
        
		if( loadingImg != null ){
			loadingImg.SetActive( true );
		}
        
		Debug.Log( "Change Stage : "+SceneString );
		Application.LoadLevel( SceneString );
	}
    
	/// <summary>
	/// Empty hook for subclasses that draw immediate-mode GUI.
	/// </summary>
	protected virtual void OnGUI() {}

    /// <summary>
    /// Position of the most recent touch handled in Update.
    /// </summary>
    Vector2 NPos;

    /// <summary>
    /// The audio and data ticks run on every platform before any input is read.
    /// </summary>
    protected virtual void Update()
    {
        AudioManager.instance.update(Time.deltaTime);
		if( userData != null ){
			userData.update(Time.deltaTime);
		}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
            // handle touch input
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch _touch = Input.GetTouch(i);
                TouchPhase _phase = _touch.phase;
                Vector2 _tmousePosition = new Vector2(_touch.position.x, _touch.position.y);
                NPos = _tmousePosition;

                // The began callback fires before the hit test, even when no button is under the
                // finger.
                if (_phase == TouchPhase.Began)
                {
                    if (touchBeganCb != null)
                        touchBeganCb();

                    UIButton _tbutton = checkCollision(_tmousePosition);
                    if (_tbutton != null)
                    {
                        GameSetting.AddBtn(_tbutton, _touch.fingerId, _tmousePosition);
                        _tbutton.onButtonDown();
                    }
                    GameSetting.AddTouches(_tmousePosition, _touch.fingerId);
                    // StartPos is set after AddTouches creates the record. It is the origin for
                    // the drag samples and for the delta passed to touchMoveCb on release.
                    GameSetting.GetTouchesByID(_touch.fingerId).StartPos = _tmousePosition;

                }
                else if (_phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled)
                {
                    Debug.Log("A");

                    UIButton _tbutton = checkCollision(_tmousePosition);

                    if (_tbutton != null)
                    {
                        // In SLIP mode on the two-player stage, one extra onButtonUp fires when
                        // either player needs more than two dice throws. The else-if stops at the
                        // first such player, for example P1 with 3, and the button can get
                        // onButtonUp again in the matching-press check below.
                        if (GameSetting.gameMode == GameMode.SLIP && Application.loadedLevelName == "GamebitStage")
                        {
                            GamebitPlayer _player1 = GameObject.Find("Player1").GetComponent<GamebitPlayer>();
                            GamebitPlayer _player2 = GameObject.Find("Player2").GetComponent<GamebitPlayer>();

                            if (_player1.getNeedThrowDiceCount() > 2)
                            {
                                _tbutton.onButtonUp();
                            }
                            else if (_player2.getNeedThrowDiceCount() > 2)
                            {
                                _tbutton.onButtonUp();
                            }
                        }

                        // Four-zone arcade variant of the same check. Zones are tested in order P1
                        // to P4 and at most one extra onButtonUp is sent.
                        if (GameSetting.gameMode == GameMode.SLIP && GameSetting.gameType == GameType.ARCADE && Application.loadedLevelName == "PadGameBitStage")
                        {
                            GamebitPlayer _player1 = GameObject.Find("PlayZone_P1").GetComponent<GamebitPlayer>();
                            GamebitPlayer _player2 = GameObject.Find("PlayZone_P2").GetComponent<GamebitPlayer>();
                            GamebitPlayer _player3 = GameObject.Find("PlayZone_P3").GetComponent<GamebitPlayer>();
                            GamebitPlayer _player4 = GameObject.Find("PlayZone_P4").GetComponent<GamebitPlayer>();

                            if (_player1.getNeedThrowDiceCount() > 2)
                            {
                                _tbutton.onButtonUp();
                            }
                            else if (_player2.getNeedThrowDiceCount() > 2)
                            {
                                _tbutton.onButtonUp();
                            }
                            else if(_player3.getNeedThrowDiceCount() > 2)
                            {
                                _tbutton.onButtonUp();
                            }
                            else if (_player4.getNeedThrowDiceCount() > 2)
                            {
                                _tbutton.onButtonUp();
                            }
                        }
                    }

                    else
                    {
                        Debug.Log("EmptyBtn");
                        // Released over no button in SLIP arcade mode: if this finger slid over a
                        // die, that die's owner zone is looked up. For example, PlayerNumber 2
                        // gives "PlayZone_P2", and that player rethrows if it needs more than two
                        // throws.
                        if (GameSetting.gameMode == GameMode.SLIP && GameSetting.gameType == GameType.ARCADE)
                        {
                            Debug.Log("EmptyBtn");
                            if(GameSetting.GetTouchesByID(_touch.fingerId).DicesTouch != null)
                            {
                                Debug.Log("EmptyBtn");
                                UIDice _dieTouch = GameSetting.GetTouchesByID(_touch.fingerId).DicesTouch;
                                GamebitPlayer _player = GameObject.Find("PlayZone_P" + _dieTouch.PlayerNumber.ToString()).GetComponent<GamebitPlayer>();
                                Debug.Log(_player.getNeedThrowDiceCount().ToString());
                                if (_player.getNeedThrowDiceCount() > 2)
                                {
                                    Debug.Log("Dice owner : player" + _dieTouch.PlayerNumber.ToString());
                                    _player.SlipModeRethrow();
                                }
                            }
                        }
                    }

                    Debug.Log("A0");

                    // The released button is recorded in GameSetting.buttonUpTouched. If
                    // HaveSameBtnDown holds for this finger, the button fires its up action and is
                    // restored; otherwise only the buttons this finger pressed are restored, so
                    // the press ends without firing.
                    if (_tbutton != null)
                    {
                        GameSetting.buttonUpTouched = _tbutton;
                        Debug.Log("Up on " + _tbutton.gameObject.name);
                        if (GameSetting.HaveSameBtnDown(_touch.fingerId))
                        {
                            _tbutton.onButtonUp();
                            _tbutton.reinstate();
                        }
                        else
                        {
                            foreach (Button _sameBtn in GameSetting.BtnsDownTouched)
                            {
                                if (_sameBtn.ID == _touch.fingerId)
                                {
                                    _sameBtn.Btn.reinstate();
                                }
                            }
                            Debug.Log("Toched Diff Button");
                        }
                    }
                    else
                    {
                        Debug.Log("A0.5");
                        // Lifted over empty space: every button pressed by this finger is restored
                        // without an up action.
                        if (GameSetting.BtnsDownTouched.Count != 0)
                        {
                            foreach (Button _sameBtn in GameSetting.BtnsDownTouched)
                            {
                                if (_sameBtn.ID == _touch.fingerId)
                                {
                                    _sameBtn.Btn.reinstate();
                                }
                            }
                        }

                        Debug.Log("Toched Nothing");
                    }
                    Debug.Log("A1");

                    // Passes the total displacement of the touch. For example, a start of
                    // (100,200) and an end of (160,180) gives (60,-20).
                    if (touchMoveCb != null && GameSetting.GetTouchesByID(_touch.fingerId) != null)
                    {
                        touchMoveCb(_tmousePosition - GameSetting.GetTouchesByID(_touch.fingerId).StartPos);
                    }
                    if (touchReleaseCb != null)
                    {
                        touchReleaseCb();
                    }

                    // TapPosition must be written before RemoveBtn drops this finger's button
                    // record.
                    if (GameSetting.GetButtonByID(_touch.fingerId) != null)
                    {
                        GameSetting.GetButtonByID(_touch.fingerId).TapPosition = _tmousePosition;
                    }
                    GameSetting.RemoveBtn(_touch.fingerId);
                    // The touch record is removed last, because every step above looks it up by
                    // finger id.
                    GameSetting.TouchesInScreen.Remove(GameSetting.GetTouchesByID(_touch.fingerId));
                }
                else if (_phase == TouchPhase.Stationary || _phase == TouchPhase.Moved)
                {
                    // Positions are sampled at a quarter, a half and three quarters of the way
                    // from StartPos to the current point, plus the point itself, so buttons
                    // crossed between frames still get onButtonTouch. For example, start (0,0) and
                    // current (80,40) give (20,10), (40,20), (60,30) and (80,40).
                    List<Vector2> _tMousePosList = new List<Vector2>();
                    GameSetting.GetTouchesByID(_touch.fingerId).CurPos = _tmousePosition;

                    if (GameSetting.GetTouchesByID(_touch.fingerId).StartPos != _tmousePosition)
                    {
                        _tMousePosList.Add(GameSetting.GetTouchesByID(_touch.fingerId).StartPos + (GameSetting.GetTouchesByID(_touch.fingerId).CurPos - GameSetting.GetTouchesByID(_touch.fingerId).StartPos) / 4);
                        _tMousePosList.Add(GameSetting.GetTouchesByID(_touch.fingerId).StartPos + (GameSetting.GetTouchesByID(_touch.fingerId).CurPos - GameSetting.GetTouchesByID(_touch.fingerId).StartPos) / 2);
                        _tMousePosList.Add(GameSetting.GetTouchesByID(_touch.fingerId).StartPos + (GameSetting.GetTouchesByID(_touch.fingerId).CurPos - GameSetting.GetTouchesByID(_touch.fingerId).StartPos) * 3 / 4);
                    }
                    _tMousePosList.Add(GameSetting.GetTouchesByID(_touch.fingerId).CurPos);
                    foreach (Vector2 _mousepos in _tMousePosList)
                    {
                        UIButton _tbutton = checkCollision(_mousepos);
                        if (_tbutton != null)
                        {
                            _tbutton.onButtonTouch();
                            // The last die met along the samples is stored in DicesTouch, which
                            // the release branch reads to find the die's owner.
                            if (_tbutton.GetComponent<UIDice>()){
                                Debug.Log("PlayerNumber : " + _tbutton.GetComponent<UIDice>().PlayerNumber.ToString());
                                GameSetting.GetTouchesByID(_touch.fingerId).DicesTouch = _tbutton.GetComponent<UIDice>();
                            }
                        }
                    }

                }
            }
        }

		// handle mouse input
		if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer){
			Vector2 currentMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			if(Input.GetMouseButtonDown(0)){
				if( touchBeganCb != null ) touchBeganCb();

				// Input.mousePosition is already a Vector3, so this calls the Vector3 overload
				// directly.
				UIButton tbutton = checkCollision( Input.mousePosition );
				if( tbutton != null ){ 
					GameSetting.AddBtn(tbutton ,0, currentMousePos);
					tbutton.onButtonDown();
				}
				lastPosition = currentMousePos;	

			}else if(Input.GetMouseButtonUp(0)){
				UIButton tbutton = checkCollision( Input.mousePosition );

                if (tbutton != null && GameSetting.gameMode == GameMode.SLIP && Application.loadedLevelName == "GamebitStage")
                {
                    GamebitPlayer _player1 = GameObject.Find("Player1").GetComponent<GamebitPlayer>();
                    GamebitPlayer _player2 = GameObject.Find("Player2").GetComponent<GamebitPlayer>();

                    if (_player1.getNeedThrowDiceCount() > 2)
                    {
                        tbutton.onButtonUp();
                    }
                    else if (_player2.getNeedThrowDiceCount() > 2)
                    {
                        tbutton.onButtonUp();
                    }
                }
                if (tbutton != null && GameSetting.gameMode == GameMode.SLIP && Application.loadedLevelName == "PadGameBitStage" && GameSetting.gameType == GameType.ARCADE)
                {
                    GamebitPlayer _player1 = GameObject.Find("PlayZone_P1").GetComponent<GamebitPlayer>();
                    GamebitPlayer _player2 = GameObject.Find("PlayZone_P2").GetComponent<GamebitPlayer>();
                    GamebitPlayer _player3 = GameObject.Find("PlayZone_P3").GetComponent<GamebitPlayer>();
                    GamebitPlayer _player4 = GameObject.Find("PlayZone_P4").GetComponent<GamebitPlayer>();

                    if (_player1.getNeedThrowDiceCount() > 2)
                    {
                        tbutton.onButtonUp();
                    }
                    else if (_player2.getNeedThrowDiceCount() > 2)
                    {
                        tbutton.onButtonUp();
                    }
                    else if (_player3.getNeedThrowDiceCount() > 2)
                    {
                        tbutton.onButtonUp();
                    }
                    else if (_player4.getNeedThrowDiceCount() > 2)
                    {
                        tbutton.onButtonUp();
                    }
                }
				// Unlike the touch path, buttonUpTouched is set only when the matching press
				// fires. Otherwise the single GameSetting.buttonDownTouched is restored rather
				// than the per-finger list.
				if( tbutton != null ){ 
					if(GameSetting.HaveSameBtnDown(0) ){
						GameSetting.buttonUpTouched = tbutton;
						tbutton.onButtonUp();
					}else{
						GameSetting.buttonDownTouched.reinstate();
					}
				}else if(tbutton == null){
                    if (GameSetting.BtnsDownTouched.Count > 0)
                    {
                        foreach (Button _sameBtn in GameSetting.BtnsDownTouched)
                        {
                            // The Btn test uses Unity's object truth check, so destroyed buttons
                            // are skipped.
                            if (_sameBtn.ID == 0 && _sameBtn.Btn)
                            {
                                _sameBtn.Btn.reinstate();
                            }
                        }
                    }
                    
					Debug.Log("Toched Nothing");
				}
				
				
				// Because lastPosition still holds the press point, this is the whole drag from
				// press to release.
				if( touchMoveCb != null ) touchMoveCb( currentMousePos - lastPosition );
				if( touchReleaseCb != null )  touchReleaseCb();
				
				lastPosition = currentMousePos;
				// The mouse's button record is dropped after the callbacks, ready for the next
				// press.
				GameSetting.RemoveBtn(0);
			}else if(Input.GetMouseButton(0)){
				// Same quarter-step sampling as the touch path, taken from the press point rather
				// than the previous frame.
				List<Vector2> tMousePosList = new List<Vector2>();
				if(lastPosition != currentMousePos){
					tMousePosList.Add(lastPosition + (currentMousePos - lastPosition)/4);
					tMousePosList.Add(lastPosition + (currentMousePos - lastPosition)/2);
					tMousePosList.Add(lastPosition + (currentMousePos - lastPosition) * 3/4);
				}
				tMousePosList.Add(currentMousePos);
				foreach( Vector2 mousepos in tMousePosList){
					UIButton tbutton = checkCollision( mousepos );
					if( tbutton != null ){ 			
						tbutton.onButtonTouch();		
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Lifts the screen point to a Vector3 with depth 0 for the main overload.
	/// </summary>
	UIButton checkCollision( Vector2 pos ){
		Vector3 tPos = new Vector3(pos.x, pos.y, 0);
		return checkCollision( tPos );
	}
	UIButton checkCollision( Vector3 pos ){
		// The screen point at depth 0 is converted to world space through the main camera, and the
		// ray runs along world +Z, not along the camera's view direction.
		Vector3 p = Camera.mainCamera.ScreenToWorldPoint( pos );
		Ray ray = new Ray(p, Vector3.forward);
		RaycastHit hit = new RaycastHit();

		// Raycast reports only the nearest collider. If that object has no UIButton, the result is
		// null even when a button lies behind it.
		if(Physics.Raycast(ray, out hit) && hit.collider != null && hit.collider.gameObject != null)
		{
			UIButton tButton = hit.collider.gameObject.GetComponent<UIButton>();
			return tButton;
		}
		
		return null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app goes to the background; resuming does nothing.
        if (pauseStatus)
        {
            userData.saveData();
        }

    }

    void OnApplicationQuit()
    {
        userData.saveData();
    }

    /// <summary>
    /// Runs WF once after delayTime seconds, using a coroutine on this behaviour. WaitForSeconds
    /// counts scaled time, and the call is lost if this object is destroyed or deactivated first.
    /// </summary>
    public void CallWithDelay(WaitFunction WF , float delayTime)
    {
        StartCoroutine(Wait(delayTime, WF));
    }
    public IEnumerator Wait(float delayTime, WaitFunction WF)
    {
        yield return new WaitForSeconds(delayTime);
        WF();
    }
}
