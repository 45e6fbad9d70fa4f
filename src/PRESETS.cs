/*
 * Holds game-wide static settings: the chosen dragonfly, the race scene to load and the unlock
 * level, each written to PlayerPrefs by its setter, plus free-version limits, a saved camera pose
 * and four name strings per dragonfly. Awake keeps the object across scene loads and restores the
 * three values from PlayerPrefs, so statics read before it runs are 0.
 */
using UnityEngine;
using System.Collections.Generic;
//Version gratuite

public class PRESETS : MonoBehaviour {
	public static bool freeVersion=false;
	public static int nombre_circuits_disponible_version_gratuite=1;

	public static int currentDF {
		get{return _currentDF;}
		set{_currentDF = value; PlayerPrefs.SetInt("currentDF",value);}
	}
	public static int currentRace {
		get{return _currentRace;}
		set{_currentRace = value; PlayerPrefs.SetInt("currentRace",value);}
	}
	public static int unlockLevel {
		get{return _unlockLevel;}
		set{_unlockLevel = value; PlayerPrefs.SetInt("unlockLevel",value);}
	}
	static int _currentDF=0, _currentRace=0, _unlockLevel=0;
	public static List<List<string>> dragonFlies = new List<List<string>>
	{
		new  List<string>{"dragonfly_body1","eye-texture_red","blur_wing","dragonfly_wing_yellow"},
		new List<string>{"body_blue","eye-texture_red","blur_wing_blue","dragonfly_wing_blue"},
		new List<string>{"body_mauve","eye-texture_red","blur_wing_rose","dragonfly_wing_rose"},
		new List<string>{"bodyNormal copy","eye-texture_red","blur_wing_blue","dragonfly_wing_blue"},
		new List<string>{"bodyRedBlue","eye-texture_red","blur_wing_red","dragonfly_wing_red"},
		new List<string>{"bodyRedJaune","eye-texture_red","blur_wing","dragonfly_wing_yellow"},
		new List<string>{"bodyVert","eye-texture_red","blur_wing_green","dragonfly_wing_vert"}
	};
	public static Vector3 camera_transform_position;
	public static Quaternion camera_transform_rotation;

	void Awake(){
		DontDestroyOnLoad(this);
		// Saved prefs are read back; a race with no best time saved yet gets 1000.
		currentDF = PlayerPrefs.GetInt("currentDF");
		// Assigning through the setters writes each loaded value straight back to PlayerPrefs; a
		// missing key reads as 0.
		currentRace = PlayerPrefs.GetInt("currentRace");
		unlockLevel = PlayerPrefs.GetInt("unlockLevel");

		PlayerPrefs.SetInt("race1",PlayerPrefs.GetInt("race1",1000));
		PlayerPrefs.SetInt("race2",PlayerPrefs.GetInt("race2",1000));
		PlayerPrefs.SetInt("race3",PlayerPrefs.GetInt("race3",1000));
		PlayerPrefs.SetInt("race4",PlayerPrefs.GetInt("race4",1000));
		PlayerPrefs.SetInt("race5",PlayerPrefs.GetInt("race5",1000));
		PlayerPrefs.SetInt("race6",PlayerPrefs.GetInt("race6",1000));
	}

	
}
