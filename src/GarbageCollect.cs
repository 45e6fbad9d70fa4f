/*
 * Frees unused assets, then loads scene PRESETS.currentRace asynchronously, activating it when
 * ready.
 */
using UnityEngine;

public class GarbageCollect : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets();
		AsyncOperation async = Application.LoadLevelAsync(PRESETS.currentRace);
		async.allowSceneActivation = true;
	}
}
