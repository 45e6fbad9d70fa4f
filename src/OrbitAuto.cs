/*
 * Orbits this object's camera around target: each frame it aims at the target, yaws by deltaTime*5
 * degrees and sets the camera at distance back along that new heading.
 */
using UnityEngine;

public class OrbitAuto : MonoBehaviour
{
	public GameObject target;
	float vitesse_rotation = 0;
	public float distance; 

	void Start()
	{
		// A distance of 0 is replaced by the starting gap.
		if(distance==0)
			distance = Vector3.Magnitude(target.transform.position-camera.transform.position);
	}
	
	// Update is called once per frame
	void Update()
	{
		camera.transform.rotation = Quaternion.LookRotation(target.transform.position - camera.transform.position);

		vitesse_rotation = (Time.deltaTime * 5) ;
		camera.transform.rotation *=  Quaternion.Euler(0, vitesse_rotation , 0);

		camera.transform.position = camera.transform.rotation * new Vector3(0, 0, -distance) + target.transform.position;
	}
}
