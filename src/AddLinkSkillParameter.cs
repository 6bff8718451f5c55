/*
 * Stores extra link skill values as a two-level table, in which an integer skill id maps to a
 * table of named float values. Each table serializes a list of pairs and builds a dictionary from
 * it on the first read, and all reads and writes go through that dictionary. SetValue changes only
 * the dictionary, so Apply must run afterwards for edits to reach the serialized list.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// リンクスキルの追加パラメータ
/// </summary>
public class AddLinkSkillParameter : ScriptableObject
{
    public SkillTable skillTable;

    [System.Serializable]
    public class TableBase<TKey, TValue, TPair> where TPair : KeyAndValue<TKey, TValue>, new()
    {
        [SerializeField]
        protected List<TPair> list;

        /// <summary>
        /// Unity does not serialize dictionaries, so this cache starts null after loading and is
        /// rebuilt from the list on the first read.
        /// </summary>
        protected Dictionary<TKey, TValue> table;

        public TableBase()
        {
            list = new List<TPair>();
        }

        public Dictionary<TKey, TValue> GetTable()
        {
            if (table == null)
            {
                table = ConvertListToDictionary(list);
            }
            return table;
        }

        public TValue GetValue(TKey key)
        {
            if (GetTable().Keys.Contains(key))
            {
                return GetTable()[key];
            }
            return default(TValue);
        }

        public void SetValue(TKey key, TValue value)
        {
            // GetTable runs first, so the table exists before the Add below even when nothing has
            // been read yet.
            if (GetTable().Keys.Contains(key))
            {
                table[key] = value;
            }
            else
            {
                table.Add(key, value);
            }
        }

        public void Reset()
        {
            table = new Dictionary<TKey, TValue>();
            // Both are replaced, so the next GetTable returns the new empty dictionary rather than
            // rebuilding from the old list.
            list = new List<TPair>();
        }

        public void Apply()
        {
            list = ConvertDictionaryToList(table);
        }

        private static Dictionary<TKey, TValue> ConvertListToDictionary(List<TPair> list)
        {
            var result = new Dictionary<TKey, TValue>();
            foreach (KeyAndValue<TKey, TValue> pair in list)
            {
                // Dictionary.Add throws on a duplicate key, so a list holding the same key twice
                // fails on its first read.
                result.Add(pair.Key, pair.Value);
            }
            return result;
        }

        private static List<TPair> ConvertDictionaryToList(Dictionary<TKey, TValue> table)
        {
            var result = new List<TPair>();
            // If Apply runs before any read or Reset, the table is null and the list becomes
            // empty.
            if (table != null)
            {
                foreach (var pair in table)
                {
                    var item = new TPair();
                    item.Key = pair.Key;
                    item.Value = pair.Value;
                    result.Add(item);
                }
            }
            return result;
        }
    }

    [System.Serializable]
    public class KeyAndValue<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;
    }

    [System.Serializable]
    public class SkillTable : TableBase<int, ParamTable, SkillPair>
    {
    }

    [System.Serializable]
    public class ParamTable : TableBase<string, float, ParamPair>
    {
    }

    [System.Serializable]
    public class SkillPair : KeyAndValue<int, ParamTable>
    {
    }

    [System.Serializable]
    public class ParamPair : KeyAndValue<string, float>
    {
    }
}
