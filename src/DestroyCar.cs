/*
 * Deactivates the object two levels above whatever collider enters this trigger, hiding that whole
 * hierarchy.
 */
using UnityEngine;

public class DestroyCar : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start ()
    {
	
	}
    public virtual void OnTriggerEnter(Collider other)
    {
        other.transform.parent.transform.parent.gameObject.SetActive(false);
    }
}
