/*
 * Loads the scene named in levelString as soon as any collider enters this trigger.
 */
using UnityEngine;

public class Switch2 : MonoBehaviour
{
    public string levelString;

	// Use this for initialization
	public virtual void Start ()
    {
	
	}
    public virtual void OnTriggerEnter(Collider collider)
    {
        Application.LoadLevel (levelString);
    }
}
