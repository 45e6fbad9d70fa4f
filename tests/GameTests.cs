/*
 * Runs the game through the same text commands as the console start, checking scenes, PRESETS
 * fields, HUD texts and popups after each step. The constructor resets the free version flag and
 * PlayerPrefs and relaunches, so every test starts on the dragonfly picker. Race opens a race
 * through the loader as the game does, and Finish builds on it by boosting and then waiting out
 * the race. Fields such as unlockLevel and currentRace are not reset here, so a test that needs
 * them sets them itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	public GameTests () {
		PRESETS.freeVersion = false;
		PlayerPrefs.DeleteAll();
		Host.Launch();
	}

	static void Play (params string[] commands) {
		// The command is the failure message, so a rejected command names itself.
		foreach (var c in commands) Assert.True(Host.Run(c), c);
	}

	static string Scene => Engine.scenes[Application.loadedLevel].name;
	static string Text (string name) => GameObject.Find(name).GetComponent<GUIText>().text;
	static string[] Popups () => Engine.objects.Where(g => g.name.StartsWith("Popup")).Select(g => g.name).ToArray();

	// Through the loader, as the race picker and the popups open a race.
	static GUI_race Race (int k) {
		// Race k is scene k + 1, e.g. race 1 is scene 2.
		PRESETS.currentRace = k + 1;
		Application.LoadLevel(Application.levelCount - 1);
		// The first frame ends by building the loader, and the second lets the loader's own load
		// request take effect.
		Play("wait 2");
		Assert.Equal("Race " + k, Scene);
		return Object.FindObjectOfType<GUI_race>();
	}

	// Boosts as often as asked, then waits for the end popup.
	static GUI_race Finish (int k, int boosts) {
		var hud = Race(k);
		// 100 frames are 2 s, the boost duration, so each boost has ended before the next one is
		// asked for.
		for (int i = 0; i < boosts; i++) Play("key space", "wait 100");
		Play("wait 1200");
		return hud;
	}

	[Fact]
	public void DragonflyPickerChoosesWithinTheListAndOpensTheRacePickerWithItsCamera () {
		var camera = Camera.main.transform;
		float distance = camera.position.magnitude;
		Play("key left");
		Assert.Equal(0, PRESETS.currentDF);
		for (int i = 0; i < 8; i++) Play("key right");
		Assert.Equal(PRESETS.dragonFlies.Count - 1, PRESETS.currentDF);
		Play("wait 100");
		// Orbiting keeps the camera's distance from the origin to three decimal places.
		Assert.Equal(distance, camera.position.magnitude, 3);
		var orbited = camera.position;
		Assert.True((orbited - new Vector3(0, 2, -10)).magnitude > 0.1f);
		Play("key return");
		Assert.Equal("Choose Race", Scene);
		Assert.True((Camera.main.transform.position - orbited).magnitude < 0.05f);
	}

	[Fact]
	public void RacePickerStepsWithinTheSlidesAndPlaysTheRaceShown () {
		Play("key return", "key left");
		Assert.Equal(0, SlideShow.currentSlide);
		Assert.Null(GameObject.Find("LEFT"));
		Play("key right", "click 600 240", "wait 100");
		Assert.Equal(4, PRESETS.currentRace);
		// Two slides to the right at 480 pixels each: -2 * 480 = -960, and slide 2 is race 3,
		// hence currentRace 4.
		Assert.Equal(-960, Object.FindObjectOfType<ScreenPlacement>().pixelOffset.x);
		var play = Object.FindObjectOfType<ClickBouton_Play>();
		Assert.False(play.actif);
		Play("click 320 60", "key return", "wait 1");
		Assert.Equal("Choose Race", Scene);
		for (int i = 0; i < 4; i++) Play("key right");
		Assert.Equal(5, SlideShow.currentSlide);
		Assert.Null(GameObject.Find("RIGHT"));
		PRESETS.unlockLevel = 1;
		// Four clicks on LEFT step from slide 5 back to slide 1, which unlockLevel 1 allows.
		for (int i = 0; i < 4; i++) Play("click 40 240");
		Assert.True(play.actif);
		Play("click 320 60", "wait 1");
		Assert.Equal("Race 2", Scene);
	}

	[Fact]
	public void RacePickerBackReturnsToTheDragonflyPickerAndReopensOnTheFirstSlide () {
		Play("key return", "key right", "click 40 440");
		Assert.Equal("Choose DragonFly", Scene);
		Play("key return");
		Assert.Equal(2, PRESETS.currentRace);
		Assert.True(Object.FindObjectOfType<ClickBouton_Play>().actif);
	}

	[Fact]
	public void FreeVersionLocksTheRacesPastTheFreeOnes () {
		PRESETS.freeVersion = true;
		PRESETS.unlockLevel = 3;
		Play("key return", "key right", "wait 100");
		Assert.False(Object.FindObjectOfType<ClickBouton_Play>().actif);
	}

	[Fact]
	public void RaceHudRanksByProgressAndTimesFromTheStart () {
		Race(1);
		Play("wait 50");
		Assert.Equal("3/3", Text("Position"));
		// 50 frames of 0.02 s are 1 s.
		Assert.InRange(float.Parse(Text("Time")), 0.95f, 1f);
		Assert.Equal("best 1 - 1000", Text("Best time"));
		Play("key space", "wait 50");
		Assert.Equal("1/3", Text("Position"));
		// Truncate cuts digits instead of rounding: 12.349 gives 12.34, not 12.35.
		Assert.Equal(12.34f, GUI_race.Truncate(12.349f, 2));
	}

	[Fact]
	public void SteeringAndBoostsMoveTheDragonflyAndLightTheirOwnIcons () {
		var control = Race(1).control;
		var dragonfly = control.transform;
		Play("hold left", "wait 10");
		float x = dragonfly.localPosition.x;
		Assert.True(x > 0);
		Play("release left", "wait 10");
		Assert.Equal(x, dragonfly.localPosition.x);
		Play("hold JoystickButton5", "wait 10");
		Assert.True(dragonfly.localPosition.x < x);
		x = dragonfly.localPosition.x;
		Play("click 40 60", "wait 10");
		Assert.True(dragonfly.localPosition.x > x);
		x = dragonfly.localPosition.x;
		Play("wait 10");
		Assert.Equal(x, dragonfly.localPosition.x);
		Play("key space", "wait 100", "key JoystickButton0", "wait 100", "click 600 60", "wait 10");
		Assert.Equal(3, control.GetNumBoostConsommes());
		Assert.InRange(Mask(0), -0.1f, 0.1f);
		Assert.InRange(Mask(2), 0.8f, 1);
		Play("wait 100", "key space");
		Assert.Equal(3, control.GetNumBoostConsommes());
		Assert.False(control.boost);
	}

	/// <summary>
	/// Reads the "_mask" float of a boost icon's material; if the game never set it, the lookup
	/// throws.
	/// </summary>
	static float Mask (int boost) => (float)GameObject.Find("boost" + boost).renderer.material.values["_mask"];

	[Fact]
	public void PauseStopsTimeUntilReturnResumes () {
		var follow = Race(1).control.transform.parent.GetComponent<MegaShapeFollow>();
		Play("wait 5", "key return");
		float alpha = follow.Alpha;
		Play("wait 50");
		// While paused, timeScale 0 makes deltaTime 0, so Alpha stays put.
		Assert.Equal(alpha, follow.Alpha);
		Assert.Equal(new[] { "Popup Pause" }, Popups());
		Play("key return", "wait 5");
		Assert.True(follow.Alpha > alpha);
		Assert.Empty(Popups());
		Play("click 600 440", "wait 1");
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void RaceEndFadesStopsTheCompetitorsAndOpensThePopupOfItsOutcome () {
		var hud = Finish(1, 3);
		Assert.Equal(1, hud.black.color.a);
		Assert.Empty(Object.FindObjectsOfType(typeof(AI_competitor)));
		Assert.Equal(new[] { "Popup Congratulations" }, Popups());
		Assert.Equal(1, PRESETS.unlockLevel);
		Assert.Equal(3, PRESETS.currentRace);
		// PlayerPrefs are not cleared here, so the second run shows the best time saved by the
		// first.
		Host.Launch();
		Finish(1, 3);
		Assert.Equal("best 1 - 4", Text("Best time"));
		Assert.Equal(new[] { "Popup" }, Popups());
		Assert.Equal(1, PRESETS.unlockLevel);
		Finish(1, 0);
		Assert.Equal(new[] { "Popup Lost" }, Popups());
		Assert.Equal(2, PRESETS.currentRace);
		Finish(6, 3);
		Assert.Equal(new[] { "Popup End" }, Popups());
		Assert.Equal(0, PRESETS.currentRace);
		PRESETS.freeVersion = true;
		Finish(1, 3);
		Assert.Equal(new[] { "Popup PromoFullVersion" }, Popups());
	}

	[Theory]
	[InlineData("click 250 240", "Race 1")]
	[InlineData("click 390 240", "Choose DragonFly")]
	[InlineData("key left", "Choose DragonFly")]
	[InlineData("key right", "Race 1")]
	[InlineData("key return", "Choose DragonFly")]
	public void PopupsLeadOnToTheRaceOrBackToTheDragonflyPicker (string command, string scene) {
		// With the popup centred at 320,240, Yes spans x 200 to 300 and No 340 to 440, which the
		// two clicks hit.
		Finish(1, 0);
		Play(command, "wait 1");
		Assert.Equal(scene, Scene);
	}
}
