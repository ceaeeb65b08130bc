/*
 * Gives the object a random local rotation at Start, then moves it along axis in its own space at
 * speed units per second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
	public float speed = 30f;
	public bool gravity = false;
	public Vector3 rotation = Vector3.forward;
	public Vector3 axis = Vector3.forward;
	
	private Vector3 dir;
	
	void Start()
    {
		// Each angle is from 0 to 360, and rotation masks which angles apply.
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
		dir.Scale(rotation);
		transform.localEulerAngles = dir;
    }
	
	void Update () 
	{
       transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
