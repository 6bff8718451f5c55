/*
 * Holds one language's message strings as a Unity asset, looked up by integer id, plus a static
 * table of per-language suffixes.
 */
using System.Collections.Generic;
using UnityEngine;


public class MessageData : DataClassBase
{
	//-----------------------------------------------------

	/// <summary>
	/// 言語
	/// </summary>
	public enum LANGUAGE
	{
		JAPAN,
		ENGLISH,
		KOREAN,
		CHINESE,
		MAX_NUM,
	}

	//-----------------------------------------------------

	public MessageData.LANGUAGE	language;
	public List<string>		data = new List<string>();

	public static string[]		language_suffix = new string[]{ "ja", "en", "kr", "ch" };

	/// <summary>
	/// Indexes the suffix table by the enum's numeric value, so ENGLISH (1) gives "en".
	/// </summary>
	public static string GetCurrentSuffix( MessageData.LANGUAGE lang = LANGUAGE.JAPAN )
	{
		return language_suffix[(int)lang];
	}
	public string GetString( int id )
	{
		// Ids at or past the list count log an error and return an empty string.
		if( id >= data.Count ){ Debug.LogError("Invalid Message Key:"+id); return string.Empty; }
		return data[id];
	}
}
