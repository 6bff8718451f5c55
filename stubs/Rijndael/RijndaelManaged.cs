// Stand-in for the engine runtime's RijndaelManaged, which unlike .NET's takes 256-bit blocks, as
// the game's AES class uses them (CBC, PKCS7). The cipher work is handed on to BouncyCastle.
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

/// <summary>
/// Encryptors and decryptors always use CBC with PKCS7 at the BlockSize set when they are made.
/// Unlike .NET, the Mode, Padding and KeySize fields are ignored, and the key array's length fixes
/// the key size.
/// </summary>
public sealed class RijndaelManaged
{
	public PaddingMode Padding = PaddingMode.PKCS7;
	public CipherMode Mode = CipherMode.CBC;
	public int KeySize = 256;
	public int BlockSize = 128;

	public ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) { return new Transform(true, key, iv, BlockSize); }
	public ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) { return new Transform(false, key, iv, BlockSize); }

	sealed class Transform : ICryptoTransform
	{
		readonly BufferedBlockCipher cipher;

		public Transform(bool encrypt, byte[] key, byte[] iv, int blockBits)
		{
			cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(blockBits)), new Pkcs7Padding());
			cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(key), iv));
		}

		public int InputBlockSize { get { return cipher.GetBlockSize(); } }
		public int OutputBlockSize { get { return cipher.GetBlockSize(); } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return false; } }

		public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
		{
			return cipher.ProcessBytes(input, offset, count, output, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] input, int offset, int count)
		{
			return cipher.DoFinal(input, offset, count);
		}

		public void Dispose() { }
	}
}
