using UnityEngine;

public class Async : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start ()
    {
        // Starts loading "Scene1" in the background; the returned operation is not kept, so its
        // progress is never checked.
        Application.LoadLevelAsync ("Scene1");
    }
	
	// Update is called once per frame
	public virtual void Update ()
    {
	
	}
}
