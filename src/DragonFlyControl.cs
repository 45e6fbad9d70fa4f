using UnityEngine;

/// <summary>
/// A racer's dragonfly, child of its MegaShapeFollow: steering and boosts; the gamer's one also starts
/// the race and ends it at the end of the path, keeping the best time.
/// </summary>
public class DragonFlyControl : MonoBehaviour {

	public bool gamer;
	public int nombreBoosts = 3;
	public float dureeBoost = 2;
	public float vitesseLaterale = 3;
	public bool boost;
	public float tBoost;

	float sens;
	int boostsConsommes;
	bool arrive;
	MegaShapeFollow follow;
	GUI_race gui;

	// Use this for initialization
	void Start () {
		follow = transform.parent.GetComponent<MegaShapeFollow>();
		gui = FindObjectOfType<GUI_race>();
		if(gamer)
			gui.StartRace();
	}

	void Update () {
		transform.localPosition += new Vector3(sens * vitesseLaterale * Time.deltaTime, 0, 0);
		if(boost && Time.time - tBoost >= dureeBoost){
			boost = false;
			follow.speed /= 2;
		}
		if(gamer && !arrive && follow.Alpha >= 1){
			arrive = true;
			int secondes = (int)(Time.time - gui.StopRace());
			if(secondes < PlayerPrefs.GetInt(gui.raceq))
				PlayerPrefs.SetInt(gui.raceq, secondes);
		}
	}

	/// <summary>
	/// 1 steers left, -1 right, 0 straight.
	/// </summary>
	public void Turn (float direction) {
		sens = direction;
	}

	/// <summary>
	/// Doubles the speed for dureeBoost seconds, when no boost runs and some are left.
	/// </summary>
	public void Boost () {
		if(boost || boostsConsommes >= nombreBoosts) return;
		boost = true;
		tBoost = Time.time;
		boostsConsommes++;
		follow.speed *= 2;
	}

	public int GetNumBoostConsommes () {
		return boostsConsommes;
	}
}
