using UnityEngine;

/// <summary>
/// The "Popup Pause" opened by GUI_race.Pause: time stands still until return or a click resumes the
/// race.
/// </summary>
public class Popup_Pause : MonoBehaviour {

	void Start () {
		Time.timeScale = 0;
	}

	void Update () {
		if(Input.GetKeyDown("return") || Input.GetMouseButtonDown(0) || Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began){
			FindObjectOfType<GUI_race>().UnPause();
		}
	}
}
