using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	private float timeLeft;
	void OnEnable()
	{
		// The timer resets on every enable, so a reactivated effect runs its full duration again.
		timeLeft = effectDuration;
	}
	
	void Update () 
	{
		// Because of the timeLeft > 0 guard, Stop runs only once, on the frame the countdown crosses
		// zero.
		if(timeLeft > 0){
			timeLeft -= Time.deltaTime ;
			if(timeLeft <= 0)
			{
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate comp = gameObject.GetComponent<CFX_Demo_Translate>();
			    if(comp != null){
					comp.enabled = false;
				}
			}
		}
	}
}
