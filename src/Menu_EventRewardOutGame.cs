/*
 * Reuses the event reward popup unchanged under a separate menu type and adds no members.
 */
using UnityEngine;

#pragma warning disable 168  // variable declared but not used.
#pragma warning disable 219  // variable assigned but not used.
#pragma warning disable 414  // private field assigned but not used.

public class Menu_EventRewardOutGame : Menu_EventReward {
}
