using UnityEngine;

/// <summary>
/// The strip of race slides: slide s shows race s+1, which is scene s+2.
/// </summary>
public class SlideShow : MonoBehaviour {

	public static int currentSlide = 0;
	public static int nombre_de_slides = 6;
	public static int slideWidthPixel = 480;

	// The strip is laid out on the first slide, so the race picker opens there.
	void Start () {
		currentSlide = 0;
	}

	/// <summary>
	/// True when the race on the current slide is unlocked and, in the free version, free.
	/// </summary>
	public bool isAvailable () {
		return currentSlide <= PRESETS.unlockLevel && (!PRESETS.freeVersion || currentSlide < PRESETS.nombre_circuits_disponible_version_gratuite);
	}
}
