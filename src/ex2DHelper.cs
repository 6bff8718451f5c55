/*
 * Both MonoBehaviours act once in Start. MoveToGUICameraPosition moves its object to the GUI
 * camera only when a GUIManager and camera exist. SetUV adds Offset to every UV of the first
 * MeshFilter on itself or its children.
 */
using UnityEngine;

public class MoveToGUICameraPosition : MonoBehaviour
{
    void Start()
    {
        if (Singleton<GUIManager>.I)
        {
            Camera camera = Singleton<GUIManager>.I.GUICamera;
            if (camera)
            {
                transform.position = camera.transform.position;
            }
        }
    }
}

public class SetUV : MonoBehaviour
{
    public Vector2 Offset;

    void Start()
    {
        var mf = GetComponentInChildren<MeshFilter>();
        int vertexNum = mf.mesh.vertices.Length;
        Vector2[] uvs = new Vector2[vertexNum];

        uvs = mf.mesh.uv;
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(uvs[i].x + Offset.x, uvs[i].y + Offset.y);
        }

        // mesh.uv returns a copy, so the shifted array takes effect only once it is assigned back
        // here.
        mf.mesh.uv = uvs;
    }
}
