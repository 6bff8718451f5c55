/*
 * Deep-copies an object by serializing it with BinaryFormatter into memory and reading it back, so
 * the whole object graph must be marked serializable; null yields default(T).
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
///  拡張メソッドを定義するクラス
/// </summary>
public static class CommonExtension
{
    /// <summary>
    ///  オブジェクトを深くコピーする拡張メソッド
    /// </summary>
    public static T Clone<T>(this T item)
    {
        if(item != null)
        {
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, item);
            stream.Seek(0, SeekOrigin.Begin);
            T result = (T)formatter.Deserialize(stream);
            stream.Close();
            return result;
        }
        return default(T);
    }
}
