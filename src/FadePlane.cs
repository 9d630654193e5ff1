/*
 * Persistent full-screen fade overlay: Start sizes it from the screen aspect (720/1280 gives
 * 0.5825) and sets the static references that FadeIn and FadeOut need, which fade 0→1 or 1→0 over
 * the given seconds.
 */
using UnityEngine;

public class FadePlane : MonoBehaviour {

    static public UIBase UI;
    static public FadePlane FP;

    void Start()
    {
        GameSetting.DesktopScale = (float)Screen.height / (float)Screen.width + 0.02f;
        Debug.Log(GameSetting.DesktopScale);
        FP = GetComponent<FadePlane>();
        UI = GetComponent<UIBase>();
        DontDestroyOnLoad(gameObject);
        UI.setScale(GameSetting.DesktopScale);
    }

    static public FadePlane Instance()
    {
        return FP;
    }

    static public void FadeIn(float time = 1)
    {
        UI.fade(0, 1, time);
    }

    static public void FadeOut(float time = 1)
    {
        UI.fade(1, 0, time);
    }

    void Update()
    {
    }
}
