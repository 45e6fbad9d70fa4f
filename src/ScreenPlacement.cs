using UnityEngine;

/// <summary>
/// Places its object at pixelOffset each frame; pixels are world units under the GUI camera.
/// </summary>
public class ScreenPlacement : MonoBehaviour {

	public Vector2 pixelOffset;

	void Update () {
		transform.localPosition = new Vector3(pixelOffset.x, pixelOffset.y, transform.localPosition.z);
	}
}
