using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

	public string inputstring=string.Empty;
	// Use this for initialization
	void Start () {
	iPhoneKeyboard.Open(string.Empty, iPhoneKeyboardType.Default, false, false, true, true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
	// TextField returns the edited text, which must be stored back on every OnGUI call or typing
	// is lost.
	inputstring=		GUI.TextField(new Rect(0, 0, 100, 100), inputstring);
	GUI.Label(new Rect(100, 100, 100, 100), inputstring);
	}
}
