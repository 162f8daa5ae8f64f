// The host's part: builds the level, feeds input and contacts, steps frames, prints results.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

// Frame clears Axes, Keys and Buttons at its end, so the mouse axes are set again on each pass.
Level level = new Level();
for(int i = 0; i < 3; i++)
{
    Engine.Axes["Mouse X"] = 5;
    Engine.Axes["Mouse Y"] = -5;
    Engine.Frame(0.1f);
    // eulerAngles wraps each angle into 0 to 360, so a turn of -10 prints as 350.
    Console.WriteLine($"aim: turret {level.Turret.localRotation.eulerAngles.y:F0}, gun {level.Gun.localRotation.eulerAngles.z:F0}, cursor {Cursor.lockState}");
}

// Fire returns null if no shell is active; the prefab shells under the inactive Prefabs object are
// never found.
GameObject shell = level.Fire();
Rigidbody body = shell.GetComponent<Rigidbody>();
Console.WriteLine($"fire: ammo {level.Ammo.text}, shell at {shell.transform.position}, velocity {body.velocity}");

Collider plate = level.Plate.GetComponent<Collider>();
// Only the shell's behaviours get OnCollisionEnter, with its right axis as the normal and its
// velocity as the impulse; nothing is sent once the shell and plate are an ignored pair.
Engine.Collide(shell, level.Plate, shell.transform.right, body.velocity);
// Needs at least one spawned piece, since [0] throws on an empty array.
Collider piece = Object.FindObjectsOfType<Shrapnel_Intelligence>()[0].GetComponent<Collider>();
Console.WriteLine($"plate hit: pierced {Physics.GetIgnoreCollision(plate, shell.GetComponent<Collider>())}, velocity {body.velocity}, shrapnel {Object.FindObjectsOfType<Shrapnel_Intelligence>().Length}");
Engine.Collide(piece.gameObject, level.Module.gameObject, Vector3.up, Vector3.zero);
Engine.Separate(piece.gameObject, level.Module.gameObject);
Console.WriteLine($"shrapnel left the module: ignores the plate {Physics.GetIgnoreCollision(piece, plate)}");

// Frame clears Keys, so R is pressed only in the first frame; the loop ends only when the label
// leaves "0/100".
Engine.Keys.Add(KeyCode.R);
while(level.Ammo.text == "0/100")
{
    Engine.Frame(0.25f);
    Console.WriteLine($"reload: timer {level.Timer.text}, slider {level.Slider.value}, ammo {level.Ammo.text}");
}
level.Tank.AddAmmo(5);
Console.WriteLine($"AddAmmo(5): ammo {level.Ammo.text}");

shell = level.Fire();
Transform trail = shell.transform.Find("Path Trail");
Engine.Collide(shell, level.Module.gameObject, Vector3.up, shell.GetComponent<Rigidbody>().velocity);
// Destroys that are due by now happen at the end of this frame, and the stub's == treats a
// destroyed object as null.
Engine.Frame(0.02f);
Console.WriteLine($"module hit: health {level.Module.Health:F1}, trail at {trail.position}, shell gone {shell == null}");

// Frame scales its step by timeScale, so this one advances Time.time by 0.01 s.
Time.timeScale = 0.5f;
Engine.Frame(0.02f);
Console.WriteLine($"timeScale 0.5: frame rate {Application.targetFrameRate}, fixed step {Time.fixedDeltaTime}");
Time.timeScale = 1;
Engine.Frame(15);
Console.WriteLine($"15 s later: shells {Object.FindObjectsOfType<Tank_Shell>().Length}, shrapnel {Object.FindObjectsOfType<Shrapnel_Intelligence>().Length}");

// Objects built inactive, fields set as the inspector would, then woken; prefabs stay inactive.
public class Level
{
    public Tank_Turret Tank;
    public Transform Turret, Gun;
    public TextMeshProUGUI Ammo, Timer;
    public Slider Slider;
    public GameObject Shell, Plate;
    public Tank_Module Module;

    public Level()
    {
        // Reset clears every object, coroutine, pending destroy, ignored pair and the time, so
        // each Level starts from an empty world.
        Engine.Reset();
        Ammo = new GameObject("Ammo").AddComponent<TextMeshProUGUI>();
        Ammo.gameObject.tag = "AmmoUI";
        Slider = new GameObject("Reload Slider").AddComponent<Slider>();
        Timer = new GameObject("Reload Timer").AddComponent<TextMeshProUGUI>();

        GameObject prefabs = new GameObject("Prefabs");
        // Inactive before anything is added, so no prefab behaviour gets Awake or Update.
        prefabs.SetActive(false);
        GameObject piece = Child("Shrapnel", prefabs.transform);
        piece.AddComponent<Collider>();
        piece.AddComponent<Rigidbody>();
        piece.AddComponent<Shrapnel_Intelligence>();
        Shell = Child("Shell", prefabs.transform);
        Shell.AddComponent<Collider>();
        Shell.AddComponent<Rigidbody>();
        Child("Path Trail", Shell.transform);
        Tank_Shell shell = Shell.AddComponent<Tank_Shell>();
        // Set writes fields by reflection and throws on a misspelled name. This curve gives
        // Evaluate(0.5) = -500 × 0.25 × (3 - 2 × 0.5) = -250.
        Engine.Set(shell, "PenetrationAngleCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, -500)));
        Engine.Set(shell, "AngleThreshold", 45f);
        Engine.Set(shell, "Shrapnel", true);
        Engine.Set(shell, "Once", true);
        Engine.Set(shell, "ShrapnelAmount", 5);
        Engine.Set(shell, "ShrapnelForcePercentage", 0.1f);
        Engine.Set(shell, "ShrapnelRandomizer", 0.2f);
        Engine.Set(shell, "ShrapnelPrefab", piece);

        GameObject tank = new GameObject("Tank");
        // Inactive while it is filled, so the turret scripts get Awake only at SetActive(true),
        // with their fields already set.
        tank.SetActive(false);
        Turret = Child("Turret", tank.transform).transform;
        Gun = Child("Gun", Turret).transform;
        Tank = tank.AddComponent<Tank_Turret>();
        Tank.ShootTrans = Child("Shoot Point", Gun).transform;
        // The tests expect a muzzle speed of 10, equal to Force 500 times the stub's fixed step of
        // 0.02.
        Tank.ShootTrans.localPosition = new Vector3(-3, 0, 0);
        Tank.AmmoUI = Ammo;
        Tank.ReloadSlider = Slider;
        Tank.ReloadTimer = Timer;
        Tank.Force = 500;
        // Entry 0 is a copy made now, inactive under Prefabs; entry 1 is the prefab itself.
        Tank.BulletSelection = new[] { Object.Instantiate(Shell, Vector3.zero, Quaternion.identity, prefabs.transform), Shell };
        Turret_Rotate rotate = tank.AddComponent<Turret_Rotate>();
        Engine.Set(rotate, "Turret", Turret);
        Engine.Set(rotate, "Gun", Gun);
        Engine.Set(rotate, "TurretSpeedLimit", 60f);
        Engine.Set(rotate, "GunSpeedLimit", 100f);
        tank.SetActive(true);

        Plate = new GameObject("Plate");
        Plate.layer = LayerMask.NameToLayer("Tank_Armor");
        Plate.AddComponent<Collider>();
        Tank_Armor armor = Plate.AddComponent<Tank_Armor>();
        armor.ArmorThickness = 100;
        armor.MaterialStrength = 2;

        GameObject module = new GameObject("Module");
        module.layer = LayerMask.NameToLayer("Tank_Module");
        module.AddComponent<Collider>();
        Module = module.AddComponent<Tank_Module>();
        Module.Health = 100;
        Module.ForceDivider = 10;

        Settings_FPS settings = new GameObject("Settings").AddComponent<Settings_FPS>();
        settings.FPS = 60;
        settings.FixedTimestep = 50;
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    // Fire1 for one frame; gives the newest shell.
    public GameObject Fire()
    {
        Engine.Buttons.Add("Fire1");
        Engine.Frame(0.02f);
        // GameObject.all keeps creation order, so the last match is the newest.
        return Object.FindObjectsOfType<Tank_Shell>().LastOrDefault()?.gameObject;
    }
}
