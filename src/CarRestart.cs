using UnityEngine;

public class CarRestart : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start ()
    {
	
	}
    public virtual void OnDisable()
    {
        // Stops any Invoke or InvokeRepeating pending on this object when it is disabled.
        CancelInvoke();
    }
}
