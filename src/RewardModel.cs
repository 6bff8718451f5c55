/*
 * Parses a reward given as a type number and an attribute string into one typed payload. The
 * constructor casts the number to TYPE and either reads a plain integer for gem, coin and mate or
 * hands the string to a nested class that splits it on commas into fixed positions. Each accessor
 * checks the stored type, logs on a mismatch and returns the field for counts but null for object
 * payloads, so callers such as PresentModel switch on Type first. The nested classes convert into
 * EquipmentModel, ItemModel, ConsumableModel and ElementModel.
 */
using System;
using UnityEngine;

public class RewardModel
{
    /// <summary>
    /// Numbers follow from GEM = 1: COIN is 2, MATE 3, EQUIP 4, ITEM 5, ELEMENT 6, CONSUMABLE 7 and
    /// MAX 8, while ERROR is -1.
    /// </summary>
    public enum TYPE
    {
        ERROR = -1,
        GEM = 1,
        COIN,
        MATE,
        EQUIP,
        ITEM,
        ELEMENT,
        CONSUMABLE,
        /// <summary>
        /// MAX has no branch in the constructor, so a reward of that type carries no payload.
        /// </summary>
        MAX
    }

    public class EquipReward
    {
        /// <summary>
        /// Used as the minimum field count despite its name; more than six fields are accepted and
        /// the extras ignored.
        /// </summary>
        private const int MAX_ELEENTS_NUM = 6;

        private string m_Name;
        private MATERIAL_TYPE m_Material;
        private RARITY_TYPE m_Rarity;
        private string m_Model = "w_b_1009_01";
        private int m_Num;
        private GENDER m_Gender;

        public EquipReward(string attr)
        {
            string[] attributes = attr.Split(',');
            // With too few fields the constructor logs and returns, leaving name null, material,
            // rarity, num and gender 0 and the default model name.
            if (MAX_ELEENTS_NUM > attributes.Length)
            {
                Debug.LogError("Equip Reward Attributes Error");
                return;
            }

            // Field order is name, material, rarity, model, num, gender: Blade,2,3,w_x_01,4,1
            // gives name Blade, model w_x_01 and num 4. A non-numeric number field makes int.Parse
            // throw, and a comma inside the name shifts every later field.
            m_Name = attributes[0];
            m_Material = (MATERIAL_TYPE)int.Parse(attributes[1]);
            m_Rarity = (RARITY_TYPE)int.Parse(attributes[2]);
            m_Model = attributes[3];
            m_Num = int.Parse(attributes[4]);
            m_Gender = (GENDER)int.Parse(attributes[5]);
        }

        public string Name
        {
            get { return m_Name; }
        }
        public MATERIAL_TYPE Material
        {
            get { return m_Material; }
        }
        public RARITY_TYPE Rarity
        {
            get { return m_Rarity; }
        }
        public string Model
        {
            get { return m_Model; }
        }
        public int Num
        {
            get { return m_Num; }
        }
        public GENDER Gender
        {
            get { return m_Gender; }
        }

        public EquipmentModel ToEquipmentModel()
        {
            // Num is not copied; only name, material, rarity, gender and model are set.
            EquipmentModel equipModel = new EquipmentModel();
            equipModel.name = m_Name;
            equipModel.material = (int)m_Material;
            equipModel.rarity = (int)m_Rarity;
            equipModel.gender = (int)m_Gender;
            equipModel.model = m_Model;
            return equipModel;
        }
    }

    public class ItemReward
    {
        /// <summary>
        /// Five fields are required, in the equipment order without gender.
        /// </summary>
        private const int MAX_ELEENTS_NUM = 5;

        private string m_Name;
        private MATERIAL_TYPE m_Material;
        private RARITY_TYPE m_Rarity;
        private string m_Model = "i_w_10";
        private int m_Num;

        public ItemReward(string attr)
        {
            string[] attributes = attr.Split(',');
            if (MAX_ELEENTS_NUM > attributes.Length)
            {
                Debug.LogError("Item Reward Attributes Error");
                return;
            }

            m_Name = attributes[0];
            m_Material = (MATERIAL_TYPE)int.Parse(attributes[1]);
            m_Rarity = (RARITY_TYPE)int.Parse(attributes[2]);
            m_Model = attributes[3];
            m_Num = int.Parse(attributes[4]);
        }

        public string Name
        {
            get { return m_Name; }
        }
        public MATERIAL_TYPE Material
        {
            get { return m_Material; }
        }
        public RARITY_TYPE Rarity
        {
            get { return m_Rarity; }
        }
        public string Model
        {
            get { return m_Model; }
        }
        public int Num
        {
            get { return m_Num; }
        }

        public ItemModel ToItemModel()
        {
            ItemModel itemModel = new ItemModel();
            itemModel.name = m_Name;
            itemModel.material = (int)m_Material;
            itemModel.rarity = (int)m_Rarity;
            // count is left at ItemModel's default of 1, so the reward's Num is lost here.
            itemModel.model = Model;
            return itemModel;
        }
    }

    public class ConsumableReward
    {
        /// <summary>
        /// Four fields are required, ordered name, num, model, model version, so the count comes
        /// second, unlike the equipment and item formats.
        /// </summary>
        private const int MAX_ELEENTS_NUM = 4;

        private string m_Name;
        /// <summary>
        /// Starts empty, so a short attribute string leaves Model empty rather than null.
        /// </summary>
        private string m_Model = string.Empty;
        private int m_Num;
        private int m_ModelVersion;

        public ConsumableReward(string attr)
        {
            string[] attributes = attr.Split(',');
            if (MAX_ELEENTS_NUM > attributes.Length)
            {
                Debug.LogError("Consumable Reward Attributes Error");
                return;
            }

            m_Name = attributes[0];
            m_Num = int.Parse(attributes[1]);
            m_Model = attributes[2];
            m_ModelVersion = int.Parse(attributes[3]);
        }

        public string Name
        {
            get { return m_Name; }
        }
        public int Num
        {
            get { return m_Num; }
        }

        public string Model
        {
            get { return m_Model; }
        }
        public int ModelVersion
        {
            get { return m_ModelVersion; }
        }
        
        public ConsumableModel ToConsumableModel()
        {
            ConsumableModel consumableModel = new ConsumableModel();
            consumableModel.name = Name;
            // Unlike the equipment and item conversions, the count is carried across.
            consumableModel.count = Num;
            consumableModel.model = Model;
            consumableModel.modelVersion = ModelVersion;
            return consumableModel;
        }
    }

    public class ElementReward
    {
        private const int MAX_ELEENTS_NUM = 4;

        private string m_Name;
        private string m_Image;
        private int m_ImageVer;
        private int m_Num;

        /// <summary>
        /// Expects name, num, image and image version; for example Fire,3,img_a,2 gives 3 of Fire
        /// with image version 2.
        /// </summary>
        public ElementReward(string attr)
        {
            string[] attributes = attr.Split(',');
            if (MAX_ELEENTS_NUM > attributes.Length)
            {
                Debug.LogError("Item Reward Attributes Error");
                return;
            }

            m_Name = attributes[0];
            m_Num = int.Parse(attributes[1]);
            m_Image = attributes[2];
            m_ImageVer = int.Parse(attributes[3]);
        }

        public string Name
        {
            get { return m_Name; }
        }
        public int Num
        {
            get { return m_Num; }
        }
        public string Image
        {
            get { return m_Image; }
        }
        public int ImageVer
        {
            get { return m_ImageVer; }
        }
        public ElementModel ToElementModel()
        {
            ElementModel itemModel = new ElementModel();
            itemModel.name = m_Name;
            itemModel.count = m_Num;
            itemModel.img = m_Image;
            itemModel.imgVer = m_ImageVer;
            return itemModel;
        }
    }

    private int m_Gem;
    /// <summary>
    /// On a type mismatch the count getters only log and still return the field, which is 0 unless
    /// this type was parsed.
    /// </summary>
    public int Gem { get { if (m_Type != TYPE.GEM) { Debug.LogError("Error Type MissMatch"); } return m_Gem; } }

    private int m_Coin;
    public int Coin { get { if (m_Type != TYPE.COIN) { Debug.LogError("Error Type MissMatch"); } return m_Coin; } }

    private int m_Mate;
    public int Mate { get { if (m_Type != TYPE.MATE) { Debug.LogError("Error Type MissMatch"); } return m_Mate; } }

    private EquipReward m_Equip;
    public EquipReward Equip
    {
        get
        {
            // Object payload getters return null on a mismatch, so reading Equip from a COIN
            // reward gives null, not an empty reward.
            if (m_Type != TYPE.EQUIP)
            {
                Debug.LogError("Error Type MissMatch");
                return null;
            }
            return m_Equip;
        }
    }

    private ItemReward m_Item;
    public ItemReward Item
    {
        get
        {
            if (m_Type != TYPE.ITEM)
            {
                Debug.LogError("Error Type MissMatch");
                return null;
            }
            return m_Item;
        }
    }

    private ConsumableReward m_Consumable;
    public ConsumableReward Consumable
    {
        get
        {
            if (m_Type != TYPE.CONSUMABLE)
            {
                Debug.LogError("Error Type MissMatch");
                return null;
            }
            return m_Consumable;
        }
    }

    private ElementReward m_Element;
    public ElementReward Element
    {
        get
        {
            if (m_Type != TYPE.ELEMENT)
            {
                Debug.LogError("Error Type MissMatch");
                return null;
            }
            return m_Element;
        }
    }

    /// <summary>
    /// ERROR is only an initial value; both constructors overwrite it.
    /// </summary>
    private RewardModel.TYPE m_Type = RewardModel.TYPE.ERROR;
    public RewardModel.TYPE Type { get { return m_Type; } }

    public RewardModel()
    {
        // The parameterless form yields a fixed reward of 100 mate.
        m_Type = TYPE.MATE;
        m_Mate = 100;
    }

    public RewardModel(int reward_type, string reward_item_attr)
    {
        // Any int is cast without a range check; 0, 8 or 9 match no case, so no payload is set and
        // every accessor logs.
        m_Type = (RewardModel.TYPE)reward_type;
        switch (m_Type)
        {
        case TYPE.GEM:
            // TryParse leaves 0 on empty, null or non-numeric text, so type 1 with 250 gives 250
            // gems and with abc gives 0.
            int.TryParse(reward_item_attr, out m_Gem);
            break;
        case TYPE.COIN:
            int.TryParse(reward_item_attr, out m_Coin);
            break;
        case TYPE.MATE:
            int.TryParse(reward_item_attr, out m_Mate);
            break;
        case TYPE.EQUIP:
            // Object types split the string in their own constructors, where a null attribute
            // string throws on Split.
            m_Equip = new EquipReward(reward_item_attr);
            break;
        case TYPE.ITEM:
            m_Item = new ItemReward(reward_item_attr);
            break;
        case TYPE.ELEMENT:
            m_Element = new ElementReward(reward_item_attr);
            break;
        case TYPE.CONSUMABLE:
            m_Consumable = new ConsumableReward(reward_item_attr);
            break;
        }
    }
}
