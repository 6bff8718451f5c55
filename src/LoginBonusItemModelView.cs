using UnityEngine;

/// <summary>
/// The view of one login bonus item that the login bonus screen's item locators place.
/// </summary>
public class LoginBonusItemModelView : MonoBehaviour
{
}
