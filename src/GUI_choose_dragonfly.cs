using UnityEngine;

/// <summary>
/// Dragonfly picker, the script of scene 0 "Choose DragonFly": left and right choose
/// PRESETS.currentDF, return keeps the camera in PRESETS and opens the race picker.
/// </summary>
public class GUI_choose_dragonfly : MonoBehaviour {

	public Camera gui_cam;
	protected AudioSource woosh, waterDrop;
	protected bool gaucheTap, droiteTap;

	// Use this for initialization
	void Start () {
		woosh = GameObject.Find("Woosh").GetComponent<AudioSource>();
		waterDrop = GameObject.Find("Water drop").GetComponent<AudioSource>();
	}

	protected virtual void Update () {
		if(Input.GetKeyDown("left") && PRESETS.currentDF > 0){
			PRESETS.currentDF--;
			woosh.Play();
		}
		if(Input.GetKeyDown("right") && PRESETS.currentDF < PRESETS.dragonFlies.Count-1){
			PRESETS.currentDF++;
			woosh.Play();
		}
		if(Input.GetKeyDown("return")){
			// GUI_choose_race.Start puts the race picker's camera where this one is now.
			PRESETS.camera_transform_position = Camera.main.transform.position;
			PRESETS.camera_transform_rotation = Camera.main.transform.rotation;
			waterDrop.Play();
			Application.LoadLevel(1);
		}
	}
}
