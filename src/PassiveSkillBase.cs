/*
 * Abstract MonoBehaviour base that PassiveSkillUtils requires of any passive skill type.
 */
using UnityEngine;

public abstract class PassiveSkillBase : MonoBehaviour
{
    // オブジェクトにパッシブスキルを適用する抽象メソッド。継承したクラスで定義を行う。
    public abstract void Apply(Player target, SkillModel skill);
}
