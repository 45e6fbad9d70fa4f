// A small working stand-in for MegaShapeFollow, the path-follow component of the MegaShapes package,
// which no registry serves: Alpha, the progress along the path, grows by speed each second.
using UnityEngine;

public class MegaShapeFollow : MonoBehaviour {

	public float Alpha;
	public float speed;

	void Update () {
		Alpha += speed * Time.deltaTime;
	}
}
