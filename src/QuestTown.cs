/*
 * Holds a town's object transforms and materials and swaps textures onto them. SetTexture matches
 * each picked object to a transform by name and finds its material. It then either applies the
 * texture keyed by town id plus texture name or hides the renderer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//=============================================
//
//          QuestTownを管理
//
//=============================================
//
public class QuestTown : MonoBehaviour
{
#region Defines
#endregion

#region Properties

    public int m_TownNum;

    public UIWorldPartsParam m_WorldPartsParam;//Worldテストプレファブ専用

    public UITownPartsParam m_Param;//Townテストプレファブ専用

    [SerializeField]
    private List<Transform> m_TransList = new List<Transform>();
    public List<Transform> TransList
    {
        get { return m_TransList; }
    }

    [SerializeField]
    private List<Material> m_ObjMaterialList = new List<Material>();
    public List<Material> ObjMaterialList
    {
        get { return m_ObjMaterialList; }
    }

    public int m_AreaNum = 1;

    Dictionary<string, Texture2D> m_TownTextureDict = new Dictionary<string, Texture2D>();

    public Dictionary<string, Texture2D> TownTextureDict
    {
        get { return m_TownTextureDict; }
	}

#endregion

#region Methods
    // =================================================
    //
    //                     Method
    //
    // =================================================

    void Start()
	{

	}

    void Update()
    {

    }

    public void SetParam(UITownPartsParam param)
    {
		
    }

    public void SetTexture(Dictionary<string, Texture2D> texDict, string townId, UITownPartsParam param)
    {
        if (param == null)
        {
            return;
        }

        param.ObjList.ForEach(delegate(UITownPartsParam.PickObj obj)
        {
            // Objects with no transform of the same name in TransList are skipped.
            Transform trans = m_TransList.Find(t => t.name.Equals(obj.Name));
            if (trans != null)
            {
                Material changeMaterial = null;

                // The renderer's shared material is changed directly, so every renderer using that
                // material gets the new texture.
                if (trans.renderer.sharedMaterial != null )
                {
                    changeMaterial = trans.renderer.sharedMaterial;
                }
                else
                {
                    // Fallback: a listed material whose name minus "Town" equals the transform
                    // name, e.g. "TownGate" for a transform named Gate.
                    changeMaterial = ObjMaterialList.Find( mt => mt.name.Replace("Town",string.Empty).Equals(trans.name));
                }
                
                Texture2D changeTexture = null;
                // The key joins the town id and the texture name, e.g. town "3" and texture "Wall"
                // give "3Wall"; a missing key hides the object instead.
                if (texDict.TryGetValue(townId + obj.TextureName, out changeTexture))
                {
                    changeMaterial.mainTexture = changeTexture;
                    trans.renderer.enabled = true;
                }
                else
                {
                    trans.renderer.enabled = false;
                }
            }
        });
    }

    public void LoadTexture()
    {

    }
#endregion

}
