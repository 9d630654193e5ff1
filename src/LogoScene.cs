/*
 * Fades the logo in over two seconds and then out over two more, then loads a scene: scene 3 the
 * first time, after which EndTutorial is set to 1, and scene 1 on every later run.
 */
using UnityEngine;

public class LogoScene : MonoBehaviour {
	public GUITexture Logo;
    void Start()
    {
        // iTween calls FadeOutLogo on this object by name once the fade completes.
        iTween.FadeTo(Logo.gameObject, iTween.Hash("alpha", 1, "time", 2,
            "oncompletetarget", gameObject, "oncomplete", "FadeOutLogo"));
        
    }

    void FadeOutLogo()
    {
        iTween.FadeTo(Logo.gameObject, iTween.Hash("alpha", 0, "time", 2,
        "oncompletetarget", gameObject, "oncomplete", "GotoNextScene"));
  
    }
	// Update is called once per frame
	void Update () {
	
	}

    void GotoNextScene()
    {

        // If is first gamePlay
        if (PlayerPrefs.GetInt("EndTutorial", 0) == 0)
        {
            Application.LoadLevel(3);
            PlayerPrefs.SetInt("EndTutorial", 1);
        }
        
        // Or not you goto titleScreen
        else
        {
            Application.LoadLevel(1);
        }
    }
}
