/*
 * Each frame turns this object toward the battle camera's facing direction flattened onto the
 * horizontal plane, so it turns only about the vertical axis.
 */
using UnityEngine;

public class RotationWithCamera : MonoBehaviour
{
    Transform camera_trans;
    Transform trans;

    void Start()
    {
        trans = transform;
        camera_trans = Singleton<BattleManager>.I.BattleCamera.transform;
    }


    void Update()
    {
        Vector3 camera_face = camera_trans.forward;
        camera_face = new Vector3(camera_face.x, 0, camera_face.z);
        camera_face.Normalize();
        trans.rotation = Quaternion.FromToRotation(Vector3.forward, camera_face);
    }
}
