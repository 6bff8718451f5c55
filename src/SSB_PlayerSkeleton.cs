/*
 * Builds a character through the CharacterGenerator on the same GameObject. InitWithDownLoadAsset
 * clones the CharaModel and asks the ResourceManager to load its assets. In the load callback it
 * generates one object from body, head and weapon, sets its layer and eye type, starts blinking
 * and detaches the weapon. The private helpers swap shaders on the built object's renderers or
 * particle systems, and forward motion and eye settings to the generator. Awake caches the
 * generator and transform, so it must run before any other member is used.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class SSB_PlayerSkeleton : MonoBehaviour {
    private CharaModel m_CharaModel = null;
    public CharaModel CharaModel { get { return m_CharaModel; }set { m_CharaModel = value; } }

    private Transform m_CacheTrans;
    public Transform CacheTrans {
        get {
            return m_CacheTrans;
        }
    }

	/// <summary>
	/// This reads the generator cached in Awake, so it fails if used earlier.
	/// </summary>
	public GameObject Head {
		get {
			return m_CacheGenerator.Head.gameObject;
		}
	}

	public CharacterGenerator CacheGenerator {
		get {
			return m_CacheGenerator;
		}
	}

    private GameObject m_CharaObj = null;
    private CharacterGenerator m_CacheGenerator;

    void Awake()
    {
        m_CacheTrans = GetComponent<Transform>();
        m_CacheGenerator = GetComponent<CharacterGenerator>();
    }


    /************ module load ******************/


    /// <summary>
    /// 事前ダウンロードしていたアセットを利用してキャラクター出力
    /// </summary>
    public void InitWithDownLoadAsset(CharaModel chara, LayerMaskDef layer = LayerMaskDef.GUIModel, Action oncomplete = null, Action onfailed = null)
    {
        // The clone keeps later edits to the caller's model out of this load.
        m_CharaModel = chara.Clone();
        Singleton<ResourceManager>.I.Load(m_CharaModel.GetLoadCommandList(),
                                          (Dictionary<string, ResourceHolder> resources) =>
        {
            // Unity's overloaded == reports a destroyed component as null, so a callback that
            // arrives after destruction does nothing.
            if (this == null) { return; }
            // A missing key makes the indexer throw, so the null check below only covers entries
            // that are present but empty.
            var body = resources[m_CharaModel.GetBodyModelPath()];
            var head = resources[m_CharaModel.GetHeadModelPath()];
            var weapon = resources[m_CharaModel.GetWeaponModelPath()];

			if (body == null || head == null || weapon == null) {
                if (onfailed != null)
                {
				    onfailed();
                }
				return;
			}

			m_CharaObj = m_CacheGenerator.Generate(body.Resource, head.Resource, weapon.Resource, true);
            m_CharaObj.SetLayer((int)layer);

			SetEyeType(
                m_CharaModel.IsMan(),
                m_CharaModel.avatar.eye
			);

			m_CacheGenerator.StartBlink();

			// The weapon moves to the scene root and no longer follows the character.
			m_CacheGenerator.GetWeaponObject().transform.parent = null;

            // oncomplete runs only on the success path, and onfailed only when an asset is null.
            if (oncomplete != null) { oncomplete(); }
        });
    }


    /************ interface ******************/


    private void SetShader(string shader_name, bool use_instance = false, bool apply_eye = false)
    {
        if (m_CharaObj == null)
        {
            return;
        }

        Renderer[] renderers = m_CharaObj.GetComponentsInChildren<Renderer>(true);
        if (renderers == null)
        {
            return;
        }

        Shader shader = Shader.Find(shader_name);
        foreach(Renderer renderer in renderers)
        {
            int length = renderer.sharedMaterials.Length;
            // Every slot gets a new Material copied from the shared one, so the originals stay
            // unchanged.
            var materialns = new Material[length];
            for (int i = 0; i < length; i++)
            {
                // instance化
                materialns[i] = new Material(renderer.sharedMaterials[i]);

                // 目は適用しない
                if (materialns[i].name.Contains("eye"))
                {
                    // With apply_eye false, eye materials are still copies but keep their original
                    // shader.
                    if (!apply_eye) continue;
                }
                materialns[i].shader = shader;
            }

            // マテリアルインスタンスの変更
            if (use_instance)
            {
                // Both branches assign the same freshly copied array; use_instance only picks
                // which property receives it.
                renderer.materials = materialns;
            }
            else
            {
                renderer.sharedMaterials = materialns;
            }
        }
    }

    private void SetShaderForEffect(string shader_name)
    {
        if (m_CharaObj == null)
        {
            return;
        }

        ParticleSystem[] renderers = m_CharaObj.GetComponentsInChildren<ParticleSystem>(true);
        if (renderers == null)
        {
            return;
        }

        Shader shader = Shader.Find(shader_name);
        if (shader == null)
        {
            return;
        }

        foreach (ParticleSystem ps in renderers)
        {
            if (ps == null)
            {
                continue;
            }

            // These checks return instead of continuing, so a particle system without a renderer
            // or material ends the loop. Any later systems keep their shader.
            if (ps.renderer == null)
            {
                return;
            }

            if (ps.renderer.sharedMaterial == null)
            {
                return;
            }

            // The shared material is edited in place, so everything else using it changes too.
            ps.renderer.sharedMaterial.shader = shader;
        }
        return;
    }

    private void SetMotion(RuntimeAnimatorController controller)
    {
        m_CacheGenerator.SetMotion(controller);
    }

    private void SetEyeType(bool isMan, int eye)
    {
        m_CacheGenerator.SetEyeType(isMan, eye, true);
    }

    /// <summary>
    /// The eye type is set before blinking starts, in the same order as the load callback.
    /// </summary>
    private void StartBlink(CharaModel chara)
    {
        this.SetEyeType(chara.IsMan(), chara.avatar.eye);
        m_CacheGenerator.StartBlink();
    }
}
