using UnityEngine;


/// <summary>
/// モンスターの演出クラス
/// </summary>
public class Logic_Bomb_Animation : CharacterAnimation
{

};
