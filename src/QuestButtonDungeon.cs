/*
 * Sets up a dungeon quest button's background quad and collider from a texture and a size; the
 * string overload loads the texture from Resources and hands it to the texture overload.
 */
using UnityEngine;

public class QuestButtonDungeon : MonoBehaviour
{
    #region define

    #endregion

    #region member

    public EX2D_Button m_Button;

    public BoxCollider m_Collider;

    public Renderer m_BgMaterial;

    #endregion

    #region UnityMethod
    #endregion

    #region Method

    public void SetData(string texName, Vector2 size)
    {
        if (string.IsNullOrEmpty(texName))
        {
            return;
        }

        // Textures are looked up under a fixed Resources folder; an empty name or a failed load
        // leaves the button unchanged.
        string texPath = "UI/World/01/Textures/" + texName;

        Texture2D texObj = Resources.Load(texPath) as Texture2D;

        if (texObj != null)
        {
            SetData(texObj, size);
        }
    }

    public void SetData(Texture2D tex, Vector2 size)
    {
        if (m_BgMaterial != null && m_BgMaterial.material != null)
        {
            m_BgMaterial.material.mainTexture = tex;

            Transform trans = m_BgMaterial.transform;

            trans.localScale = new Vector3(size.x, size.y, 1f);

            Vector3 localPos = trans.localPosition;

            // Raising the quad by half its height puts its bottom edge on the button's origin,
            // e.g. a height of 2 gives y = 1.
            localPos.y = size.y / 2;

            trans.localPosition = localPos;

            trans.localRotation = Quaternion.Euler(20f, 0, 0);
        }

        if (m_Collider != null)
        {
            m_Collider.size = size;
            // The collider matches the quad's size and offset; its depth is 0 because size is a
            // Vector2.
            m_Collider.center = new Vector3(0, size.y / 2);
        }
    }

    #endregion
}
