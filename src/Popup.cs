/*
 * Shows a yes/no popup that slides up from below the screen to its centre and sends the player to
 * another scene. Start finds the buttons by lowercased child name and keeps the no button's
 * texture as the off state; a no button is required, a yes button optional. Each frame, arrow and
 * return keys or a first touch or click on a button load a scene, and a pressed button shows
 * texture_bouton_on until ResetTexture restores it a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Popup : MonoBehaviour {

	protected GUITexture yes, no;
	public Texture2D texture_bouton_on;
	protected Texture texture_bouton_off;
	protected bool clicked = false;
	
	// Use this for initialization
	protected virtual void Start () {
		GUITexture[] guitextures = GetComponentsInChildren<GUITexture>();
		foreach (GUITexture gt in guitextures) {
			if(gt.name.ToLower()=="yes background")
				yes = gt;
			else if (gt.name.ToLower()=="no background")
				no = gt;
		}
		texture_bouton_off = no.texture;
		transform.localPosition = new Vector3(0.5f,-1,0);
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyUp("left")){
			Application.LoadLevel("Choose DragonFly");
		}
		
		if(Input.GetKeyUp("right")){
			Application.LoadLevel(PRESETS.currentRace);
		}

		if(Input.GetKeyDown("return")){
			Application.LoadLevel("Choose DragonFly");
		}

		if(Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0)){
			Vector3 pointer = Input.touchCount>0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			if(yes!=null){
				if(yes.HitTest(pointer)){
					// clicked is never reset in this class, so only the first press on either
					// button loads a scene.
					if(!clicked){
						clicked = true;
						yes.texture = texture_bouton_on;
						Application.LoadLevel(Application.levelCount - 1);
					}
				}
			}
			if(no.HitTest(pointer)){
				if(!clicked){
					clicked = true;
					no.texture = texture_bouton_on;
					// No resets currentRace to 0 before loading the last scene; yes keeps it.
					PRESETS.currentRace = 0;
					Application.LoadLevel(Application.levelCount - 1);
				}
			}
			
		}
		

		transform.localPosition = Vector3.Lerp(transform.localPosition,new Vector3(0.5f,0.5f,0),Time.deltaTime *2.5f);
		if(yes != null){
			if(yes.texture != texture_bouton_off || no.texture != texture_bouton_off){
				StartCoroutine(ResetTexture());
			}
		}
		else if(no.texture != texture_bouton_off){
			StartCoroutine(ResetTexture());
		}
		
	}

	protected IEnumerator ResetTexture() {
		 yield return new WaitForSeconds(1);
		if(yes != null){
			yes.texture = texture_bouton_off;
		}
		no.texture = texture_bouton_off;
	}
}
