using UnityEngine;


/// <summary>
/// Empty stage placeholder.
/// </summary>
public class TitleStage_Arcade : StageBase {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
