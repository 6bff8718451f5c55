/*
 * A talk menu with no behaviour beyond Menu_TalkInGame.
 */
using UnityEngine;

public class Menu_TalkOutGame : Menu_TalkInGame
{

}
