/*
 * xUnit tests that build a fresh Level for each test, drive it through the Engine stub's frames,
 * input sets and contacts, and check labels, transforms, counts and settings. xUnit creates a new
 * class instance per test, so the Level field and its Engine.Reset give each test an empty world.
 * Parallel runs are turned off because that world lives in static state.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    Level level = new Level();

    // The contact normal leans off head-on by tilt.
    GameObject Hit(float tilt, float impulse, params GameObject[] targets)
    {
        GameObject shell = level.Fire();
        foreach(GameObject target in targets)
        {
            Engine.Collide(shell, target, shell.transform.right + shell.transform.forward * tilt, Vector3.up * impulse);
        }
        return shell;
    }

    [Fact]
    public void AimTurnsTheTurretAndTheGunWithinLimits()
    {
        for(int i = 1; i <= 3; i++)
        {
            Engine.Axes["Mouse X"] = 5;
            Engine.Axes["Mouse Y"] = -10;
            Engine.Frame(0.1f);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            // The expected steps match the limits times the 0.1 s frame: the turret turns 6° a
            // frame from 60°/s, and the gun turns 10° a frame from 100°/s and stops at 20.
            Assert.Equal(6 * i, level.Turret.localRotation.eulerAngles.y, 3);
            Assert.Equal(i == 1 ? 10 : 20, level.Gun.localRotation.eulerAngles.z, 3);
        }
    }

    [Fact]
    public void FireSpawnsTheSecondShellUnlessPausedOrEmpty()
    {
        level.Tank.Paused = true;
        Assert.Null(level.Fire());
        level.Tank.Paused = false;
        GameObject shell = level.Fire();
        Transform shoot = level.Tank.ShootTrans;
        Assert.Equal(("Shell(Clone)", "0/100"), (shell.name, level.Ammo.text));
        Assert.Equal(0, (shoot.position - shell.transform.position).magnitude, 3);
        Assert.Equal(0, (shoot.right * 10 + shell.GetComponent<Rigidbody>().velocity).magnitude, 3);
        // The test expects no new shell while the magazine is empty, so the newest shell is still
        // the first.
        Assert.Equal(shell, level.Fire());
        Engine.Frame(15);
        // Frame(15) runs every Destroy due within 15 s, after which the stub's == gives true.
        Assert.True(shell == null);
    }

    [Fact]
    public void ReloadRefillsTheMagazineFromTheReserveAfterReloadTime()
    {
        level.Fire();
        Engine.Keys.Add(KeyCode.R);
        Engine.Frame(0.25f);
        Assert.Equal((true, true, "0.8", 0.25f), (level.Slider.gameObject.activeSelf, level.Timer.gameObject.activeSelf, level.Timer.text, level.Slider.value));
        Engine.Frame(1);
        Engine.Frame(1);
        Assert.Equal(("1/99", false, false), (level.Ammo.text, level.Slider.gameObject.activeSelf, level.Timer.gameObject.activeSelf));
        // A short reserve fills the magazine partly; an empty one starts no reload; AddAmmo adds to it.
        level.Tank.maxAmmo = 5;
        level.Tank.FullAmmo = 2;
        for(int i = 0; i < 3; i++)
        {
            Engine.Keys.Add(KeyCode.R);
            Engine.Frame(1);
        }
        level.Tank.AddAmmo(5);
        Assert.Equal(("3/5", false), (level.Ammo.text, level.Slider.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    [InlineData(false, false)]
    public void AwakeKeepsTheAmmoLabelOrFindsItByTag(bool assigned, bool tagged)
    {
        level.Tank.AmmoUI = assigned ? level.Timer : null;
        level.Ammo.gameObject.tag = tagged ? "AmmoUI" : "Untagged";
        // Instantiate copies the tank's fields. Because the copy is active and has no parent, its
        // Awake runs at once, before the assert.
        Tank_Turret tank = Object.Instantiate(level.Tank.gameObject, Vector3.zero, Quaternion.identity).GetComponent<Tank_Turret>();
        Assert.Same(assigned ? level.Timer : tagged ? level.Ammo : null, tank.AmmoUI);
    }

    // Once: no more shrapnel from a second piercing; too oblique or too weak: no piercing.
    [Theory]
    [InlineData(0, 10, true, 5)]
    [InlineData(0, 10, false, 10)]
    [InlineData(2, 50, true, 0)]
    [InlineData(0, 3, true, 0)]
    public void HeadOnHitWithEnoughForcePiercesAndThrowsShrapnel(float tilt, float impulse, bool once, int pieces)
    {
        Engine.Set(level.Shell.GetComponent<Tank_Shell>(), "Once", once);
        // A second plate, copied at the origin, allows two piercings: 5 pieces with Once, and
        // without it 10, twice ShrapnelAmount 5.
        GameObject shell = Hit(tilt, impulse, level.Plate, Object.Instantiate(level.Plate, Vector3.zero, Quaternion.identity));
        Assert.Equal(pieces > 0, Physics.GetIgnoreCollision(level.Plate.GetComponent<Collider>(), shell.GetComponent<Collider>()));
        Assert.Equal(pieces > 0 ? 22 : 10, shell.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Equal(pieces, Object.FindObjectsOfType<Shrapnel_Intelligence>().Length);
        Engine.Frame(10);
        Assert.Equal(0, Object.FindObjectsOfType<Shrapnel_Intelligence>().Length);
    }

    [Theory]
    [InlineData(100, 50)]
    [InlineData(10, 0)]
    public void ModuleHitLowersHealthToNoLessThanZero(float health, float left)
    {
        level.Module.Health = health;
        GameObject shell = level.Fire();
        Transform trail = shell.transform.Find("Path Trail");
        Engine.Collide(shell, level.Module.gameObject, Vector3.up, Vector3.up * 10);
        Engine.Frame(0.02f);
        Assert.Equal(left, level.Module.Health, 3);
        // The stub's Kill destroys children along with their parent, so a live trail with no
        // parent shows it was detached before the shell went.
        Assert.True(shell == null && trail != null && trail.parent == null);
    }

    [Fact]
    public void LeavingAContactRestoresTheShrapnelCollisionWithThePlate()
    {
        Hit(0, 10, level.Plate);
        Collider piece = Object.FindObjectsOfType<Shrapnel_Intelligence>()[0].GetComponent<Collider>(), plate = level.Plate.GetComponent<Collider>();
        bool ignored = Physics.GetIgnoreCollision(piece, plate);
        Engine.Separate(piece.gameObject, level.Module.gameObject);
        // The pair is read before Separate, so it reflects the state right after the hit.
        Assert.Equal((true, false), (ignored, Physics.GetIgnoreCollision(piece, plate)));
    }

    [Fact]
    public void FrameRateSettingsScaleWithTimeScale()
    {
        Time.timeScale = 0.5f;
        Engine.Frame(0.02f);
        // The expected values are Settings' FPS 60 × 0.5 and 1 / FixedTimestep 50 ÷ 0.5.
        Assert.Equal((30, 0.04f), (Application.targetFrameRate, Time.fixedDeltaTime));
    }
}
