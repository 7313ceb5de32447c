using System;
using UnityEngine;

[Serializable]
public class Return : MonoBehaviour
{
	public Transform wayPoint;
	
	public void Start()
	{
	}
	
	public void OnTriggerEnter( Collider other )
	{
		// The tagged car object is the collider's grandparent, so colliders must sit two levels
		// below it.
		if( other.transform.parent.transform.parent.gameObject.tag == "Car" )
		{
			other.transform.parent.transform.parent.gameObject.SetActive( false );
			// The player jumps back to the waypoint after disabling the car.
			transform.position = wayPoint.position;
			transform.rotation = wayPoint.rotation;
		}
	}
	
	public void Main()
	{
	}
}
