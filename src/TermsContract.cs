/*
 * Opens an in-app web view for one of four pages chosen by the pressed button's name, passing a
 * relative path and a localized title from GameString. Any other name does nothing.
 */
using UnityEngine;

public class TermsContract : MonoBehaviour
{
    //********************************************************************************
    // Uiボタン呼び出し
    //********************************************************************************
    public void PressedButton(string buttonName)
    {
        // Button names are matched with == on strings, which is an exact, case-sensitive ordinal
        // comparison.
        if (buttonName == "Terms1")
        {
            GUIManager.GetMenu<Menu_WebView>().OpenURL("/tos/agreement", GameString.GetString(Message.Common_msg.TERMS_GEM));
        }
        else if (buttonName == "Terms2")
        {
            GUIManager.GetMenu<Menu_WebView>().OpenURL("/tos/commercial", GameString.GetString(Message.Common_msg.TERMS_SHIPPING));
        }
        else if (buttonName == "Terms3")
        {
            GUIManager.GetMenu<Menu_WebView>().OpenURL("/tos/found", GameString.GetString(Message.Common_msg.TERMS_PURCHASE_A13));
        }
        else if (buttonName == "Terms4")
        {
            GUIManager.GetMenu<Menu_WebView>().OpenURL("/shop/history", GameString.GetString(Message.Common_msg.GACHA_HISTORY));
        }
    }
}
