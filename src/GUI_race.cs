/*
 * Runs the in-race HUD and input: it steers and boosts the player's DragonFlyControl from touch,
 * mouse, keyboard and joystick, and shows rank, elapsed time and best time. Start collects the
 * racers, clones the boost icons and looks up the boost and pause buttons. StartRace sets the
 * clock; StopRace sets ended, which stops Update and switches OnGUI from updating the HUD to
 * hiding the controls and fading to black. When the fade completes, OnGUI picks a result popup and
 * may advance PRESETS.currentRace and unlockLevel. Pause and UnPause toggle pauseMode, which holds
 * steering at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_race : MonoBehaviour {
	public Transform left, right;
	Transform boostBouton, pause;
	public Camera gui_cam;
	public DragonFlyControl control;
	public GUIText GUIText_position,GUIText_temps;
	public GUITexture black;
	public GUIText GUIText_BestTime;
	public AudioSource validBoost;
	float T0;
	int nombre_joueurs; //dragonfly + concurents
	List<KeyValuePair<string,MegaShapeFollow>> listeJoueurs;
	public bool race_started=false;
	bool won=false;

	public string raceq;
	public int num1b = 0;
	public int num2b = 0;
	public int num3b = 0;
	public int num4b = 0;
	public int num5b = 0;
	public int num6b = 0;

	float iter_boost = 1;
	float itemLerpBlack = 0;
	bool loadingTransition = false;
	bool ended = false;
	int position = 0;
	bool gaucheTap;
	bool droiteTap;

	bool pauseMode;
	GameObject pausePopup;
	
	// Use this for initialization
	void Start () {
		black.color = new Vector4(0,0,0,0);
		MegaShapeFollow[] mshapesF = (MegaShapeFollow[])FindObjectsOfType(typeof(MegaShapeFollow));
		listeJoueurs = new List<KeyValuePair<string, MegaShapeFollow>>();
		foreach (MegaShapeFollow mshape in mshapesF) {
			DragonFlyControl dfc;
			// Followers with no DragonFlyControl below them, or whose lookup throws, are left out
			// of the ranking and the count.
			try{
				dfc = mshape.GetComponentInChildren<DragonFlyControl>();
			}
			catch(System.Exception){
				continue;
			}
			if(dfc == null)
				continue;
			if (dfc.gamer)
				listeJoueurs.Add(new KeyValuePair<string, MegaShapeFollow>("gamer",mshape));
			else 
				listeJoueurs.Add(new KeyValuePair<string, MegaShapeFollow>("competitor",mshape));
		}
		nombre_joueurs = listeJoueurs.Count;
		
		//Instantiate boost : 
		GameObject boost_ref = GameObject.Find("Boost_ref"), boost_idle_ref = GameObject.Find("Boost_idle_ref");
		Bounds ref_bounds = boost_ref.collider.bounds;
		
		// Shows the saved best for race1 to race6; any other raceq leaves the text untouched.
		// PRESETS.Awake stores 1000 for races with no saved best.
		if(raceq=="race1")
		{
			GUIText_BestTime.text = "best 1 - "+ PlayerPrefs.GetInt("race1");
		}
		if(raceq=="race2")
		{
			GUIText_BestTime.text = "best 2 - "+ PlayerPrefs.GetInt("race2");
		}
		if(raceq=="race3")
		{
			GUIText_BestTime.text = "best 3 - "+ PlayerPrefs.GetInt("race3");
		}
		if(raceq=="race4")
		{
			GUIText_BestTime.text = "best 4 - "+ PlayerPrefs.GetInt("race4");
		}
		if(raceq=="race5")
		{
			GUIText_BestTime.text = "best 5 - "+ PlayerPrefs.GetInt("race5");
		}
		if(raceq=="race6")
		{
			GUIText_BestTime.text = "best 6 - "+ PlayerPrefs.GetInt("race6");
		}

		float dist_interboost = 0;
		// Centres the row of icons on the reference: e.g. 3 boosts of depth 1 give xdebut =
		// -(3+0)*0.5+0.5 = -1, so the icons sit at x -1, 0 and 1.
		float xdebut = -(control.nombreBoosts*ref_bounds.size.z+(control.nombreBoosts-1)*dist_interboost)*0.5f+ref_bounds.size.z*0.5f;
		for(int i=0; i<control.nombreBoosts; i++){
			GameObject boost = Instantiate(boost_ref) as GameObject;
			GameObject boost_idle = Instantiate(boost_idle_ref) as GameObject;
			//Make boost dependant from boost reference (align on same spline and same U):
			boost.transform.parent = boost_ref.transform.parent;
			boost.name = "boost"+i;
			boost.transform.position = boost_ref.transform.position;
			boost.transform.rotation = boost_ref.transform.rotation;
			// Clones are named boost0, boost1 and so on, which Update relies on to find the icon
			// being drained; local z is 1 here and 2 for the idle copy.
			boost.transform.localPosition = new Vector3(xdebut+i*(ref_bounds.size.z+dist_interboost),boost.transform.localPosition.y,1);
			//Make boost_idle dependant from boost_idle reference (align on same spline and same U):
			boost_idle.transform.parent = boost_idle_ref.transform.parent;
			boost_idle.transform.position = boost_idle_ref.transform.position;
			boost_idle.transform.rotation = boost_idle_ref.transform.rotation;
			boost_idle.transform.localPosition = new Vector3(boost.transform.localPosition.x,boost.transform.localPosition.y,2);
		}
		//Disable references :
		boost_ref.SetActive(false);
		// Both references are hidden only after cloning, since a clone of an inactive object would
		// start inactive too.
		boost_idle_ref.SetActive(false);
		
		boostBouton = GameObject.Find("BOOST BOUTON").transform;
		pause = GameObject.Find("PAUSE").transform;

	}

	void OnGUI(){
		// Nothing is drawn once the fade has finished or while time is stopped.
		if(loadingTransition || Time.timeScale==0) return;

		if(left==null || right==null || GUIText_position==null || GUIText_temps==null || GUIText_BestTime==null) return;

		GUIText_position.pixelOffset = new Vector2(Screen.width*0.5f - 20,Screen.height*0.5f - 20);
		GUIText_temps.pixelOffset = new Vector2(-Screen.width*0.5f + 20,Screen.height*0.5f - 20);
		GUIText_BestTime.pixelOffset = new Vector2(-Screen.width*0.5f + 20,Screen.height*0.5f - 80);


		if(!ended){
			GUIText_position.text = checkPosition();
			GUIText_temps.text = checkTime();
		}
		else{
			left.gameObject.SetActive(false);
			right.gameObject.SetActive(false);
			// Once these objects are inactive GameObject.Find no longer returns them, so on later
			// frames the null access throws and is caught here.
			try{
				GameObject.Find("BOOST BOUTON").SetActive(false);
				GameObject.Find("PAUSE").SetActive(false);
				GameObject.Find("Boosts").SetActive(false);
			}
			catch(System.Exception){}
			// Rank comes from the last checkPosition call before the race ended.
			won = position==1;
			
			black.gameObject.SetActive(true);
			black.pixelInset = new Rect(-Screen.width*0.5f,-Screen.height*0.5f,Screen.width,Screen.height);
			black.color = Vector4.Lerp(new Vector4(0,0,0,0),new Vector4(0,0,0,1),itemLerpBlack);
			// t climbs 0.002 per OnGUI call, which can run several times a frame; Lerp clamps t at
			// 1, so alpha reaches exactly 1 after about 500 calls.
			itemLerpBlack += 0.002f;
			if(black.color.a == 1){
				// From now on OnGUI returns early, so the popup is created once.
				loadingTransition = true;
				AI_competitor[] ais = (AI_competitor[])FindObjectsOfType (typeof(AI_competitor));
				foreach (AI_competitor item in ais) {
					item.gameObject.SetActive(false);
				}
				Debug.Log ("TRANSITION !");
				// Race scenes start at index 2, so loadedLevel-1 is the race number; with one free
				// circuit, the free version shows the promo after scene 2.
				if(PRESETS.freeVersion && PRESETS.nombre_circuits_disponible_version_gratuite==Application.loadedLevel-1){
					Instantiate(Resources.Load("Popup PromoFullVersion"));
				}
				else if(!PRESETS.freeVersion){
					if(won){
						if(Application.loadedLevel==Application.levelCount-2) {
							PRESETS.currentRace = 0;
							Instantiate (Resources.Load("Popup End"));
						}
						else if (PRESETS.unlockLevel<Application.loadedLevel-1){
							PRESETS.unlockLevel+=1;
							PRESETS.currentRace = Application.loadedLevel+1;
							Instantiate (Resources.Load("Popup Congratulations"));
						}
						else {
							PRESETS.currentRace = Application.loadedLevel+1;
							Instantiate (Resources.Load("Popup"));
						}
					}
					else {
						Instantiate (Resources.Load("Popup Lost"));
					}
				}
				else {
					// The free version below its limit moves on to the next scene, win or lose.
					PRESETS.currentRace = Application.loadedLevel+1;
					Instantiate (Resources.Load("Popup"));
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(ended) return;
		// While paused, steering is forced to zero each frame and no other input is read.
		if(pauseMode){
			control.Turn(0);
			return;
		}
		gaucheTap = false;
		droiteTap = false;
		// GetMouseButton and any held touch repeat every frame, so steering continues while held;
		// Turn(0) comes on touch end or mouse release.
		if(Input.touchCount>0 || Input.GetMouseButton(0)){
			Vector3 pointer = Input.touchCount>0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			Ray ray = gui_cam.ScreenPointToRay(pointer);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
				if(hit.collider.transform == left.transform){
					gaucheTap = true;
					// Turn(1) steers left and Turn(-1) right, matching the arrow keys and joystick
					// buttons below.
					control.Turn(1);
				}
				 if(hit.collider.transform == right.transform){
					 droiteTap = true;
					control.Turn(-1);
				 }
				if(hit.collider.transform == boostBouton.transform){
					control.Turn(0);
					iter_boost = 1;
					control.Boost();
				}
				if(hit.collider.transform == pause.transform){
					Pause();
				}

			}
			
			if(Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Ended){control.Turn(0);}
		}
		if(Input.GetMouseButtonUp(0)){control.Turn(0);}
		if(Input.GetKeyDown(KeyCode.Space)){
			control.Boost();
			iter_boost=0;
			control.Turn(0);
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton0)||Input.GetKeyDown(KeyCode.JoystickButton1)||Input.GetKeyDown(KeyCode.JoystickButton2)){
			control.Boost();
			iter_boost=0;
			control.Turn(0);
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton6)||Input.GetKeyDown(KeyCode.JoystickButton4)){
			gaucheTap = true;
			control.Turn(1);
		}
		if(Input.GetKeyDown(KeyCode.JoystickButton7)||Input.GetKeyDown(KeyCode.JoystickButton5)){
			droiteTap = true;
			control.Turn(-1);
		}
		if(Input.GetKeyUp(KeyCode.JoystickButton6)||Input.GetKeyUp(KeyCode.JoystickButton4)){
			gaucheTap = false;
			control.Turn(0);
		}
		if(Input.GetKeyUp(KeyCode.JoystickButton7)||Input.GetKeyUp(KeyCode.JoystickButton5)){
			droiteTap = false;
			control.Turn(0);
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			gaucheTap = true;
			control.Turn(1);
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)){
			droiteTap = true;
			control.Turn(-1);
		}
		if(Input.GetKeyUp(KeyCode.LeftArrow)){
			gaucheTap = false;
			control.Turn(0);
		}
		if(Input.GetKeyUp(KeyCode.RightArrow)){
			droiteTap = false;
			control.Turn(0);
		}
		if(Input.GetKeyDown(KeyCode.Return)){
			Pause();
		}
		if(!control.boost){
			left.renderer.material.SetColor("_EmisColor",Color.Lerp(left.renderer.material.GetColor("_EmisColor"),Color.white,Time.deltaTime *10));
			right.renderer.material.SetColor("_EmisColor",Color.Lerp(right.renderer.material.GetColor("_EmisColor"),Color.white,Time.deltaTime *10));
		}
		else{
			left.renderer.material.SetColor("_EmisColor",Color.Lerp(left.renderer.material.GetColor("_EmisColor"),Color.red,Time.deltaTime *10));
			right.renderer.material.SetColor("_EmisColor",Color.Lerp(right.renderer.material.GetColor("_EmisColor"),Color.red,Time.deltaTime *10));
			// Drains the icon as the boost runs: e.g. with dureeBoost 2 and 0.5 s since tBoost,
			// iter_boost is 1-0.25 = 0.75.
			iter_boost = 1 - (Time.time-control.tBoost)/control.dureeBoost;
			// With n boosts consumed, the icon drained is boost(n-1), one of the clones named in
			// Start.
			GameObject.Find("boost"+(control.GetNumBoostConsommes()-1)).renderer.material.SetFloat("_mask",iter_boost);
		}
	}
	
	public void StartRace()
	{
		race_started = true;
		T0 = Time.time;
	}

	public float StopRace()
	{
		ended = true;
		// Returns the start time T0, not the elapsed time.
		return T0;
	}

	string checkPosition(){
		listeJoueurs.Sort(delegate (KeyValuePair<string, MegaShapeFollow> firstPair, KeyValuePair<string, MegaShapeFollow> nextPair)
		                  {
			// Sorts by Alpha, highest first, so index 0 holds the leader.
			return nextPair.Value.Alpha.CompareTo(firstPair.Value.Alpha);
		});
		 for(int i=0;i<listeJoueurs.Count;i++){
			if(listeJoueurs[i].Key == "gamer"){
				// E.g. Alpha 0.6, 0.4 for the gamer and 0.3 puts the gamer second, giving position
				// 2 and "2/3".
				position = i+1;
				return ""+(i+1)+"/"+nombre_joueurs;
			}
		}
		// Empty when no racer is flagged gamer; position then keeps its last value.
		return string.Empty;
	}
	
	string checkTime(){
		if(race_started){
			return Truncate(Time.time-T0,2).ToString();
		}
		else
			return string.Empty;
	}

	public static float Truncate(float value, int digits){
		double mult = System.Math.Pow(10.0, digits);
		// Cuts toward zero rather than rounding: 12.3456 with 2 digits gives 1234.56, truncated to
		// 1234, then 12.34.
		double result = System.Math.Truncate( mult * value) / mult;
		return (float) result;
	}


	void Pause(){
		pauseMode = true;
		pause.renderer.material.SetColor("_EmisColor",Color.red);
		// The popup is parented to the GUI camera; this method leaves Time.timeScale alone, while
		// UnPause sets it back to 1.
		pausePopup = Instantiate(Resources.Load("Popup Pause",typeof(GameObject))) as GameObject;
		pausePopup.transform.parent = gui_cam.transform;
		Debug.Log ("**********************  PAUSE  *************************");
	}

	public void UnPause(){
		pauseMode = false;
		pause.renderer.material.SetColor("_EmisColor",Color.white);
		Time.timeScale = 1;
		Destroy(pausePopup);
		Debug.Log ("**********************  UNPAUSE  *************************");
	}
}
