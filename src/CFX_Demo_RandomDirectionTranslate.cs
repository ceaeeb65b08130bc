/*
 * Moves the object every frame in its local space along a direction chosen once at Start, and
 * optionally also moves it by gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
	public float speed = 30f;
	public bool gravity = false;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	
	private Vector3 dir;
	
	void Start()
    {
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
		// Scale zeroes each component where axis is zero, so the default forward keeps only z.
		dir.Scale(axis);
		dir = dir + baseDir;
    }
	
	void Update () 
	{
       transform.Translate(dir * speed * Time.deltaTime);
	    if(gravity)
		transform.Translate(Physics.gravity * Time.deltaTime);
    }
}
