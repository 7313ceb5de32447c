// Does the Unity player's part: builds the levels as their scenes would, plays them with
// Engine.Run, reports contacts with Engine.Touch and prints what happens.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Prefixes the engine clock, formatted to two decimals and right-aligned in six characters, so
    /// 5.5 s prints as "  5.50 s  " before the text.
    /// </summary>
    static void Say(string text)
    {
        Console.WriteLine(Time.time.ToString("0.00").PadLeft(6) + " s  " + text);
    }

    /// <summary>
    /// Every level object here sits on the ground plane y = 0, so x and z alone place it.
    /// </summary>
    static GameObject Make(string name, float x, float z)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, 0, z);
        return made;
    }

    // A car prefab: tagged "Car", CarRestart on the root and a Collider two levels below it.
    static GameObject Car(string name)
    {
        var car = new GameObject(name) { tag = "Car" };
        car.AddComponent<CarRestart>();
        var body = new GameObject("Body");
        body.transform.parent = car.transform;
        var bumper = new GameObject("Bumper");
        bumper.transform.parent = body.transform;
        // The Collider sits on the grandchild, not on the tagged root, so a script handling the
        // contact has to climb from Bumper to the car.
        bumper.AddComponent<Collider>();
        return car;
    }

    // Plays the road, printing each car as it comes out.
    static void Drive(GameObject[] cars, float seconds)
    {
        // Steps one 0.02 s frame per turn rather than one Run for the whole span, so each car's
        // appearance is seen in the frame it happens.
        for (var frame = 0; frame < seconds / 0.02f; frame++)
        {
            // The states before the frame are copied first; comparing them after the frame catches
            // only cars that went from inactive to active during it.
            var wasOut = cars.Select(car => car.activeSelf).ToArray();
            Engine.Run(0.02f);
            for (var i = 0; i < cars.Length; i++)
            {
                if (!wasOut[i] && cars[i].activeSelf)
                {
                    Say(cars[i].name + " comes out at " + cars[i].transform.position);
                }
            }
        }
    }

    static void Main()
    {
        // One frame lets Async do its first-frame work, so the name printed next is the level it
        // began to load.
        new GameObject("Loader").AddComponent<Async>();
        Engine.Run(0.02f);
        Say("began to load " + Application.loadedLevelName);

        var pool = new GameObject("Car pool").AddComponent<CarPool>();
        pool.cars = new[] { Car("Red car"), Car("Blue car") };
        pool.wayPoint = Make("Road start", 0, 10).transform;
        var roadEnd = Make("Road end", 0, 100);
        roadEnd.AddComponent<DestroyCar>();
        var player = Make("Player", 5, 50);
        player.AddComponent<Collider>();
        player.AddComponent<Return>().wayPoint = Make("Player start", 5, 0).transform;
        var teleporter = Make("Teleporter", 5, 60);
        teleporter.AddComponent<Transport>().wayPoint = Make("Teleporter exit", 40, 80).transform;
        var goal = Make("Goal", 40, 90);
        goal.AddComponent<Switch2>().levelString = "Level2";

        Engine.Run(0.02f);
        // Read only after the first frame: by then the pool's array holds copies of the two
        // prefabs, not the prefabs themselves.
        var cars = pool.cars;
        Drive(cars, 5.5f);
        cars[0].transform.position = roadEnd.transform.position;
        // Touch finds the Collider on the car's Bumper and hands it to the road end's DestroyCar,
        // which takes the car off, so the next line reports out: False.
        Engine.Touch(roadEnd, cars[0]);
        Say(cars[0].name + " reaches the road end; out: " + cars[0].activeSelf);
        Drive(cars, 4);
        Say("Player is at " + player.transform.position + " and " + cars[1].name + " hits it");
        // Return on the player takes off a car tagged "Car" and moves the player to its way point,
        // so the player ends at (5, 0, 0).
        Engine.Touch(player, cars[1]);
        Say(cars[1].name + " out: " + cars[1].activeSelf + "; Player is back at " + player.transform.position);
        // Transport moves whatever enters to its exit, here (40, 0, 80).
        Engine.Touch(teleporter, player);
        Say("Player enters the teleporter and is now at " + player.transform.position);
        Engine.Touch(goal, player);
        Say("Player reaches the goal; level loaded: " + Application.loadedLevelName);

        var spawner = new GameObject("Spawner").AddComponent<MakeEnemy_Level_1>();
        spawner.wayStartPoints = new[] { Make("Start A", -20, 200).transform, Make("Start B", 0, 200).transform, Make("Start C", 20, 200).transform };
        // Each pool repeats one object ten or fifteen times; the spawner's first frame fills the
        // arrays with separate copies, which is why the counts below read the arrays back from the
        // spawner.
        spawner.easyEnemyWave = Enumerable.Repeat(Make("Easy enemy", 0, 0), 10).ToArray();
        spawner.mediumEnemyWave = Enumerable.Repeat(Make("Medium enemy", 0, 0), 15).ToArray();
        spawner.hardEnemyWave = Enumerable.Repeat(Make("Hard enemy", 0, 0), 10).ToArray();
        spawner.boss = Make("Boss", 0, 0);
        Engine.Run(0.02f);
        // 26 steps of 5 s cover 130 s, past the 125 s at which the boss comes out after the waves.
        for (var step = 0; step < 26; step++)
        {
            Engine.Run(5);
            var easy = spawner.easyEnemyWave.Count(enemy => enemy.activeSelf);
            var medium = spawner.mediumEnemyWave.Count(enemy => enemy.activeSelf);
            var hard = spawner.hardEnemyWave.Count(enemy => enemy.activeSelf);
            // Instantiate names a copy after its original plus "(Clone)", and Find returns only
            // objects active in the hierarchy, so this is null until the boss is out.
            var boss = GameObject.Find("Boss(Clone)");
            Say("enemies out: " + easy + " easy, " + medium + " medium, " + hard + " hard" + (boss == null ? "" : "; the boss is at " + boss.transform.position));
        }
    }
}
