/*
 * Keeps a pool of car clones made once in Awake and parked inactive. After nextWave seconds, and
 * then every 4 seconds, SpawnCars reactivates the first inactive car at wayPoint's position and
 * rotation. Cars are reused, not created, so the array size caps how many are active at once.
 */
using UnityEngine;

public class CarPool : MonoBehaviour
{
    public GameObject[] cars;
    public int carWaves;
    public float nextWave;
    public Transform wayPoint;
    public CarPool()
    {
        nextWave= 1;
    }
    public virtual void Awake()
    {
        for (var i = 0; i < cars.Length; i++)
        {
            // Each prefab slot is overwritten with its scene clone, so from Awake on the array
            // holds instances only.
            cars[i] = (GameObject)Instantiate(cars[i], transform.position, transform.rotation);
            cars[i].SetActive(false);
        }
        
    }
	// Use this for initialization
	public virtual void Start ()
    {
        InvokeRepeating("SpawnCars", nextWave, 4);
 	}
	
	// Update is called once per frame
	public virtual void Update ()
    {
	
	}
    public virtual void SpawnCars()
    {
        for (var i = 0; i< cars.Length; i++)
        {
            if(!cars[i].activeInHierarchy )
            {
                cars[i].transform.position = wayPoint.position;
                cars[i].transform.rotation = wayPoint.rotation;
                cars[i].SetActive(true);
                break;
            }
        }
    }
}
