/*
 * Aims a turret and its gun from mouse movement with the cursor locked. Mouse input moves target
 * angles, and each frame the applied angles chase those targets by at most their speed limit in
 * degrees per second, so quick mouse moves are followed gradually.
 */
using UnityEngine;

public class Turret_Rotate : MonoBehaviour
{
    [Header("General")]
    [SerializeField] private float lookSensitivity = 2f;
    [SerializeField] private float GunRotateLimit = 20f;

    [Header("Turret Traverse")]
    [SerializeField] private Transform Turret;
    [SerializeField] private float TurretSpeedLimit;
    private float TurretLimitedRotation;
    private float TurretTargetRotation;

    [Header("Gun Elevation")]
    [SerializeField] private Transform Gun;
    [SerializeField] private float GunSpeedLimit;
    private float GunTargetRotation;
    private float GunLimitedRotation;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        float LookX = Input.GetAxis("Mouse X") * lookSensitivity;
        float LookY = Input.GetAxis("Mouse Y") * lookSensitivity;

        GunTargetRotation -= LookY;
        // Only the gun target is clamped to plus or minus GunRotateLimit; the turret target
        // accumulates freely, so traverse is unlimited.
        GunTargetRotation = Mathf.Clamp(GunTargetRotation, -GunRotateLimit, GunRotateLimit);

        GunLimitedRotation = Mathf.MoveTowards(GunLimitedRotation, GunTargetRotation, GunSpeedLimit * Time.deltaTime);

        // Only the gun's local z is driven; its other axes keep their current values.
        Gun.localRotation = Quaternion.Euler(Gun.localRotation.eulerAngles.x, Gun.localRotation.eulerAngles.y, GunLimitedRotation);

        TurretTargetRotation += LookX;

        TurretLimitedRotation = Mathf.MoveTowards(TurretLimitedRotation, TurretTargetRotation, TurretSpeedLimit * Time.deltaTime);

        // Only the turret's local y is driven, keeping x and z from its current rotation.
        Turret.localRotation = Quaternion.Euler(Turret.localRotation.eulerAngles.x, TurretLimitedRotation, Turret.localRotation.eulerAngles.z);
    }
}
