/*
 * Tracks a module's health, which damage lowers but never below zero.
 */
using UnityEngine;

public class Tank_Module : MonoBehaviour
{
    public float Health;
    public float ForceDivider;

    public void UpdateHealth(float Damage)
    {
        Health -= Damage;
        if(Health < 0)
        {
            Health = 0;
        }
    }
}
