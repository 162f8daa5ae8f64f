/*
 * Resolves what a shell does when it hits an object on the Tank_Armor or Tank_Module layer, and
 * destroys it after 15 seconds otherwise. On armor it adds the impact force to a curve-based
 * penetration value minus the effective armor thickness; if the sum is not negative and the angle
 * is within AngleThreshold, the shell passes through, is pushed on along -transform.right and can
 * spray shrapnel. On a module it turns the impact force into damage and removes the shell but
 * keeps its trail. Tank_Turret launches shells along the same -right axis.
 */
using UnityEngine;

public class Tank_Shell : MonoBehaviour
{
    [SerializeField] private AnimationCurve PenetrationAngleCurve;
    [SerializeField] private float AngleThreshold;
    [SerializeField] private bool Shrapnel;
    [SerializeField] private bool Once;
    /// <summary>
    /// Set only when Once is true, after the first shrapnel burst, so later penetrations spawn no
    /// more shrapnel.
    /// </summary>
    bool OnceActivated = false;
    [SerializeField] private int ShrapnelAmount;
    [SerializeField] private float ShrapnelForcePercentage;
    [SerializeField] private float ShrapnelRandomizer;
    [SerializeField] private GameObject ShrapnelPrefab;

    void Awake()
    {
        // Lifetime cap: the shell is removed 15 seconds after spawning.
        Destroy(gameObject, 15);
    }

    void FixedUpdate()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer("Tank_Armor")) //Collision with Tank_Armor
        {
            float ArmorThickness = collision.gameObject.GetComponent<Tank_Armor>().ArmorThickness;
            float MaterialStrength = collision.gameObject.GetComponent<Tank_Armor>().MaterialStrength;

            Vector3 ShellForwardVector = transform.forward;
            ShellForwardVector.Normalize();
            // Only the first contact point's normal is used for the angle.
            Vector3 ArmorNormalVector = collision.contacts[0].normal;
            ArmorNormalVector.Normalize();

            float ImpactAngle = Mathf.Acos(Vector3.Dot(ShellForwardVector, ArmorNormalVector))*Mathf.Rad2Deg;
            // Maps the angle's distance from 90 degrees onto 0..1: 90 gives 0, 45 or 135 gives
            // 0.5, 0 or 180 gives 1.
            float InputAngleScale = Mathf.Abs((ImpactAngle - 90) / 90);
            float BPValue = PenetrationAngleCurve.Evaluate(InputAngleScale);

            // Impulse over the fixed step gives an average contact force, e.g. impulse 2 with
            // fixedDeltaTime 0.02 gives 100.
            float ImpactForceMagnitude = collision.impulse.magnitude/Time.fixedDeltaTime;

            // Effective thickness is ArmorThickness over the cosine of the angle's offset from 90,
            // e.g. thickness 10 at offset 60 gives 20; times MaterialStrength it is subtracted
            // from the curve value, and near offset 90 the term grows very large.
            float FinalForce = BPValue - ArmorThickness/(Mathf.Cos(Mathf.Deg2Rad * Mathf.Abs(ImpactAngle - 90)))*MaterialStrength; //Result Value

            // A threshold of 60 allows an angle scale up to about 0.667.
            if(ImpactForceMagnitude + FinalForce >= 0 && InputAngleScale <= Mathf.Abs(AngleThreshold/90))
            {
                // Ignoring this armor collider lets the shell continue through it, shifted a tiny
                // step along transform.right and pushed with the leftover force.
                Physics.IgnoreCollision(collision.collider, GetComponent<Collider>());
                transform.position += transform.right*0.0000010f;
                gameObject.GetComponent<Rigidbody>().AddForce(-transform.right*(ImpactForceMagnitude + FinalForce));

                if(Shrapnel == true)
                {
                    if(OnceActivated == false)
                    {
                        // Pieces are children of a temporary parent at the hit point, so
                        // destroying it after 10 seconds removes the whole burst.
                        GameObject Parent = new GameObject("ShrapnelParent");
                        Parent.transform.position = gameObject.transform.position;
                        Destroy(Parent, 10);

                        for(int i = 0; i < ShrapnelAmount; i++)
                        {
                            // Each piece aims along transform.right jittered by up to
                            // ShrapnelRandomizer and is pushed the opposite way with
                            // ShrapnelForcePercentage of the leftover force.
                            Vector3 ShrapnelForwardVector = (transform.right + Random.insideUnitSphere*ShrapnelRandomizer).normalized;

                            GameObject ShrapnelPiece = Instantiate(ShrapnelPrefab, Parent.transform.position, Quaternion.LookRotation(ShrapnelForwardVector), Parent.transform);

                            // Pieces start out ignoring the armor and the shell; ShellCollider,
                            // set to the armor object below, lets Shrapnel_Intelligence restore
                            // the armor collision later.
                            Physics.IgnoreCollision(collision.collider, ShrapnelPiece.GetComponent<Collider>());
                            Physics.IgnoreCollision(GetComponent<Collider>(), ShrapnelPiece.GetComponent<Collider>());

                            ShrapnelPiece.GetComponent<Rigidbody>().AddForce(-ShrapnelForwardVector*((ImpactForceMagnitude + FinalForce)*ShrapnelForcePercentage));
                            ShrapnelPiece.GetComponent<Shrapnel_Intelligence>().ShellCollider = collision.gameObject;
                        }

                        if(Once == true)
                        {
                            OnceActivated = true;
                        }
                    }
                }
            }
        }
        if(collision.gameObject.layer == LayerMask.NameToLayer("Tank_Module")) //Collision with Tank_Module
        {
            // Damage is force over ForceDivider, e.g. force 500 with divider 50 removes 5 health.
            float ImpactForceMagnitude = collision.impulse.magnitude/Time.fixedDeltaTime;
            
            Tank_Module Module = collision.gameObject.GetComponent<Tank_Module>();

            Module.UpdateHealth(ImpactForceMagnitude/Module.ForceDivider);

            // The trail is unparented first so it stays in the scene after the shell is destroyed.
            transform.Find("Path Trail").transform.SetParent(null);
            Destroy(gameObject);
        }
    }
}
