/*
 * Builds a buff or debuff icon and controls how visible it is. The texture is chosen from the buff
 * type and the sign of its value, then wrapped in a new material on the child renderer; the text
 * mesh and that material always get the same color. CreateIcon must run before Show, Hide, FadeIn
 * or FadeOut, since all four write to the material it creates.
 */
using UnityEngine;
using System.Collections;

public class BuffIcon : MonoBehaviour
{
    [SerializeField]
    private GameObject _icon;
    [SerializeField]
    private TextMesh _text;
    private Material _mat;
    
    public GameObject Icon
    {
        get { return _icon;}
    }
    public TextMesh TextMesh
    {
        get { return _text;}
    }
    
    
    public BUFF_TYPE    BuffType    { get; private set;}
    public float        BuffValue   { get; private set;}
    
    public void CreateIcon(BUFF_TYPE buffType, float buffValue)
    {
        // A second call to CreateIcon destroys the material from the previous call before making a
        // new one.
        if(_mat) {
            Destroy(_mat);
        }

        BuffType    = buffType;
        BuffValue   = buffValue;

        // アイコンのパス作る
        var buff_icon_str       = string.Format("{0}_{1}", buffType.ToString (), buffValue < 0f ? "DEBUFF" : "BUFF");
        // The combined name must match a BUFF_ICON_TYPE member, or Enum.Parse throws. A value
        // under zero gives DEBUFF and zero counts as BUFF; for example, a type named ATTACK with
        // value -0.2 gives "ATTACK_DEBUFF", which maps to the statusicon_ATK_DOWN path below.
        var buff_icon_type      = (BUFF_ICON_TYPE)System.Enum.Parse(typeof(BUFF_ICON_TYPE), buff_icon_str);
        string BuffIconPath = GetIconPath (buff_icon_type);

        var icon_texture    = (Texture2D)Resources.Load (BuffIconPath, typeof(Texture2D));
        _mat                = new Material(Shader.Find("ex2D/Alpha Blended Color"));
        _mat.SetTexture("_MainTex", icon_texture);
        GetComponentInChildren<Renderer>().material  = _mat;
    }
    
    
    
    public void Show()
    {
        var color   = new Color(1f, 1f, 1f, 1f);
        TextMesh.color  = color;
        _mat.color      = color;
    }
    
    public void Hide()
    {
        var color   = new Color(1f, 1f, 1f, 0f);
        TextMesh.color  = color;
        _mat.color      = color;
    }

    public void FadeIn()
    {
        // The tween runs 0 to 1 over 0.3 s and is used as the lerp factor from the current color,
        // not as alpha. A fade that starts from a half-transparent icon therefore begins where it
        // is and still ends opaque.
        var startColor = _mat.color;
        var HashTable       = new Hashtable();
        HashTable["from"]   = 0f;
        HashTable["to"]     = 1f;
        HashTable["onupdate"]   = (System.Action<float>)delegate(float t) {
            var color   = Color.Lerp(startColor, new Color(1f, 1f, 1f, 1f), t);
            TextMesh.color  = color;
            _mat.color      = color;
        };
        HashTable["time"]       = 0.3f;
        HashTable["easetype"]   = iTween.EaseType.linear;
        iTween.ValueTo(_icon.gameObject, HashTable);
    }
    
    public void FadeOut()
    {
        // Same tween as FadeIn, but heading toward full transparency from whatever color the icon
        // has now.
        var startColor = _mat.color;
        var HashTable       = new Hashtable();
        HashTable["from"]   = 0f;
        HashTable["to"]     = 1f;
        HashTable["onupdate"]   = (System.Action<float>)delegate(float t) {
            var color   = Color.Lerp(startColor, new Color(1f, 1f, 1f, 0f), t);
            TextMesh.color  = color;
            _mat.color      = color;
        };
        HashTable["time"]       = 0.3f;
        HashTable["easetype"]   = iTween.EaseType.linear;
        iTween.ValueTo(_icon.gameObject, HashTable);
    }

    /// <summary>
    /// Maps each icon type to a Resources path; any type not listed returns null.
    /// </summary>
    private  static string GetIconPath(BUFF_ICON_TYPE iconType)
    {
        switch (iconType) {
            case BUFF_ICON_TYPE.ATTACK_BUFF:
                    return "Textures/BuffIcons/statusicon_ATK_UP";
            case BUFF_ICON_TYPE.ATTACK_DEBUFF:
                    return "Textures/BuffIcons/statusicon_ATK_DOWN";
            case BUFF_ICON_TYPE.DEFENSE_BUFF:
                    return "Textures/BuffIcons/statusicon_DEF_UP";
            case BUFF_ICON_TYPE.DEFENSE_DEBUFF:
                    return "Textures/BuffIcons/statusicon_DEF_DOWN";
            case BUFF_ICON_TYPE.SPEED_BUFF:
                    return "Textures/BuffIcons/statusicon_SPD_UP";
            case BUFF_ICON_TYPE.SPEED_DEBUFF:
                    return "Textures/BuffIcons/statusicon_SPD_DOWN";
            default:
                    return null;
        }
    }
    
    /// <summary>
    /// When called, destroys the material made by the last CreateIcon.
    /// </summary>
    void Destroy ()
    {
        Destroy(_mat);
    }
}
