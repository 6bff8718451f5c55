/*
 * Holds global static settings: feature flags, app and language indices, the supported language
 * list and the bundle identifier.
 */
using UnityEngine;

public static class Property
{
    public static bool analytics = true;     // アナリティクス使用認識フラグ
    public static int BundleIndex = 0;       // アプリ種別
    public static bool release { get { return true; } } // 製品版フラグ
    public static int LanguageIndex = 0;     // 言語設定
    public static bool keyControl = false;   // キーコントロール設定
    public static string BundleIdentifier { get { return "jp.brarovik.enslingshot"; } }
    public static SystemLanguage[] supportLanguages =  {
        SystemLanguage.Japanese,
        SystemLanguage.English,
        SystemLanguage.Korean,
        SystemLanguage.Chinese,
    };

    /// <summary>
    /// Since release always returns true, init always resets analytics to true and keyControl to
    /// false, overriding any earlier assignment.
    /// </summary>
    public static void init()
    {
        if(release){
            analytics = true;
            keyControl = false;
        }
    }
}
