/*
 * Drives the race-selection screen: each frame it maps the visible slide to a race scene, turns
 * taps, clicks and arrow keys into slide changes, and glides the slideshow's ScreenPlacement
 * offset toward the chosen slide. Start looks up the slideshow, Play button, arrows, back button
 * and sounds, and restores a saved camera pose. The inherited gaucheTap and droiteTap flags keep
 * the glide running over several frames until it snaps into place.
 */
using UnityEngine;


public class GUI_choose_race : GUI_choose_dragonfly {
	
	private ScreenPlacement screenPlacement;
	private ClickBouton_Play bouton;
	private SlideShow slideshow;

	private GameObject back;
	private GameObject left;
	private GameObject right;

	// Use this for initialization
	void Start () {
		screenPlacement = FindObjectOfType<SlideShow>().GetComponent<ScreenPlacement>();
		bouton = FindObjectOfType<ClickBouton_Play>();
		slideshow = FindObjectOfType<SlideShow>();
		// Unset, these statics hold Vector3.zero and an all-zero quaternion, which does not equal
		// identity, so the position test is what skips the unset state.
		if(PRESETS.camera_transform_rotation != Quaternion.identity && PRESETS.camera_transform_position != Vector3.zero)
		{
			Camera.main.transform.position = PRESETS.camera_transform_position;
			Camera.main.transform.rotation = PRESETS.camera_transform_rotation;
		}

		back = GameObject.Find("BACK");
		woosh = GameObject.Find("Woosh").GetComponent<AudioSource>();
		waterDrop = GameObject.Find("Water drop").GetComponent<AudioSource>();

		left = GameObject.Find("LEFT");
		right = GameObject.Find("RIGHT");
	}
	
	protected override void Update () {

		// Written every frame, so PRESETS.currentRace always follows the visible slide and is
		// persisted by its setter: the race on slide s is scene s+2, after the two pickers.
		PRESETS.currentRace = SlideShow.currentSlide + 2;
		
		// Only the first frame of a touch or click counts, so one tap moves one slide.
		if(Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
		{
			Vector3 pointer = Input.touchCount>0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			Ray ray = gui_cam.ScreenPointToRay(pointer);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
				if(hit.collider.transform == left.transform){
					// No bounds check here; the arrows are hidden at the ends below.
					SlideShow.currentSlide--;
					gaucheTap = true;
					woosh.Play();
				}
				if(hit.collider.transform == right.transform){
					SlideShow.currentSlide++;
					droiteTap = true;
					woosh.Play();
				}
				if(hit.collider.transform == back.transform){
					back.renderer.material.SetTextureOffset("_node2",new Vector2(0,0));
					waterDrop.Play();
					Application.LoadLevel(0);
				}
			}
		}


		if(Input.GetKeyDown("left") && SlideShow.currentSlide > 0){
			SlideShow.currentSlide--;
			gaucheTap = true;
			woosh.Play();
		}
		if(Input.GetKeyDown("right") && SlideShow.currentSlide < SlideShow.nombre_de_slides -1){
			SlideShow.currentSlide++;
			droiteTap = true;
			woosh.Play();
		}
		
		// Hiding an arrow also takes its collider out of the raycast above, which keeps taps from
		// going past slide 0 or the last slide.
		if (SlideShow.currentSlide == 0) {
			left.SetActive(false);
		}
		else {
			left.SetActive(true);
		}
		
		if (SlideShow.currentSlide == SlideShow.nombre_de_slides -1) {
			right.SetActive(false);
		}
		else {
			right.SetActive(true);
		}
		
		if (gaucheTap){
			// Setting one flag clears the other, so only one glide branch runs and the latest
			// direction wins.
			droiteTap = false;
			// Each frame moves the offset deltaTime*5 of the way to -currentSlide*slideWidthPixel;
			// e.g. at 60 fps that is about 8% of the gap, so a move from 0 to slide 2 with a width
			// of 1000 starts at about -167 and eases toward -2000.
			screenPlacement.pixelOffset = Vector2.Lerp(screenPlacement.pixelOffset,new Vector2(-SlideShow.currentSlide * SlideShow.slideWidthPixel,0),Time.deltaTime * 5);
			if(!slideshow.isAvailable()){
				bouton.Disable();
			}
			else{
				bouton.Enable();
			}
			// Within 0.1 pixel the offset snaps exactly onto the target and the flag is cleared,
			// ending the glide.
			if((screenPlacement.pixelOffset - new Vector2(-SlideShow.currentSlide * SlideShow.slideWidthPixel,0)).magnitude<0.1f){
				screenPlacement.pixelOffset = new Vector2(-SlideShow.currentSlide * SlideShow.slideWidthPixel,0);
				gaucheTap = false;
			}
		}
		
		if (droiteTap){
			gaucheTap = false;
			screenPlacement.pixelOffset = Vector2.Lerp(screenPlacement.pixelOffset,new Vector2(-SlideShow.currentSlide * SlideShow.slideWidthPixel,0),Time.deltaTime * 5);
			if(!slideshow.isAvailable()){
				bouton.Disable();
			}
			else{
				bouton.Enable();
			}
			if((screenPlacement.pixelOffset - new Vector2(-SlideShow.currentSlide * SlideShow.slideWidthPixel,0)).magnitude<0.1f){
				screenPlacement.pixelOffset = new Vector2(-SlideShow.currentSlide * SlideShow.slideWidthPixel,0);
				droiteTap = false;
			}
		}
	}
	
	void OnGUI () {
	}
}
