using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Localized text by message id. Each message enum has a table in Resources/Message/<enum name>
/// (and Message/<language>/<enum name> for another language), one line a message: the key, a tab,
/// the text, and for error messages a second tab and the description. A key with no text gives
/// the key itself.
/// </summary>
public class GameString : Singleton<GameString>
{
	private const string TablePath = "Message/";

	private static Dictionary<string, Dictionary<string, string[]>> s_Tables = new Dictionary<string, Dictionary<string, string[]>>();

	public static string GetString(Message.Common_msg id, int language = -1)
	{
		return Lookup(typeof(Message.Common_msg).Name, id.ToString(), language)[0];
	}

	public static string GetString(Message.Ingame_msg id)
	{
		return GetStringInGame(id.ToString());
	}

	public static string GetString(Message.Client_error_msg id)
	{
		return Lookup(typeof(Message.Client_error_msg).Name, id.ToString(), -1)[0];
	}

	/// <summary>
	/// An error message and its description.
	/// </summary>
	public static string[] GetString(Message.error_msg id)
	{
		string[] texts = Lookup(typeof(Message.error_msg).Name, id.ToString(), -1);
		return new string[] { texts[0], 1 < texts.Length ? texts[1] : string.Empty };
	}

	public static string GetString(string key)
	{
		return Lookup(typeof(Message.Common_msg).Name, key, -1)[0];
	}

	protected override void Initialize()
	{
	}

	/// <summary>
	/// Length of the message in the base table, which labels compare with to shrink longer texts.
	/// </summary>
	public int GetBaseCommonMessageStringLength(Message.Common_msg id)
	{
		return Lookup(typeof(Message.Common_msg).Name, id.ToString(), -1)[0].Length;
	}

	public static string GetStringInGame(string key)
	{
		return Lookup(typeof(Message.Ingame_msg).Name, key, -1)[0];
	}

	/// <summary>
	/// Texts from the server and the tables write a line break as the two characters \n.
	/// </summary>
	public static string DecodeString(string text)
	{
		return string.IsNullOrEmpty(text) ? text : text.Replace("\\n", "\n");
	}

	/// <summary>
	/// Breaks every line that runs longer than count characters.
	/// </summary>
	public static string InsertNewLineAuto(string text, int count)
	{
		if (string.IsNullOrEmpty(text) || count <= 0)
			return text;
		var result = new StringBuilder();
		int length = 0;
		foreach (char c in text) {
			if (c == '\n') {
				length = 0;
			} else if (length == count) {
				result.Append('\n');
				length = 0;
			}
			if (c != '\n')
				length++;
			result.Append(c);
		}
		return result.ToString();
	}

	private static string[] Lookup(string table, string key, int language)
	{
		string path = language < 0 ? TablePath + table : TablePath + language + "/" + table;
		Dictionary<string, string[]> texts;
		if (!s_Tables.TryGetValue(path, out texts)) {
			texts = Load(path);
			s_Tables[path] = texts;
		}
		string[] found;
		return texts.TryGetValue(key, out found) ? found : new string[] { key };
	}

	private static Dictionary<string, string[]> Load(string path)
	{
		var texts = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
			return texts;
		foreach (string line in asset.text.Split('\n')) {
			string[] cells = line.TrimEnd('\r').Split('\t');
			if (1 < cells.Length)
				texts[cells[0]] = new ArraySegment<string>(cells, 1, cells.Length - 1).ToArray();
		}
		return texts;
	}
}
