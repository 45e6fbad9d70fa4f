using UnityEngine;

/// <summary>
/// Play button of the race picker: a click or return opens the loader, the last scene, which loads
/// PRESETS.currentRace. Disabled, it is greyed and does nothing.
/// </summary>
public class ClickBouton_Play : MonoBehaviour {

	public Camera gui_cam;
	public bool actif = true;

	public void Enable () {
		actif = true;
		renderer.material.SetColor("_EmisColor", Color.white);
	}

	public void Disable () {
		actif = false;
		renderer.material.SetColor("_EmisColor", Color.grey);
	}

	void Update () {
		if(!actif) return;
		if(Input.GetKeyDown("return")){
			Application.LoadLevel(Application.levelCount - 1);
		}
		if(Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0)){
			Vector3 pointer = Input.touchCount>0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			RaycastHit hit;
			if(Physics.Raycast(gui_cam.ScreenPointToRay(pointer), out hit, Mathf.Infinity) && hit.collider.transform == transform){
				Application.LoadLevel(Application.levelCount - 1);
			}
		}
	}
}
