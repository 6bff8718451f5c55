/// <summary>
/// Tutorial step flags, one uint bit each from 1 &lt;&lt; 0 to 1 &lt;&lt; 11; combine them with OR,
/// so REGISTER | QUEST is 3.
/// </summary>
public enum TUTORIAL_FLAG : uint
{
	NONE = 0,
	REGISTER = 1 << 0,
	QUEST    = 1 << 1,
	EQUIP    = 1 << 2,
	QUEST2   = 1 << 3,
	COMPO    = 1 << 4,
	GACHA    = 1 << 5,
	MULTI 	 = 1 << 6,
	EQUIP2   = 1 << 7, // アビスゲートからハンマルーテ錬成を指示する際に使用
    ELEMENT_LIST   = 1 << 8,  // エレメント図鑑
    ELEMENT_EVOLVE = 1 << 9,  // エレメント錬成
    ELEMENT_EQUIP  = 1 << 10, // エレメント装備
    ELEMENT_GRANT  = 1 << 11, // エレメント譲渡所
};
