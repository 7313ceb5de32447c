/*
 * Runs a whole level's enemy schedule from three pools built in Awake, where each array's prefabs
 * are replaced by inactive clones. The one coroutine, started in Start, waits 5 s and then runs
 * the easy, medium and hard tiers in turn. Each wave spawns enemyPerWave enemies at random start
 * points, waitForSec apart. After the hard tier it waits 5 s and creates one boss. A spawn counts
 * only when it draws an inactive pool member, so an enemy must be deactivated elsewhere before it
 * can reappear.
 */
using UnityEngine;
using System.Collections;

public class MakeEnemy_Level_1 : MonoBehaviour
{
    public GameObject prefab;
    public GameObject prefab2;
    public GameObject prefab3;
    public GameObject prefab4;
    public GameObject prefab5;
    public GameObject prefab6;
    public GameObject boss;
    /// <summary>
    /// Must hold at least three entries, since every spawn compares against indices 0, 1 and 2. A
    /// drawn point past index 2 places nothing, yet the spawn still counts and waits.
    /// </summary>
    public Transform[] wayStartPoints;
    public GameObject[] easyEnemyWave;
    public GameObject[] mediumEnemyWave;
    public GameObject[] hardEnemyWave;
    public float waitForSec;
    public int yPosition;
    public int enemyPerWave;
    public int easyWaveNum;
    public int mediumWaveNum;
    public int hardWaveNum;
    public float nextWave;

    /// <summary>
    /// With these defaults, and every draw finding a free enemy, the boss appears after 125 s. That
    /// is 5 s at the start, plus 15 s and 25 s for the two easy waves, plus 3×15 s for medium and
    /// 2×15 s for hard waves, plus the final 5 s.
    /// </summary>
    public MakeEnemy_Level_1()
    {
        waitForSec = 1;
        yPosition = 10;
        enemyPerWave= 5;
        easyWaveNum = 2;
        mediumWaveNum = 3;
        hardWaveNum = 2;
        nextWave = 10;
    }
	
	// Awake is called when the script instance is being loaded.
    public virtual void Awake()
    {
        // activeSelf being false is what marks a pool member as free for Wait to use.
        for (var j = 0; j < easyEnemyWave.Length; j++)
        {
            easyEnemyWave[j] = (GameObject)Instantiate(easyEnemyWave[j], transform.position, transform.rotation);
            easyEnemyWave[j].SetActive(false);
        }

        for (var h = 0; h < mediumEnemyWave.Length; h++)
        {
            mediumEnemyWave[h] = (GameObject)Instantiate(mediumEnemyWave[h], transform.position, transform.rotation);
            mediumEnemyWave[h].SetActive(false);
        }

        for (var e = 0; e < hardEnemyWave.Length; e++)
        {
            hardEnemyWave[e] = (GameObject)Instantiate(hardEnemyWave[e], transform.position, transform.rotation);
            hardEnemyWave[e].SetActive(false);
        }
    }

    public virtual IEnumerator Wait()
    {  
        
            yield return new WaitForSeconds (5);
          
            for (var i = 0; i < easyWaveNum;i++)
            {  
                 // The first easy wave starts right after the initial 5 s. Later ones wait
                 // nextWave here on top of the nextWave that ends the previous wave, so easy waves
                 // start 2×nextWave apart, 20 s by default.
                 if (i != 0)
                      {
                           yield return new WaitForSeconds(nextWave);
                      }  
                for( var a = 0; a < enemyPerWave; a++)
                {
                   // Integer Random.Range excludes its upper bound, so any index can be drawn. The
                   // same enemy can also be drawn again and again.
                   var position = wayStartPoints[Random.Range(0, wayStartPoints.Length)];
                   var enemy = easyEnemyWave[Random.Range(0, easyEnemyWave.Length)];
                   // An enemy that is still active is not counted: the loop decrements a and draws
                   // again without waiting, unless every enemy in the pool is active: then it waits a
                   // frame for one to be taken off.
                   if (!enemy.activeSelf)
                   {
                       // The drawn Transform is matched by reference against the first three start
                       // points, and the enemy moves to the matching one.
                       if (position == wayStartPoints[0])
                       {
                            enemy.transform.position = wayStartPoints[0].position;
                            
                            enemy.SetActive(true);
                       }
                       if (position == wayStartPoints[1])
                       {
                            enemy.transform.position = wayStartPoints[1].position;
                            enemy.SetActive(true);
                       }
                       if (position == wayStartPoints[2])
                       {
                            enemy.transform.position = wayStartPoints[2].position;
                            enemy.SetActive(true);
                       }
                        // Spaces spawns within a wave by waitForSec seconds.
                        yield return new WaitForSeconds(waitForSec);
                    }
                    else 
                    {
                        a--;
                        if (System.Array.TrueForAll(easyEnemyWave, other => other.activeSelf))
                        {
                            yield return null;
                        }
                    }
                }
                
                  // This wait also delays the first medium wave, which adds its own nextWave
                  // before spawning.
                  yield return new WaitForSeconds(nextWave);
                                     
                    
            }
        
            
            for (var j = 0; j < mediumWaveNum; j++)
            {
                  // Unlike the easy tier, medium and hard waves always wait nextWave first,
                  // including their first wave.
                  yield return new WaitForSeconds(nextWave);
                for( var b = 0; b < enemyPerWave; b++)
                {
                   var position = wayStartPoints[Random.Range(0, wayStartPoints.Length)];
                   var enemy = mediumEnemyWave[Random.Range(0, mediumEnemyWave.Length)];
                   if (!enemy.activeSelf)
                   {
                       if (position == wayStartPoints[0])
                       {
                            enemy.transform.position = wayStartPoints[0].position;
                            enemy.SetActive(true);
                       }
                       if (position == wayStartPoints[1])
                       {
                            enemy.transform.position = wayStartPoints[1].position;
                            enemy.SetActive(true);
                       }
                       if (position == wayStartPoints[2])
                       {
                            enemy.transform.position = wayStartPoints[2].position;
                            enemy.SetActive(true);
                       }
                        yield return new WaitForSeconds(waitForSec);
                    }
                    else 
                    {
                        // The same retry as in the easy tier: the spawn does not count until an
                        // inactive medium enemy is drawn.
                        b--;
                        if (System.Array.TrueForAll(mediumEnemyWave, other => other.activeSelf))
                        {
                            yield return null;
                        }
                    }
                }
                
                  
                                    
            }
       // With hardWaveNum at zero the hard tier is skipped, and the boss follows the last medium
       // spawn.
       if (hardWaveNum != 0){ 
            for (var k = 0; k < hardWaveNum; k++)
            {
                  yield return new WaitForSeconds(nextWave);
                for( var c = 0; c < enemyPerWave; c++)
                {
                   var position = wayStartPoints[Random.Range(0, wayStartPoints.Length)];
                   var enemy = hardEnemyWave[Random.Range(0, hardEnemyWave.Length)];
                   if (!enemy.activeSelf)
                   {
                       if (position == wayStartPoints[0])
                       {
                            enemy.transform.position = wayStartPoints[0].position;
                            enemy.SetActive(true);
                       }
                       if (position == wayStartPoints[1])
                       {
                            enemy.transform.position = wayStartPoints[1].position;
                            enemy.SetActive(true);
                       }
                       if (position == wayStartPoints[2])
                       {
                            enemy.transform.position = wayStartPoints[2].position;
                            enemy.SetActive(true);
                       }
                        yield return new WaitForSeconds(waitForSec);
                    }
                    else 
                    {
                        c--;
                        if (System.Array.TrueForAll(hardEnemyWave, other => other.activeSelf))
                        {
                            yield return null;
                        }
                    }
                }
                
                 
                                    
            } 
        }        
                // The boss is a fresh Instantiate, not a pooled enemy, and takes both the position
                // and the rotation of wayStartPoints[2].
                yield return new WaitForSeconds(5);
                var startPosBoss = wayStartPoints[2];
                Instantiate(boss,startPosBoss.position,startPosBoss.rotation);
        
        
    }
    public virtual IEnumerator WaitAgain()
    {
         yield return new WaitForSeconds (nextWave);   
    }
    // Use this for initialization
    public virtual void Start ()
    {
        // Start runs after Awake, so Wait only ever sees the pooled clones, never the prefabs.
        StartCoroutine(Wait());
	}
}
