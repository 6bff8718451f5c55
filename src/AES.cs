/*
 * Encrypts and decrypts with Rijndael using a 256-bit key, a 256-bit block, CBC mode and PKCS7
 * padding, and always takes the IV from m_SharedIV. The string methods turn UTF-8 text into Base64
 * ciphertext and back. Decryption can inflate the plaintext through GzDecompress before decoding
 * it. The byte-array methods do the same cipher work with no Base64, no text encoding and no
 * decompression.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using BestHTTP.Decompression.Zlib;

/// <summary>
/// AES暗号化・複合化クラス
/// </summary>
public class AES{

	/// <summary>
	/// 暗号化
	/// </summary>
	public static string Encrypt(string baseString, string ckey = ""){
		string s = baseString;
		
		RijndaelManaged r = new RijndaelManaged();
		r.Padding = PaddingMode.PKCS7;
		r.Mode = CipherMode.CBC;
		r.KeySize = 256;
		// BlockSize is 256 rather than the 128 of standard AES, so the IV must be 32 bytes and
		// output from a 128-bit-block AES implementation will not decrypt here.
		r.BlockSize = 256;
		
		byte[] key = new byte[0];
		byte[] iv = new byte[0];

		// An empty or null key falls back to m_SharedKey, so Encrypt(text) pairs with
		// DecryptSharedKey.
		if (string.IsNullOrEmpty(ckey)) {
			ckey = m_SharedKey;
		}
		// The key is the raw UTF-8 bytes of the string, with no hashing, so its byte length must
		// be one Rijndael accepts (16, 24 or 32) or CreateEncryptor throws.
		key = System.Text.Encoding.UTF8.GetBytes(ckey);
		iv = System.Text.Encoding.UTF8.GetBytes(m_SharedIV);
		
		ICryptoTransform encryptor = r.CreateEncryptor(key, iv);
		MemoryStream mStream = new MemoryStream();
		CryptoStream encryptStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write);
		
		byte[] strBytes, encryptBytes;
		strBytes = System.Text.Encoding.UTF8.GetBytes(s);
		encryptStream.Write(strBytes, 0, strBytes.Length);
		// FlushFinalBlock writes the padded last block; without it the tail of the plaintext would
		// be missing from mStream.
		encryptStream.FlushFinalBlock();
		
		encryptBytes = mStream.ToArray();
		
		// Example: "hello" is 5 bytes, pads to one 32-byte block, and becomes a 44-character
		// Base64 string.
		return Convert.ToBase64String(encryptBytes);
	}
	
	/// <summary>
	/// 複合化
	/// </summary>
	static string DecryptInner(string baseString, string keyHash, bool withGzDecompress = false){
		string s = baseString;
		
		RijndaelManaged r = new RijndaelManaged();
		r.Padding = PaddingMode.PKCS7;
		r.Mode = CipherMode.CBC;
		r.KeySize = 256;
		r.BlockSize = 256;
		
		byte[] key = new byte[0];
		byte[] iv = new byte[0];
		key = System.Text.Encoding.UTF8.GetBytes( keyHash );
		iv = System.Text.Encoding.UTF8.GetBytes( m_SharedIV );
		
		
		ICryptoTransform decryptor = r.CreateDecryptor(key, iv);
		byte[] bytes = Convert.FromBase64String(s);
		// The buffer is the ciphertext length because PKCS7 plaintext is always shorter; the
		// 44-character example above gives 32 bytes here.
		byte[] decryptedBytes = new byte[bytes.Length];

		MemoryStream mStream = new MemoryStream(bytes);
		CryptoStream decryptStream = new CryptoStream(mStream, decryptor, CryptoStreamMode.Read);
		
		int totalRead = 0, readCount;
		// CryptoStream may return fewer bytes per Read, so the loop keeps reading until it returns
		// 0, and the padding is stripped by then.
		while ((readCount = decryptStream.Read(decryptedBytes, totalRead, decryptedBytes.Length - totalRead)) > 0) {
			totalRead += readCount;
		}
		// Trims to the real plaintext length, e.g. from 32 down to 5 for "hello".
		Array.Resize(ref decryptedBytes, totalRead);
		// Decompression runs on the decrypted bytes, so the sender must have compressed before
		// encrypting.
		if (withGzDecompress) {
			decryptedBytes = GzDecompress(decryptedBytes);
		}
		
		return System.Text.Encoding.UTF8.GetString(decryptedBytes);
	}
	
	/// <summary>
	/// 複合化
	/// </summary>
	/// <param name="baseString">Base string.</param>
	public static string Decrypt(string baseString, string keyHash, bool withGzDecompress = false){
		return DecryptInner(baseString, keyHash, withGzDecompress);
	}

	/// <summary>
	/// Shared-key counterpart of Decrypt, for text produced by Encrypt with no key.
	/// </summary>
	public static string DecryptSharedKey(string baseString, bool withGzDecompress = false)
	{
		return DecryptInner(baseString, m_SharedKey, withGzDecompress);
	}
	
	/// <summary>
	/// gzip解凍
	/// </summary>
	public static byte[] GzDecompress(byte[] gzEncrypted){
		var v = ZlibStreamUtil.UncompressBuffer(gzEncrypted);
		return v;
	}


	#region タイトルの新AES暗号化
	/**
	* 暗号化
	* @param  baseBytes 暗号化する文字列
	* @param  ckey 暗号化するキー
	* @param  暗号化された文字列
	*/
	public static Byte[] Encrypt (byte[] baseBytes, String ckey) {

		RijndaelManaged r = new RijndaelManaged();
		r.Padding = PaddingMode.PKCS7;
		r.Mode = CipherMode.CBC;
		r.KeySize = 256;
		r.BlockSize = 256;       

		byte[] key = Encoding.UTF8.GetBytes(ckey);
		byte[] iv = Encoding.UTF8.GetBytes(m_SharedIV);
		byte[] encryptedBytes;

		var encryptor = r.CreateEncryptor (key, iv);
		using (var stream = new MemoryStream ()) {
			using (var encryptStream = new CryptoStream (stream, encryptor, CryptoStreamMode.Write)) {
				encryptStream.Write (baseBytes, 0, baseBytes.Length);
				encryptStream.FlushFinalBlock ();
				encryptedBytes = stream.ToArray ();
			}
		}
		return encryptedBytes;
	}

	/**
	 * 複号
	 * @param  encryptedBytes 復号化する文字列
	 * @param  ckey 復号化するキー
	 * @param  複号化された文字列
	 */
	public static byte[] Decrypt (byte[] encryptedBytes, String cKey) {
		RijndaelManaged r = new RijndaelManaged();
		r.Padding = PaddingMode.PKCS7;
		r.Mode = CipherMode.CBC;
		r.KeySize = 256;
		r.BlockSize = 256;       

		byte[] key = Encoding.UTF8.GetBytes(cKey);
		byte[] iv = Encoding.UTF8.GetBytes (m_SharedIV);
		ICryptoTransform decryptor = r.CreateDecryptor(key, iv);
		byte[] decryptedBytes = new byte[encryptedBytes.Length];

		using (var stream = new MemoryStream (encryptedBytes)) {
			using (var decryptStream = new CryptoStream (stream, decryptor, CryptoStreamMode.Read)) {
				int totalRead = 0, readCount;
				while ((readCount = decryptStream.Read (decryptedBytes, totalRead, decryptedBytes.Length - totalRead)) > 0) {
					totalRead += readCount;
				}
				Array.Resize (ref decryptedBytes, totalRead);
			}
		}

		return decryptedBytes;
	}
	#endregion
	
	private static string m_SharedKey = "SHARED_KEY_PLACEHOLDER_32_CHARS_";
	private static string m_SharedIV  = "SHARED_IV_PLACEHOLDER_32_CHARS__";
}
