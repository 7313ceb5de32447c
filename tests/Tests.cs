/*
 * Checks each game script by building the few objects it needs, playing frames with Engine.Run or
 * reporting a contact with Engine.Touch, and then asserting on activeSelf, positions, rotations
 * and Application.loadedLevelName. The helpers make three things: a car whose Collider is a
 * grandchild of the tagged root, way points with non-default position and rotation, and a spawner
 * whose three pools repeat one enemy object. Timed tests note Time.time at their start and move
 * the clock with RunTo. Their expected seconds therefore stay relative to that start, however long
 * earlier tests played.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The stand-in's scene is one for the whole process: the tests take turns, each builds its own
// objects and counts time from Time.time at its start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests
{
    // A car with CarRestart on it, to watch whether invokes pending on it go on.
    public class CountingCar : CarRestart
    {
        /// <summary>
        /// Raised by Count, which the test invokes by name every 0.1 s, so it shows whether that
        /// invoke still fires.
        /// </summary>
        public int count;

        public void Count()
        {
            count++;
        }
    }

    // A car as the road level has it: its Collider two levels below the tagged root.
    static GameObject Car(string tag)
    {
        var car = new GameObject("Car") { tag = tag };
        var body = new GameObject("Body");
        body.transform.parent = car.transform;
        var bumper = new GameObject("Bumper");
        bumper.transform.parent = body.transform;
        bumper.AddComponent<Collider>();
        return car;
    }

    static Transform Point(float x)
    {
        // The position (x, 1, 2) and rotation (0, 1, 0, 0) differ from the defaults, so a check
        // that an object took the point's position and rotation cannot pass on an untouched
        // transform; Point(5) sits at (5, 1, 2).
        var point = new GameObject("Point").transform;
        point.position = new Vector3(x, 1, 2);
        point.rotation = new Quaternion(0, 1, 0, 0);
        return point;
    }

    static MakeEnemy_Level_1 Spawner(int easy, int medium, int hard, string boss)
    {
        // One object fills every slot of each pool; the spawner's first frame replaces them with
        // separate copies, as the wave test checks by counting 35 distinct clones.
        var enemy = new GameObject("Enemy");
        var spawner = new GameObject("Spawner").AddComponent<MakeEnemy_Level_1>();
        spawner.wayStartPoints = new[] { Point(10), Point(20), Point(30) };
        spawner.easyEnemyWave = Enumerable.Repeat(enemy, easy).ToArray();
        spawner.mediumEnemyWave = Enumerable.Repeat(enemy, medium).ToArray();
        spawner.hardEnemyWave = Enumerable.Repeat(enemy, hard).ToArray();
        spawner.boss = new GameObject(boss);
        return spawner;
    }

    // Plays frames until the given seconds after start.
    static void RunTo(float start, float seconds)
    {
        // Engine.Run rounds to whole 0.02 s frames, so from a start of 3 s, RunTo(start, 0.98f)
        // plays 49 frames and stops with Time.time at 3.98.
        Engine.Run(start + seconds - Time.time);
    }

    static int Out(GameObject[] pool)
    {
        return pool.Count(enemy => enemy.activeSelf);
    }

    [Fact]
    public void AsyncBeginsToLoadScene1OnItsFirstFrame()
    {
        new GameObject("Loader").AddComponent<Async>();
        // Adding the behaviour alone loads nothing; the load begins in the first frame, when Awake
        // and Start run.
        Assert.NotEqual("Scene1", Application.loadedLevelName);
        Engine.Run(0.02f);
        Assert.Equal("Scene1", Application.loadedLevelName);
    }

    [Fact]
    public void CarPoolBringsOutOneInactiveCarARun()
    {
        var prefab = Car("Car");
        var pool = new GameObject("Pool").AddComponent<CarPool>();
        pool.cars = new[] { prefab, prefab };
        pool.wayPoint = Point(5);
        var start = Time.time;
        Engine.Run(0.02f);
        var cars = pool.cars;
        // The prefab fills both slots, yet the pool ends with two distinct copies, and neither of
        // them is the prefab.
        Assert.Equal(2, cars.Distinct().Count());
        Assert.DoesNotContain(prefab, cars);
        // No car by 0.98 s and one at 1.02 s: the first run comes at 1 s, and the next, at 5 s,
        // brings out the second car.
        RunTo(start, 0.98f);
        Assert.All(cars, car => Assert.False(car.activeSelf));
        RunTo(start, 1.02f);
        Assert.Equal(new[] { true, false }, cars.Select(car => car.activeSelf));
        Assert.Equal(pool.wayPoint.position, cars[0].transform.position);
        Assert.Equal(pool.wayPoint.rotation, cars[0].transform.rotation);
        // Moving car 0 off the way point lets the check after 9 s show that the run did not
        // reposition a car already out.
        cars[0].transform.position = new Vector3(9, 9, 9);
        RunTo(start, 5.02f);
        Assert.True(cars[1].activeSelf);
        Assert.Equal(pool.wayPoint.position, cars[1].transform.position);
        // Every car is out: the run at 9 s changes nothing.
        RunTo(start, 9.02f);
        Assert.Equal(new Vector3(9, 9, 9), cars[0].transform.position);
        // Once taken off, car 0 is inactive again, and the run at 13 s brings it back to the way
        // point.
        cars[0].SetActive(false);
        RunTo(start, 13.02f);
        Assert.True(cars[0].activeSelf);
        Assert.Equal(pool.wayPoint.position, cars[0].transform.position);
    }

    [Fact]
    public void CarRestartStopsItsInvokesWhenDeactivated()
    {
        var car = new GameObject("Car");
        var restart = car.AddComponent<CountingCar>();
        // Count starts at 0 s and repeats every 0.1 s; Engine.Run fires an invoke whatever its
        // owner's state, so the count stays unchanged after SetActive(false) only if CarRestart's
        // OnDisable cancels it.
        restart.InvokeRepeating("Count", 0, 0.1f);
        Engine.Run(0.5f);
        var count = restart.count;
        Assert.True(count > 0);
        car.SetActive(false);
        Engine.Run(0.5f);
        Assert.Equal(count, restart.count);
    }

    [Fact]
    public void DestroyCarTakesOffTheCarTwoLevelsAboveTheCollider()
    {
        var car = Car("Car");
        var roadEnd = new GameObject("Road end");
        roadEnd.AddComponent<DestroyCar>();
        // Touch hands DestroyCar the Bumper's Collider, so the car at the root is taken off only
        // if DestroyCar climbs two levels from it.
        Engine.Touch(roadEnd, car);
        Assert.False(car.activeSelf);
    }

    [Fact]
    public void MakeEnemyRunsItsWavesThenBringsTheBoss()
    {
        var spawner = Spawner(10, 15, 10, "Boss");
        var pools = new[] { spawner.easyEnemyWave, spawner.mediumEnemyWave, spawner.hardEnemyWave };
        var start = Time.time;
        Engine.Run(0.02f);
        Assert.Equal(35, pools.SelectMany(pool => pool).Distinct().Count(enemy => !enemy.activeSelf && enemy.name == "Enemy(Clone)"));
        // Seconds after start, then the enemies out of the easy, medium and hard pools.
        var expected = new[]
        {
            (4.98f, 0, 0, 0), (5.02f, 1, 0, 0), (6.02f, 2, 0, 0), (29.98f, 5, 0, 0), (30.02f, 6, 0, 0),
            (54.98f, 10, 0, 0), (55.02f, 10, 1, 0), (69.98f, 10, 5, 0), (70.02f, 10, 6, 0),
            (84.98f, 10, 10, 0), (85.02f, 10, 11, 0), (99.98f, 10, 15, 0), (100.02f, 10, 15, 1),
            (114.98f, 10, 15, 5), (115.02f, 10, 15, 6), (124.98f, 10, 15, 10)
        };
        // Each step is checked 0.02 s before and after. For example, 5 easy enemies at 29.98 s and
        // 6 at 30.02 s place the easy pool's second wave at 30 s. The medium waves begin at 55, 70
        // and 85 s, and the hard ones at 100 and 115 s.
        foreach (var (seconds, easy, medium, hard) in expected)
        {
            RunTo(start, seconds);
            // The seconds go into both tuples so that a failing assertion names the row it failed
            // on.
            Assert.Equal((seconds, easy, medium, hard), (seconds, Out(pools[0]), Out(pools[1]), Out(pools[2])));
        }
        var points = spawner.wayStartPoints.Select(point => point.position).ToList();
        // By now every enemy of all three pools is out, and each stands at one of the three start
        // points.
        Assert.All(pools.SelectMany(pool => pool), enemy => Assert.Contains(enemy.transform.position, points));
        Assert.Null(GameObject.Find("Boss(Clone)"));
        // The boss comes out at 125 s, at the third start point and with that point's rotation.
        RunTo(start, 125.02f);
        var boss = GameObject.Find("Boss(Clone)").transform;
        Assert.Equal(points[2], boss.position);
        Assert.Equal(spawner.wayStartPoints[2].rotation, boss.rotation);
    }

    [Fact]
    public void MakeEnemyDrawsAgainAnEnemyThatIsOutAndWaitsWhenAllAreOut()
    {
        // A pool of exactly enemyPerWave: every pick after the first may be busy, and is drawn again.
        var spawner = Spawner(20, 0, 0, "Other boss");
        spawner.enemyPerWave = 20;
        spawner.mediumWaveNum = 0;
        spawner.hardWaveNum = 0;
        var start = Time.time;
        // By 25.02 s the first wave has brought out all 20 enemies.
        Engine.Run(25.02f);
        Assert.Equal(20, Out(spawner.easyEnemyWave));
        // The second wave, at 45 s, finds every enemy out: the game plays on, and an enemy taken
        // off is drawn again.
        Assert.True(Task.Run(() => RunTo(start, 50)).Wait(10000));
        // Freeing one enemy lets the wave go on: within 0.1 s it is drawn again and all 20 are
        // out.
        spawner.easyEnemyWave[0].SetActive(false);
        Engine.Run(0.1f);
        Assert.Equal(20, Out(spawner.easyEnemyWave));
    }

    [Fact]
    public void ReturnTakesOffATaggedCarAndSendsThePlayerBack()
    {
        var player = new GameObject("Player");
        player.AddComponent<Collider>();
        var back = player.AddComponent<Return>();
        back.wayPoint = Point(5);
        var untagged = Car("Untagged");
        // A car tagged "Untagged" is ignored: it stays active, and the player stays at the origin.
        Engine.Touch(player, untagged);
        Assert.True(untagged.activeSelf);
        Assert.Equal(new Vector3(), player.transform.position);
        var car = Car("Car");
        Engine.Touch(player, car);
        Assert.False(car.activeSelf);
        Assert.Equal(back.wayPoint.position, player.transform.position);
        Assert.Equal(back.wayPoint.rotation, player.transform.rotation);
    }

    [Fact]
    public void Switch2LoadsItsLevelWhenAnythingEnters()
    {
        var goal = new GameObject("Goal");
        goal.AddComponent<Switch2>().levelString = "Level2";
        var player = new GameObject("Player");
        player.AddComponent<Collider>();
        // The player carries no tag, so the level loads on a contact from any Collider.
        Engine.Touch(goal, player);
        Assert.Equal("Level2", Application.loadedLevelName);
    }

    [Fact]
    public void TransportMovesWhateverEntersToItsWayPoint()
    {
        var teleporter = new GameObject("Teleporter");
        var transport = teleporter.AddComponent<Transport>();
        transport.wayPoint = Point(5);
        var player = new GameObject("Player");
        player.AddComponent<Collider>();
        Engine.Touch(teleporter, player);
        Assert.Equal(transport.wayPoint.position, player.transform.position);
        Assert.Equal(transport.wayPoint.rotation, player.transform.rotation);
    }
}
