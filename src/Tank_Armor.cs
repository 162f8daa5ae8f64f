/*
 * Holds per-plate armor values that Tank_Shell reads on impact.
 */
using UnityEngine;

public class Tank_Armor : MonoBehaviour
{
    public float ArmorThickness;
    public float MaterialStrength;
    public float AngleThreshold;
}
