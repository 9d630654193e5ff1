/*
 * Base component for UI objects that runs several independent timed effects: shake, fade, delayed
 * callback, scale, glow, move, spin and rotate-to-angle. Each start method stores start and target
 * values and raises a flag. Update then advances every active effect by Time.deltaTime,
 * interpolating linearly and snapping to the target once its timer passes the duration. Alpha
 * changes reach the tk2d sprites and text meshes in the object's children, while scale, position
 * and rotation act on its own transform. Subclasses overriding Start or Update call the base
 * version so the effects keep running.
 */
using UnityEngine;
using System.Collections;

public class UIBase : MonoBehaviour {
    public delegate void WaitFunction();
	public delegate void delayDelegate(UIBase ui);

	delayDelegate delayCb;

	bool fading = false;
	float fadeTimer = 0;
	float fadeTime = 0;
	float targetAlpha = 1;
	float oriAlpha = 1;

	bool delaying = false;
	float delayTimer = 0;
	float delayTime = 0;

	protected bool scaling = false;
	float scaleTimer = 0;
	float scaleTime = 0;
	Vector3 targetScale;
	Vector3 oriScale;

	protected bool pingPongScaling = false;
	float pingPongScalingTimer = 0;
	float pingPongScalingTime = 0;

	bool pingPongGlowing = false;
	float pingPongGlowTimer = 0;
	float pingPongGlowSpeed = 0;

	bool transfering = false;
	float transferTimer = 0;
	float transferTime = 0;
	Vector3 targetPosition;
	Vector3 oriPosition;

	bool rotating = false;
	float rotateSpeed = 0;
	float nowAngle = 0;

	bool shaking = false;
	float shakeTime = 0;
	float shakeTimer = 0;
	float shakeSpeed = 0;
	Vector3 shakeOffset = Vector3.zero;
	
	bool rotatingToTarget = false;
	float rotatingTarget = 0;
	float rotatingTimer = 0;
	float rotatingTime = 0;

	//change transform position to create shake animation.
	public void shake ( Vector3 offset, float speed, float time ) {
		// The rest position is captured only when no shake is running, so restarting a shake keeps
		// the first rest point. oriPosition is also written by smoothTransfer.
		if ( shaking == false ) {
			oriPosition = transform.position;
		}

		shaking = true;
		shakeOffset = offset;
		shakeSpeed = speed;
		shakeTime = time;
		shakeTimer = 0;
	}

	//fade alpha value
	public void fade( float ori, float target, float time = 1f ){
		fadeTimer = 0;
		fadeTime = time;
		fading = true;
		oriAlpha = ori;
		targetAlpha = target;
		// A fade stops any glow, and pingPongGlow stops any fade, so only one of them sets alpha
		// at a time.
		pingPongGlowing = false;

		setAlpha (oriAlpha);
	}

	//call callback
	public void setDelay( delayDelegate func, float time ) {
		delayTimer = 0;
		delayTime = time;
		delaying = true;
		delayCb = func;
	}

	//fade ping pong way indefinitely
	public void pingPongGlow( float speed ){
		// The timer is kept when a glow is already running, so a call that only changes speed does
		// not restart the pulse.
		if ( pingPongGlowing == false ) {
			pingPongGlowTimer = 0;
			pingPongGlowing = true;
		}

		pingPongGlowSpeed = speed;

		fading = false;
	}

	public bool isPingPoneGlowing {
		get {
			return pingPongGlowing;
		}
	}

	public void smoothScale ( Vector3 target, float time ) {
		smoothScale( transform.localScale, target, time );
	}
	
	//transform size
	public void smoothScale ( Vector3 ori, Vector3 target, float time ) {
		scaleTimer = 0;
		scaleTime = time;
		scaling = true;
		oriScale = ori;
		targetScale = target;
		
		setScale ( ori );
	}

	//transform size indefinitely
	public void pingPongScale( Vector3 target, float speed ) {
		if ( pingPongScaling == false ) {
			pingPongScalingTimer = 0;
			pingPongScaling = true;
		}
	}

	public void smoothTransfer( Vector3 target, float time ) {
		smoothTransfer( transform.position, target, time );
	}
	
	//transform position
	public void smoothTransfer( Vector3 ori, Vector3 target, float time ) {
		transferTimer = 0;
		transferTime = time;
		transfering = true;
		oriPosition = ori;
		targetPosition = target;
		
		setPosition ( ori );
	}

	public void smoothRotate( float ori, float target, float time ) {
		rotatingTimer = 0;
		rotatingTime = time;
		rotatingToTarget = true;
		nowAngle = ori;
		rotatingTarget = target;
		
		setRotation ( ori );
	}

	public void smoothRotate( float target, float time ) {
		rotatingTimer = 0;
		rotatingTime = time;
		rotatingToTarget = true;
		nowAngle = 0;
		rotatingTarget = target;
		
		setRotation ( 0 );
	}
	
	//rotate indefinitely
	public void startRotate( float speed ) {
		nowAngle = 0;
		rotating = true;
		rotateSpeed = speed;
	}

	public void stopRotate() {
		rotating = false;
	}
	
	public void hide () {
		fading = false;
		pingPongGlowing = false;
		
		setAlpha ( 0 );
	}
	
	public void show () {
		fading = false;
		pingPongGlowing = false;
		
		setAlpha ( 1 );
	}
	
	public virtual void Start () {
	
	}

	public virtual void Update () {
		float deltaT = Time.deltaTime;

		if ( shaking ) {
			// A negative shakeTime never ends on its own. PingPong minus 0.5 swings between -0.5
			// and 0.5, so the object moves up to half the offset either side of its rest position.
			// At speed 2, one full back-and-forth takes 1 second.
			if ( shakeTime < 0 || shakeTimer <= shakeTime ) {
				float val = shakeTimer * shakeSpeed;
				float speed = Mathf.PingPong ( val, 1 );
				speed -= 0.5f;
				
				Vector3 targetPosition = shakeOffset * speed;
			
				setPosition ( oriPosition + targetPosition );
			}
			else {
				setPosition ( oriPosition );
				
				shaking = false;
			}

			shakeTimer += deltaT;
		}

		if ( fading ) {
			if ( fadeTimer <= fadeTime ) {
				float val = 0;
				// A zero duration leaves val at 0 on the first frame; on the next frame the timer
				// is past 0 and the target alpha is set.
				if ( fadeTime != 0 ) {
					val = fadeTimer / fadeTime;
				}
				float alpha = Mathf.Lerp ( oriAlpha, targetAlpha, val );
				
				setAlpha ( alpha );
			}
			else {
				setAlpha ( targetAlpha );
				
				fading = false;
			}

			fadeTimer += deltaT;
		}

		if ( delaying ) {
			// The callback runs on the first frame the timer exceeds delayTime. delaying is
			// cleared before the call, so the callback may start a new delay.
			if ( delayTimer <= delayTime ) {
				//do nothing
			}
			else {
				delaying = false;
				
				if ( delayCb != null ) {
					delayCb(this);
				}
			}

			delayTimer += deltaT;
		}

		if ( scaling ) {
			if ( scaleTimer <= scaleTime ) {
				float val = 0;
				if ( scaleTime != 0 ) {
					val = scaleTimer / scaleTime;
				}
				
				Vector3 v3Scale = Vector3.Lerp ( oriScale, targetScale, val );
				setScale ( v3Scale );
			}
			else {
				setScale ( targetScale );
				
				scaling = false;
			}

			scaleTimer += deltaT;
		}

		if ( pingPongGlowing ) {
			// Alpha bounces between 0 and 1; with speed 0.5, each rise or fall takes 2 seconds.
			pingPongGlowTimer += deltaT * pingPongGlowSpeed;
			
			float glow = Mathf.PingPong ( pingPongGlowTimer, 1 );
			setAlpha ( glow );
		}

		if ( transfering ) {
			if ( transferTimer <= transferTime ) {
				float val = 0;
				if ( transferTime != 0 ) {
					val = transferTimer / transferTime;
				}
				
				Vector3 position = Vector3.Lerp ( oriPosition, targetPosition, val );
				setPosition ( position );
			}
			else {
				setPosition ( targetPosition );
				
				transfering = false;
			}

			transferTimer += deltaT;
		}

		if ( rotating ) {
			//linear turn like a windmill
			nowAngle += deltaT * rotateSpeed;

			setRotation ( nowAngle );
		}

		// Interpolates from the angle stored at start. Setting rotating to false below ends any
		// spin from startRotate while this runs, and this block's setRotation comes after the
		// spin's on the same frame.
		if ( rotatingToTarget ) {
			if ( rotatingTimer <= rotatingTime ) {
				float val = 0;
				if ( rotatingTime != 0 ) {
					val = rotatingTimer / rotatingTime;
				}
				
				float angle = Mathf.Lerp ( nowAngle, rotatingTarget, val );
				setRotation ( angle );
			}
			else {
				setRotation ( rotatingTarget );
				rotatingToTarget = false;
			}

			rotatingTimer += deltaT;
			rotating = false;
		}
	}

	public tk2dBaseSprite sprite {
		get {
			return gameObject.GetComponent<tk2dBaseSprite>();
		}
	}

	public tk2dTextMesh textMesh {
		get {
			return gameObject.GetComponent<tk2dTextMesh>();
		}
	}

	public void setAlpha( float alpha ){
        //Change alpha value of all sprite inside this object
		tk2dBaseSprite[] s = gameObject.GetComponentsInChildren<tk2dBaseSprite>();
		foreach ( tk2dBaseSprite sp in s ) {
            sp.color = CommonFunc.getColorWithAlphaChange(sp.color, alpha);
        }

        //Change alpha value of all textMesh inside this object
		tk2dTextMesh[] t = gameObject.GetComponentsInChildren<tk2dTextMesh>();
        foreach (tk2dTextMesh f in t)
        {
			f.color = CommonFunc.getColorWithAlphaChange(f.color, alpha);
			f.color2 = CommonFunc.getColorWithAlphaChange(f.color2, alpha);
			// Commit applies the changed colors to the tk2d text mesh.
			f.Commit ();
        }
	}
	
	//change sprite size
	public void setUIScale( Vector3 target ) {
		sprite.scale = target;
	}

	//change transform size
	public void setScale ( Vector3 target ) {
		transform.localScale = target;
	}

    public void setScale(float Scale)
    {
        transform.localScale = Vector3.one * Scale;
    }

	public void setRotation ( float angle ) {
		transform.localRotation = Quaternion.AngleAxis ( angle , Vector3.forward );
	}

	public void setPosition ( Vector3 target ) {
		transform.position = target;
	}

    public void FadeOutNScale()
    {
        smoothScale(Vector3.one * 1.3f, 0.4f);
        fade(1, 0, 0.4f);
    }

    public void FadeOutNScale(float Origin,float TargetScale = 1.3f, float FadeTime = 0.4f)
    {
        // The scale snaps to Origin first, then grows to TargetScale while alpha falls from 1 to 0
        // over the same FadeTime.
        setScale(Origin); 
        
        smoothScale(Vector3.one * TargetScale, FadeTime);
        fade(1, 0, FadeTime);
    }

    public void Blink(float times = 4, float period = 0.1f)
    {
        // Example with times 4 and period 0.1: show at 0, hide at 0.1, show at 0.2, and so on to a
        // hide at 0.7, so the object ends hidden.
        for (int i = 0; i < times * 2; i++)
        {
            if(i%2==0)
                CallWithDelay(show, period * i);
            else
                CallWithDelay(hide, period * i);
        }
    }

    public void CallWithDelay(WaitFunction WF, float delayTime)
    {
        // Runs as a coroutine on this component, so the call is lost if the object is deactivated
        // or destroyed first.
        StartCoroutine(Wait(delayTime, WF));
    }
    public IEnumerator Wait(float delayTime, WaitFunction WF)
    {
        yield return new WaitForSeconds(delayTime);
        WF();
    }
}
