/*
 * Runs a tank gun's magazine, reload and firing from player input and mirrors the counts on
 * optional UI. Awake picks the second BulletSelection entry as the shell, fills the magazine and
 * hides the reload widgets; Update starts the reload coroutine on R and calls Shoot on Fire1 while
 * rounds remain. The magazine (currentammo, up to maxAmmo) and the reserve (FullAmmo) are shared
 * by AddAmmo, reload and Shoot, and each rewrites the "current/reserve" text after changing them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Tank_Turret : MonoBehaviour
{
    [Header("Stats")]
    public bool Paused = false;
    /// <summary>
    /// Magazine size; reload tops currentammo back up to it from FullAmmo.
    /// </summary>
    public int maxAmmo = 1;
    /// <summary>
    /// Reserve rounds held outside the magazine.
    /// </summary>
    public int FullAmmo = 100;
    public float reloadTime = 1f;
    public bool isreloading;
    public bool semiAuto = true;
    public float Force;

    [Header("References")]
    public Slider ReloadSlider;
    public TextMeshProUGUI ReloadTimer;
    public TextMeshProUGUI AmmoUI;
    public ParticleSystem muzzleFlash;
    GameObject impactGO;
    public GameObject[] BulletSelection;
    GameObject Bullet; 
    public Transform ShootTrans;
    public Transform MuzzlePoint;
    public bool WaitBetween;
    bool CanShoot;

    public void AddAmmo(int Amount)
    {
        FullAmmo += Amount;
        if(AmmoUI != null)
        {
            AmmoUI.text = currentammo.ToString() + "/" + FullAmmo.ToString();
        }
    }

    void Awake()
    {
        // Index 1 requires BulletSelection to hold at least two entries.
        Bullet = BulletSelection[1];
        CanShoot = true;
        currentammo = maxAmmo;

        if(AmmoUI == null)
        {
            // Without an assigned AmmoUI, falls back to the tagged object; the null-conditional
            // leaves AmmoUI null if none has the tag.
            AmmoUI = GameObject.FindGameObjectWithTag("AmmoUI")?.GetComponent<TextMeshProUGUI>();
        }

        if(AmmoUI != null)
        {
            AmmoUI.text = currentammo.ToString() + "/" + FullAmmo.ToString();
        }

        if(ReloadSlider != null)
        {
            // Slider range equals reloadTime so reload can write elapsed seconds straight into its
            // value.
            ReloadSlider.maxValue = reloadTime;
            ReloadSlider.value = reloadTime;
            ReloadSlider.gameObject.SetActive(false);
        }

        if(ReloadTimer != null)
        {
            ReloadTimer.gameObject.SetActive(false);
        }
    }

    int currentammo;
    float nextTimeToFire = 0f;


    void Update()
    {
        // The isreloading check stops a second coroutine starting mid-reload, and a full magazine
        // never reloads.
        if(isreloading == false && Input.GetKeyDown(KeyCode.R) && currentammo < maxAmmo && Paused == false)
        {
            StartCoroutine(reload());
        }
        Input.GetKeyDown(KeyCode.V);

        if(currentammo > 0)
        {
            // GetButtonDown is true only on the press frame, so holding Fire1 fires once.
            if(Input.GetButtonDown("Fire1") && Time.time >= nextTimeToFire && Paused == false && CanShoot == true)
            {
                Shoot();
            }
        }
        
        
        if(currentammo <= 0)
        {
            if(Input.GetButtonDown("Fire1") && Time.time >= nextTimeToFire && Paused == false)
            {
            }
            
        }
    }

    IEnumerator reload() //Reload Behaviour
    {
        // With an empty reserve the coroutine ends at once and isreloading stays false.
        if(FullAmmo > 0)
        {
            isreloading = true;

            if(ReloadSlider != null)
            {
                ReloadSlider.gameObject.SetActive(true);
            }

            if(ReloadTimer != null)
            {
                ReloadTimer.gameObject.SetActive(true);
            }
            float ReloadVisual = 0;

            float elapsed = 0f;

            // Steps once per frame until reloadTime seconds pass, moving the slider and showing
            // time left in tenths, e.g. 1.23 left shows 1.2.
            while (elapsed < reloadTime) {
                elapsed += Time.deltaTime;

                if(ReloadSlider != null)
                {
                    ReloadSlider.value = elapsed;
                }

                if(ReloadTimer != null)
                {
                    ReloadVisual = (Mathf.Round((reloadTime - elapsed)*10))*0.1f;

                    // Rounding can show slightly more than reloadTime, so the shown value is
                    // capped at it.
                    if(ReloadVisual >= reloadTime) {
                        ReloadVisual = reloadTime;
                    }
            
                    ReloadTimer.text = ReloadVisual.ToString();
                }

                yield return null;
            }

            // Loads the gap to maxAmmo, or the whole reserve if smaller: maxAmmo 5, currentammo 1,
            // FullAmmo 3 loads 3, leaving 4/0.
            int AmmoToLoad = maxAmmo - currentammo;
            AmmoToLoad = (FullAmmo - AmmoToLoad >= 0) ? AmmoToLoad : FullAmmo;
            currentammo += AmmoToLoad;
            FullAmmo -= AmmoToLoad;

            if(FullAmmo < 0)
            {
                FullAmmo = 0;
            }

            if(AmmoUI != null)
            {
                AmmoUI.text = currentammo.ToString() + "/" + FullAmmo.ToString();
            }

            isreloading = false;

            if(ReloadSlider != null)
            {
                ReloadSlider.value = reloadTime;
                ReloadSlider.gameObject.SetActive(false);
            }

             if(ReloadTimer != null)
            {
                ReloadTimer.gameObject.SetActive(false);
            }
        }
    }

    void Shoot()
    {
        // The shell takes ShootTrans's rotation and is pushed along -ShootTrans.right, the axis
        // Tank_Shell treats as its travel direction.
        GameObject shell = Instantiate(Bullet, ShootTrans.position, ShootTrans.rotation);
        shell.GetComponent<Rigidbody>().AddForce(-ShootTrans.right*Force);
        currentammo--;

        if(AmmoUI != null)
        {
            AmmoUI.text = currentammo.ToString() + "/" + FullAmmo.ToString();
        }
    }
}
