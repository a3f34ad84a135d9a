/*
 * Spins the object about its local Z axis at 50 degrees per second.
 */
using UnityEngine;

public class RotateByZ : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update()
	{
		transform.Rotate(0f, 0f, -50.0f * Time.deltaTime);
	}
}
