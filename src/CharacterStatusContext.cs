/*
 * Carries a character, optional replacement weapon, head and body, and the other characters. Stat
 * and model queries fall back to the character's own equipment when a slot is null, and the
 * material properties return 99 for an empty slot.
 */
using System.Linq;

/// <summary>
/// キャラクターステータス計算に必要なデータの受け渡しクラス
/// </summary>
public class CharacterStatusContext
{
    public CharaModel chara;
    public EquipmentModel weapon;
    public EquipmentModel head;
    public EquipmentModel body;
    public CharaModel[] friends;


    public CharacterStatusContext(CharaModel chara, EquipmentModel weapon, EquipmentModel head, EquipmentModel body, CharaModel[] allChara)
    {
        this.chara = chara;
        this.weapon = weapon;
        this.head = head;
        this.body = body;
        // Friends are the characters in allChara whose charaId differs, so the character itself
        // and any duplicate of it are left out.
        this.friends = allChara.Where(x => x.charaId != chara.charaId).ToArray();
    }

    /// <summary>
    /// Shallow copy: the new object has its own fields, but the friends array and the models are
    /// shared.
    /// </summary>
    public CharacterStatusContext(CharacterStatusContext context)
    {
        this.chara = context.chara;
        this.weapon = context.weapon;
        this.head = context.head;
        this.body = context.body;
        this.friends = context.friends;
    }

    private CharacterStatusContext()
    {
    }

    public int weaponMaterial
    {
        get
        {
            return weapon == null ? 99 : weapon.material;
        }
    }

    public int headMaterial
    {
        get
        {
            return head == null ? 99 : head.material;
        }
    }

    public int bodyMaterial
    {
        get
        {
            return body == null ? 99 : body.material;
        }
    }

    public int atk
    {
        get
        {
            // Atk comes from the weapon slot, hp from head and def from body, each falling back to
            // the character's own item.
            return weapon == null ? chara.weapon.atk : weapon.atk;
        }
    }

    public int hp
    {
        get
        {
            return head == null ? chara.head.hp : head.hp;
        }
    }

    public int def
    {
        get
        {
            return body == null ? chara.body.def : body.def;
        }
    }

    public WeaponModel GetWeapon()
    {
        return weapon == null ? chara.weapon : weapon.ToWeaponModel();
    }

    public HeadModel GetHead()
    {
        return head == null ? chara.head : head.ToHeadModel();
    }

    public BodyModel GetBody()
    {
        return body == null ? chara.body : body.ToBodyModel();
    }

    public CharaModel[] GetFriends()
    {
        return friends;
    }
}
