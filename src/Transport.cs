/*
 * Teleports any collider entering this trigger to wayPoint, copying both its position and its
 * rotation.
 */
using UnityEngine;

public class Transport : MonoBehaviour
{
    public Transform wayPoint;

    // Use this for initialization
	public virtual void Start ()
    {
	
	}
	
    public virtual void  OnTriggerEnter(Collider other)
    {
        other.transform.position = wayPoint.position;
        other.transform.rotation = wayPoint.rotation;
    }
}
