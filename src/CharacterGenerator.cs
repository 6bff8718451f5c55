/*
 * Builds one skinned character from separate body and head models. Each part is cloned into a
 * CharacterElement, which also notes the particle effects the part carries. Generate merges the
 * parts' meshes, materials and bones onto one renderer attached to a skeleton cloned from a
 * prefab; Intiialize creates that skeleton, and Reset destroys it so the next call rebuilds it.
 * Generate consumes the queued parts, so each merge needs parts freshly queued by LoadModel or by
 * a Generate overload. After merging, the component can attach a weapon, run an eye-blink
 * coroutine that shifts the eye texture offset, and rescale effect particles every frame from
 * their recorded start sizes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns one cloned part model until Generate merges and destroys it. EffectDict keys each parented
/// particle system by its parent's name, so Generate can reattach the effect to the skeleton bone
/// with that name.
/// </summary>
[System.Serializable]
public class CharacterElement
{
    public class EffectKVP
    {
        public string key;
        public GameObject value;

        public EffectKVP(string _key, GameObject _val)
        {
            key = _key;
            value = _val;
        }
    }

    private GameObject m_Clone;
    private List<EffectKVP> m_EffectDict = new List<EffectKVP>();
    public List<EffectKVP> EffectDict { get { return m_EffectDict; } }

    /// <summary>
    /// Loads the part from Resources. A missing asset logs an error and leaves m_Clone null. Unlike
    /// the other two constructors, this one does not reassign shaders.
    /// </summary>
    public CharacterElement(string path)
    {
        GameObject file = Resources.Load(path) as GameObject;
        if (file == null)
        {
            Debug.LogError("Model File is not Found : " + path);
            return;
        }
        m_Clone = Object.Instantiate(Resources.Load(path)) as GameObject;

        ParticleSystem[] particles = m_Clone.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem p in particles)
        {
            // Only particles that have a parent are recorded, so a particle system on the clone's
            // root object is skipped.
            Transform t = p.transform.parent;
            if (t != null)
            {
                m_EffectDict.Add(new EffectKVP(t.gameObject.name, p.gameObject));
            }
        }
    }

    /// <summary>
    /// An object that isn't a GameObject casts to null, and AdjustComponent returns early on null.
    /// </summary>
    public CharacterElement(Object obj)
    {
        m_Clone = Object.Instantiate(obj) as GameObject;
        AdjustComponent(m_Clone);
    }

    public CharacterElement(AssetBundle assetBundle)
    {
        m_Clone = Object.Instantiate(assetBundle.mainAsset) as GameObject;
        AdjustComponent(m_Clone);
    }

    /// <summary>
    /// Records effects the same way the path constructor does. It then sets every material on plain
    /// and skinned mesh renderers to the shader that Shader.Find returns for that material's own
    /// shader name. Because sharedMaterials are edited, the change reaches every renderer that uses
    /// those material assets.
    /// </summary>
    private void AdjustComponent(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem p in particles)
        {
            Transform t = p.transform.parent;
            if (t != null)
            {
                m_EffectDict.Add(new EffectKVP(t.gameObject.name, p.gameObject));
            }
        }

        // Shaderを強制的に割り当てる
        {
            //通常メッシュ
            var meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();
            foreach (var meshRenderer in meshRenderers)
            {
                var materials = meshRenderer.sharedMaterials;
                foreach(var material in materials)
                {
                    if(material == null)
                    {
                        continue;
                    }

                    material.shader = Shader.Find(material.shader.name);
                }
            }

            //スキンメッシュ
            var skinnedMeshRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
            {
                var materials = skinnedMeshRenderer.sharedMaterials;
                foreach (var material in materials)
                {
                    if (material == null)
                    {
                        continue;
                    }

                    material.shader = Shader.Find(material.shader.name);
                }
            }
        }
    }

    /// <summary>
    /// Generate calls this once the part's mesh, bones and effects have been copied; Object.Destroy
    /// removes the clone at the end of the frame, not at once.
    /// </summary>
    public void DestroyObj()
    {
        Object.Destroy(m_Clone);
    }

    public SkinnedMeshRenderer GetSkinnedMeshRenderer()
    {
        return m_Clone.GetComponentInChildren<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// Names come back in the renderer's bone order, so index i names bones[i]; Generate matches
    /// these names to transforms under the skeleton.
    /// </summary>
    public string[] GetBoneNames()
    {
        SkinnedMeshRenderer smr = GetSkinnedMeshRenderer();

        Transform[] bones = smr.bones;

        string[] names = new string[bones.Length];
        for (int i = 0; i < bones.Length; ++i)
        {
            names[i] = bones[i].name;
        }
        return names;
    }

}

public class CharacterGenerator : MonoBehaviour
{
    /// <summary>
    /// Intiialize looks up these transform names in the cloned skeleton.
    /// </summary>
    private static readonly string WEAPON_R_NULL_NAME = "Wep_null_R";
    private static readonly string WEAPON_L_NULL_NAME = "Wep_null_L";
    private static readonly string HEAD_NAME = "Head";
    public static readonly string UIPlayerPrefabPath = "Prefabs/UI/UIPlayer";

    public enum PARTS_INDEX
    {
        BODY = 0,
        HEAD,
        MAX_NUM,
    }

    private Transform m_RightWeaponNull;
    private Transform m_LeftWeaponNull;
    private Transform m_Head;
    /// <summary>
    /// Guards Intiialize so the skeleton is cloned once; only Reset clears it.
    /// </summary>
    private bool m_Initialize = false;

    /// <summary>
    /// Renderer added to the skeleton clone; Generate writes the merged mesh, bones and materials
    /// into it.
    /// </summary>
    private SkinnedMeshRenderer m_MeshRenderer;
    private GameObject m_SkeletonClone;
    private Vector3 old_scale = Vector3.one;

    [SerializeField]
    public Shader m_MetalFadeShader;

    [SerializeField]
    private GameObject m_SkeletonPrefab;

    [SerializeField]
    private CharacterBoneInfo m_BoneInfo;

    private string m_FaceId;

    /// <summary>
    /// Index into the face's offset array. A value of -1 turns blinking off, and SetEyeType stores
    /// a one-based eye number minus one.
    /// </summary>
    [SerializeField]
    private int m_EyeType;

    private bool m_IsMan = true;

    /// <summary>
    /// Parts waiting to be merged, indexed by PARTS_INDEX; Generate sets each slot back to null
    /// after using it.
    /// </summary>
    private CharacterElement[] m_Elements = new CharacterElement[(int)PARTS_INDEX.MAX_NUM];

    public struct CharacterBounds
    {
        public Vector3 min;
        public Vector3 max;
    };


    /// <summary>
    /// For each face id, the base eye texture offset per eye type; InitEyetextureOffset fills it.
    /// </summary>
    Dictionary<string,Vector2[]> m_EyeTextureOffset = new Dictionary<string,Vector2[]>();
    /// <summary>
    /// Maps a particle instance id to the start size recorded at generation, which is the base that
    /// ResizeEffect scales from.
    /// </summary>
    Dictionary<int, float> effect_startsize = new Dictionary<int, float>();



    void Awake()
    {
        Intiialize();

    }

    /// <summary>
    /// Clones the skeleton prefab under this object and finds the weapon and head transforms by
    /// name, inactive children included. A name that isn't found leaves its field unchanged. The
    /// flag is set before cloning, so only Reset allows another attempt.
    /// </summary>
    void Intiialize()
    {
        if (m_Initialize == false)
        {
            InitEyetextureOffset();

            m_Initialize = true;

            m_SkeletonClone = Instantiate(m_SkeletonPrefab) as GameObject;
            if (m_SkeletonClone != null)
            {
                m_SkeletonClone.transform.parent = gameObject.transform;
                m_SkeletonClone.transform.ClearLocal();

                m_MeshRenderer = m_SkeletonClone.AddComponent<SkinnedMeshRenderer>();

                Transform[] transforms = m_SkeletonClone.GetComponentsInChildren<Transform>(true);

                foreach (Transform bone in transforms)
                {
                    if (bone.name == WEAPON_R_NULL_NAME)
                    {
                        m_RightWeaponNull = bone;
                        continue;
                    }
                    if (bone.name == WEAPON_L_NULL_NAME)
                    {
                        m_LeftWeaponNull = bone;
                        continue;
                    }

                    if (bone.name == HEAD_NAME)
                    {
                        m_Head = bone;
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the flag and destroys the skeleton clone, detaching its animator controller first.
    /// The next Intiialize, reached through any Generate, clones a new skeleton; until then the
    /// weapon and head fields keep their old references.
    /// </summary>
    public void Reset()
    {
        m_Initialize = false;

        if (m_SkeletonClone == null)
        {
            return;
        }

        var animator = m_SkeletonClone.GetComponent<Animator>();
        if (animator != null)
        {
            animator.runtimeAnimatorController = null;
        }

        if (m_SkeletonClone != null)
        {
            Destroy(m_SkeletonClone);
            m_SkeletonClone = null;
        }
    }

    /// <summary>
    /// Queues both parts from Resources paths and merges them; this overload attaches no weapon and
    /// starts no blinking.
    /// </summary>
    public GameObject Generate(string body_path, string head_path)
    {
        Intiialize();

        m_Elements[(int)PARTS_INDEX.BODY] = new CharacterElement(body_path);
        m_Elements[(int)PARTS_INDEX.HEAD] = new CharacterElement(head_path);

        return Generate();
    }

    /// <summary>
    /// Blinking starts only when the object is active, the eye type isn't -1, the face id has an
    /// offset table, the eye type indexes inside that table, and a GUIManager instance exists. For
    /// example, eye type 3 fails the length check, because each table holds three offsets.
    /// </summary>
    public void StartBlink()
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        //目無しは処理しない
        if (m_EyeType == -1)
        {
            return;
        }
        //目テクスチャ無しは処理しない
        if (m_EyeTextureOffset.ContainsKey(m_FaceId) == false)
        {
            return;
        }
        //目テクスチャインデックス化け
        if (m_EyeTextureOffset[m_FaceId].Length <= m_EyeType)
        {
            return;
        }


        if (Singleton<GUIManager>.I)
        {
            EnableEyeBlinking = true;
            StartCoroutine(Blink());
        }

    }

    /// <summary>
    /// Clears the flag that the running Blink loop checks, so the loop holds the base offset each
    /// frame instead of ending; the table is rebuilt with the same values.
    /// </summary>
    public void PauseBlink()
    {
        EnableEyeBlinking = false;
        InitEyetextureOffset();
    }

    public void RestartBlink()
    {
        EnableEyeBlinking = true;
    }

    /// <summary>
    /// Returns the first material whose name contains eye, or null when there is none.
    /// </summary>
    Material GetEyeMaterialNo()
    {
        for (int i = 0; i < m_MeshRenderer.materials.Length; ++i)
        {
            if (m_MeshRenderer.materials[i].name.Contains("eye"))
            {
                return m_MeshRenderer.materials[i];
            }
        }
        return null;
    }
    public bool EnableEyeBlinking { get; private set; }
    /// <summary>
    /// Waits a random 0 to 3 seconds and then loops until stopped. While enabled it lowers the
    /// offset's y by 0.125 for 0.1 seconds, restores it and waits 3 seconds; for face m1 and eye
    /// type 1 that is (0.375, 0) to (0.375, -0.125) and back. The flag is read only at the top of
    /// each pass, so a pause takes effect after the current cycle. Without an eye material the
    /// coroutine ends at once.
    /// </summary>
    public IEnumerator Blink()
    {
        var eye_material = GetEyeMaterialNo();
        if (eye_material != null)
        {
            float wait_time = UnityEngine.Random.Range(0, 3.0f);
            yield return new WaitForSeconds(wait_time);
            if (0 <= m_EyeType)
            {
                while (true)
                {
                    if (EnableEyeBlinking)
                    {
                        Vector2 offset = m_EyeTextureOffset[m_FaceId][m_EyeType];
                        offset.y = offset.y - 0.125f;
                        eye_material.SetTextureOffset("_MainTex", offset);

                        yield return new WaitForSeconds(0.1f);

                        eye_material.SetTextureOffset("_MainTex", m_EyeTextureOffset[m_FaceId][m_EyeType]);

                        yield return new WaitForSeconds(3.0f);
                    }
                    else
                    {
                        eye_material.SetTextureOffset("_MainTex", m_EyeTextureOffset[m_FaceId][m_EyeType]);
                        yield return null; //次フレームまで
                    }
                }
            }

        }
    }

    /// <summary>
    /// Coroutines are stopped first, so a Blink started for an earlier merge stops writing to the
    /// material it captured.
    /// </summary>
    public GameObject Generate(Object body, Object head, Object weapon, bool enable_eye_animation = true)
    {
        StopAllCoroutines();
        GameObject weaponObject = weapon as GameObject;
        GameObject head_prefab = head as GameObject;
        GameObject body_prefab = body as GameObject;

        if (head_prefab != null)
        {
            // A head name containing _f1_, _f2_ or _f3_ sets IsMan to false.
            if ((head_prefab.name.Contains("_f1_")) ||//顔番号にf1を含む　
                (head_prefab.name.Contains("_f2_")) ||//顔番号にf2を含む
                (head_prefab.name.Contains("_f3_")))   //顔番号にf3を含む
            {
                m_IsMan = false;
            }
        }

        // The face id is the two characters at index 2 and 3 of the head name, so ABm1CD gives m1.
        // It has to match a key in the offset table for blinking to start.
        m_FaceId = head_prefab.name.Substring(2, 2);

        Intiialize();

        m_Elements[(int)PARTS_INDEX.BODY] = new CharacterElement(body_prefab);
        m_Elements[(int)PARTS_INDEX.HEAD] = new CharacterElement(head_prefab);

        // The merged character is this generator's own object, so GenerateWeapon finds this
        // component on it for the weapon transform.
        var ret = Generate();
        GenerateWeapon(ret, weaponObject);

        if (enable_eye_animation)
        {
            StartBlink();
        }

        return ret;
    }

    public GameObject GenerateWithAsseBundle(AssetBundle bodyAsset, AssetBundle headAsset, AssetBundle weaponAsset, bool enable_eye_animation = true)
    {
        return Generate(bodyAsset.mainAsset, headAsset.mainAsset, weaponAsset.mainAsset, enable_eye_animation);
    }

    /// <summary>
    /// Looks for a WeaponControl on the generated character, then among the children of this
    /// object's parent; if there is neither, or no weapon asset, nothing is created. The weapon
    /// goes on the right weapon transform, and its particles' start sizes join the table that
    /// ResizeEffect reads.
    /// </summary>
    public void GenerateWeapon(GameObject generateCharacter, Object weaponAsset)
    {
        if (weaponAsset == null)
        {
            return;
        }
        WeaponControl weaponControl = generateCharacter.GetComponent<WeaponControl>();

        if (weaponControl == null)
        {
            if (transform.parent == null)
            {
                return;
            }
            weaponControl = transform.parent.GetComponentInChildren<WeaponControl>();
            if (weaponControl == null)
            {
                return;
            }
        }

        weaponControl.CreateWeapon(weaponAsset, generateCharacter.GetComponent<CharacterGenerator>().RightWeaponNull);

        var particles = weaponControl.Weapon.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem particle in particles)
        {
            if (particle != null)
            {
                effect_startsize.Add(particle.GetInstanceID(), particle.startSize);
            }
        }

    }

    public void GenerateWeapon(GameObject generateCharacter, AssetBundle weaponAsset)
    {
        GenerateWeapon(generateCharacter, weaponAsset.mainAsset);
    }

    /// <summary>
    /// Checks only this object, while GenerateWeapon also searches the parent's children.
    /// </summary>
    public GameObject GetWeaponObject()
    {
        WeaponControl weaponController = GetComponent<WeaponControl>();
        if (weaponController != null)
        {
            return weaponController.Weapon;
        }

        return null;
    }

    /// <summary>
    /// Removes effects attached by an earlier merge. Then, for each queued part in PARTS_INDEX
    /// order, it adds the part's materials, one combine entry per submesh, and the part's bones
    /// matched by name to transforms under this object. The part's effects are cloned onto the
    /// matched bones and the part is destroyed. Finally the merged mesh replaces the renderer's
    /// mesh.
    /// </summary>
    public GameObject Generate()
    {
        effect_startsize = new Dictionary<int, float>();

        if (m_SkeletonClone != null)
        {
            ParticleSystem[] particles = SkeletonClone.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i] != null)
                    Destroy(particles[i].gameObject);
            }
        }
        Intiialize();

        List<CombineInstance> instances = new List<CombineInstance>();
        List<Material> materials = new List<Material>();
        List<Transform> bones = new List<Transform>();
        //生成したボーン達
        Transform[] generated_bones = gameObject.GetComponentsInChildren<Transform>(true);
        for (int ii = 0; ii < (int)PARTS_INDEX.MAX_NUM; ++ii)
        {
            CharacterElement element = m_Elements[ii];
            if (element == null)
            {
                continue;
            }

            SkinnedMeshRenderer skinnedMeshRenderer = element.GetSkinnedMeshRenderer();

            materials.AddRange(skinnedMeshRenderer.sharedMaterials);

            // The bone list is appended once per submesh, so a part with two submeshes contributes
            // its bone names twice.
            for (int j = 0; j < skinnedMeshRenderer.sharedMesh.subMeshCount; ++j)
            {
                CombineInstance combineInstance = new CombineInstance();
                combineInstance.mesh = skinnedMeshRenderer.sharedMesh;
                combineInstance.subMeshIndex = j;
                instances.Add(combineInstance);

                foreach (string name in element.GetBoneNames())
                {
                    // The first transform with the name wins, and a bone name with no match adds
                    // nothing.
                    foreach (Transform bone in generated_bones)
                    {
                        if (bone.name != name)
                        {
                            continue;
                        }

                        bones.Add(bone);
                        break;
                    }
                }
            }

            //パーツに含まれているエフェクトも同時に生成しちゃう
            foreach (CharacterElement.EffectKVP kvp in element.EffectDict)
            {
                // Searches the bones gathered so far, including those of earlier parts, for the
                // one named after the effect's original parent.
                Transform obj = bones.Find((Transform b) => { return b.gameObject.name == kvp.key; });

                if (obj != null)
                {
                    var t_go = Instantiate(kvp.value) as GameObject;

                    if (t_go != null)
                    {
                        t_go.transform.parent = obj;

                        // 位置・回転を反映する.
                        Transform new_t = t_go.transform;
                        // Local pose is copied from the source effect because setting
                        // Transform.parent keeps the world position, not the local one.
                        Transform old_t = kvp.value.transform;

                        if (new_t != null && old_t != null)
                        {
                            new_t.localPosition = old_t.localPosition;
                            new_t.localRotation = old_t.localRotation;
                        }
                    }
                }
            }

            element.DestroyObj();
            m_Elements[ii] = null;

            // Rebuilt after each part from every particle under the skeleton, so after the loop it
            // holds the start sizes of all attached effects.
            effect_startsize.Clear();

            var particles = SkeletonClone.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem particle in particles)
            {
                if (particle != null)
                {
                    effect_startsize.Add(particle.GetInstanceID(), particle.startSize);
                }
            }
        }

        SkinnedMeshRenderer smr = MeshRenderer;
        //頭部分も含んで一体化
        smr.sharedMesh = new Mesh();
        // With mergeSubMeshes false, each combine entry stays its own submesh, so submesh i lines
        // up with materials[i]; with useMatrices false, the source transforms are ignored.
        smr.sharedMesh.CombineMeshes(instances.ToArray(), false, false);
        smr.bones = bones.ToArray();
        smr.sharedMaterials = materials.ToArray();
        smr.gameObject.SetLayer((int)LayerMaskDef.GUIModel);

        //Shaderを強制的に割り当てる
        foreach (var material in smr.sharedMaterials)
        {
            material.shader = Shader.Find(material.shader.name);
        }

        return gameObject;
    }

    #region [サイズ調整の為]エフェクトのリサイズ

    /// <summary>
    /// Resets each particle's local scale to one, then sets its start size to the recorded base
    /// times the mean of its world x and y scale. For example, a base of 0.5 under a world scale of
    /// (2, 4, 1) gives 0.5 × 3 = 1.5. Particles with no recorded base keep their current size.
    /// </summary>
    public void ResizeEffect()
    {
        //エフェクト達
        ParticleSystem[] particles = SkeletonClone.GetComponentsInChildren<ParticleSystem>();

        Transform root = SkeletonClone.transform;

        foreach (ParticleSystem particle in particles)
        {
            if (particle == null)
                continue;

            particle.transform.localScale = Vector3.one;

            int ID = particle.GetInstanceID();

            if (!effect_startsize.ContainsKey(ID))
                continue;

            //ルート要素から見たスケール値をゲットして平均化
            Vector3 lossy_scale = particle.transform.lossyScale;
            float scale_value = effect_startsize[ID] * (lossy_scale.x + lossy_scale.y) / 2;

            // Start size is written only when it actually differs.
            if (Mathf.Abs(particle.startSize - scale_value) > float.Epsilon)
            {
                particle.startSize = scale_value;
            }
        }
    }

    #endregion

    /// <summary>
    /// Runs every frame so that effect sizes follow scale changes of the character.
    /// </summary>
    void Update()
    {
        //アイドル中とかは大きさが変わったらリサイズ
        if (SkeletonClone != null)
        {
            ResizeEffect();
        }
    }

    /// <summary>
    /// Needs the skeleton clone; the manager's controller array is indexed by the weapon type's
    /// numeric value.
    /// </summary>
    public void SetMotion(WeaponParameter.TYPE weapon_type)
    {
        var animator = m_SkeletonClone.GetComponent<Animator>();
        if (animator != null)
        {
            animator.runtimeAnimatorController = Singleton<CharacterManager>.I.WeaponAnimationController[(int)weapon_type];
        }
    }

    public void SetMotion(RuntimeAnimatorController controller)
    {
        var animator = m_SkeletonClone.GetComponent<Animator>();
        if (animator != null)
        {
            animator.runtimeAnimatorController = controller;
        }
    }



    /// <summary>
    /// Queues a part for the next Generate(); a part already queued in that slot is replaced.
    /// </summary>
    public void LoadModel(string path, PARTS_INDEX index)
    {
        m_Elements[(int)index] = new CharacterElement(path);
    }

    public Transform RightWeaponNull
    { get { return m_RightWeaponNull; } }

    public Transform LeftWeaponNull
    { get { return m_LeftWeaponNull; } }

    public Transform Head
    { get { return m_Head; } }

    public bool IsMan { get { return m_IsMan; } }
    public CharacterElement[] Elements { get { return m_Elements; } }

    public SkinnedMeshRenderer MeshRenderer { get { return m_MeshRenderer; } set { m_MeshRenderer = value; } }

    public GameObject SkeletonClone { get { return m_SkeletonClone; } }

    /// <summary>
    /// Keys are the face ids that Generate extracts, and each array holds three offsets indexed by
    /// eye type.
    /// </summary>
    void InitEyetextureOffset()
    {
        m_EyeTextureOffset.Clear();
        m_EyeTextureOffset.Add("m1", new Vector2[] { new Vector2(0, 0), new Vector2(0.375f, 0), new Vector2(0.75f, 0) });
        m_EyeTextureOffset.Add("m2", new Vector2[] { new Vector2(0, 0), new Vector2(0.375f, 0), new Vector2(0.75f, 0) });
        m_EyeTextureOffset.Add("m3", new Vector2[] { new Vector2(0, 0), new Vector2(0.375f, 0), new Vector2(-0.25f, -0.5f) });
        m_EyeTextureOffset.Add("f1", new Vector2[] { new Vector2(0, 0), new Vector2(0.375f, 0), new Vector2(0.75f, 0) });
        m_EyeTextureOffset.Add("f2", new Vector2[] { new Vector2(0, 0), new Vector2(0.375f, 0), new Vector2(0.75f, 0) });
        m_EyeTextureOffset.Add("f3", new Vector2[] { new Vector2(0, 0), new Vector2(0.375f, 0), new Vector2(-0.25f, -0.5f) });
    }

    public string FaceId { get { return m_FaceId; } }

    /// <summary>
    /// Turns the one-based eye number into an index clamped at 0, so eye 0 or 1 gives 0 and eye 3
    /// gives 2. With refresh, the face id must already be in the offset table, or the lookup
    /// throws.
    /// </summary>
    public void SetEyeType(bool isMan, int eye, bool refresh = false)
    {
        m_EyeType = Mathf.Max(0, eye - 1);
        if (refresh)
        {
            var mat = GetEyeMaterialNo();
            if (mat)
            {
                var offset = m_EyeTextureOffset[m_FaceId][m_EyeType];
                mat.SetTextureOffset("_MainTex", offset);
            }
        }
    }


    /// <summary>
    /// Merges the min and max corners of every renderer into one box that encloses them all.
    /// </summary>
    public CharacterBounds GetMeshBounds()
    {
        CharacterBounds bounds = new CharacterBounds();
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        // The first renderer seeds the box, because the default zero corners would otherwise pull
        // the origin in. With no renderers, both corners stay zero.
        bool first = true;
        foreach (Renderer renderer in renderers)
        {
            if (first)
            {
                bounds.min = renderer.bounds.min;
                bounds.max = renderer.bounds.max;
                first = false;
            }
            else
            {
                bounds.min = Vector3.Min(bounds.min, renderer.bounds.min);
                bounds.max = Vector3.Max(bounds.max, renderer.bounds.max);
            }
        }

        return bounds;
    }
}
