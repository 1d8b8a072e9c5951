using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// Encrypts and decrypts the product's files (settings, definitions, licence, trial data) with one fixed key.
	/// </summary>
	public sealed class Crypto
	{
		private static readonly byte[] Key =
		{
			0x3A, 0x91, 0x5C, 0xE2, 0x07, 0xB4, 0x6F, 0x18, 0xD3, 0x2B, 0x84, 0x4E, 0xF9, 0x60, 0x1D, 0xA7,
			0x52, 0xC8, 0x0B, 0x97, 0x3E, 0x75, 0xEA, 0x21, 0x8C, 0x46, 0xBF, 0x13, 0x68, 0xD0, 0x5A, 0xF4
		};

		private static readonly byte[] IV =
		{
			0x9E, 0x04, 0x71, 0xCB, 0x36, 0xA2, 0x5F, 0x88, 0x1B, 0xE7, 0x43, 0x6C, 0xB0, 0x29, 0xD5, 0x7A
		};

		private Crypto()
		{
		}

		/// <summary>
		/// Encrypts bytes.
		/// </summary>
		public static byte[] EncryptByte(byte[] plain)
		{
			using(SymmetricAlgorithm algorithm = CreateAlgorithm())
			using(ICryptoTransform transform = algorithm.CreateEncryptor())
			{
				return transform.TransformFinalBlock(plain, 0, plain.Length);
			}
		}

		/// <summary>
		/// Decrypts bytes made by <see cref="EncryptByte"/>; null when they are not.
		/// </summary>
		public static byte[] DecryptByte(byte[] cipher)
		{
			try
			{
				using(SymmetricAlgorithm algorithm = CreateAlgorithm())
				using(ICryptoTransform transform = algorithm.CreateDecryptor())
				{
					return transform.TransformFinalBlock(cipher, 0, cipher.Length);
				}
			}
			catch(CryptographicException)
			{
				return null;
			}
		}

		/// <summary>
		/// Encrypts a string into Base64 text.
		/// </summary>
		public static string EncryptString(string plain)
		{
			return Convert.ToBase64String(EncryptByte(Encoding.UTF8.GetBytes(plain)));
		}

		/// <summary>
		/// Decrypts Base64 text made by <see cref="EncryptString"/>.
		/// </summary>
		public static string DecryptString(string cipher)
		{
			byte[] plain = DecryptByte(Convert.FromBase64String(cipher));
			if(plain == null)
			{
				throw new CryptographicException("The text was not encrypted with this key.");
			}
			return Encoding.UTF8.GetString(plain);
		}

		/// <summary>
		/// Serializes and encrypts a serializable object.
		/// </summary>
		public static byte[] EncryptObject(object graph)
		{
			using(MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, graph);
				return EncryptByte(stream.ToArray());
			}
		}

		/// <summary>
		/// Decrypts and deserializes an object made by <see cref="EncryptObject"/>; null when the bytes are not.
		/// </summary>
		public static object DecryptObject(byte[] cipher)
		{
			byte[] plain = DecryptByte(cipher);
			if(plain == null)
			{
				return null;
			}
			using(MemoryStream stream = new MemoryStream(plain))
			{
				return new BinaryFormatter().Deserialize(stream);
			}
		}

		private static SymmetricAlgorithm CreateAlgorithm()
		{
			SymmetricAlgorithm algorithm = Rijndael.Create();
			algorithm.Key = Key;
			algorithm.IV = IV;
			return algorithm;
		}
	}
}
