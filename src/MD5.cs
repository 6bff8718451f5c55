using System.Text;

/// <summary>
/// MD5 digests as the server expects them: lowercase hexadecimal of the text's UTF-8 bytes.
/// </summary>
public static class MD5
{
	public static string GenerateHash(string str)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(str));
		var sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}
}
