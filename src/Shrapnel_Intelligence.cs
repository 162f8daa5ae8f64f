/*
 * When this piece leaves a contact, it collides again with the object in ShellCollider.
 */
using UnityEngine;

public class Shrapnel_Intelligence : MonoBehaviour
{
    public GameObject ShellCollider;

    private void OnCollisionExit()
    {
        Physics.IgnoreCollision(gameObject.GetComponent<Collider>(), ShellCollider.GetComponent<Collider>(), false);
    }
}
