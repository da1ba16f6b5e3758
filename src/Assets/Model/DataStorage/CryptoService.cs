/*
 * Encrypts and decrypts whole byte arrays with AES, using a fixed key and IV taken from string
 * constants. A fresh Aes object is created and disposed for each call. The mode and padding are
 * Aes.Create's defaults, so DecryptAES only reverses output made by EncryptAES with the same
 * constants.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Encryption
{
	/// <summary>
	/// ローカルに保存するデータの暗号化(AES)
	/// </summary>
	public class CryptoService : MonoBehaviour
	{
		private const string kKey = "rGq4vN8xK2mT7wZ1bY5cH9jL3sD6fA0e";
		private const string kIV = "Pk7Qz2Lm9Xc4Vb1N";

		/// <summary>
		/// 暗号化
		/// </summary>
		public byte[] EncryptAES( byte[] data )
		{
			using( Aes aes = CreateAes() )
			using( ICryptoTransform encryptor = aes.CreateEncryptor() )
			{
				return encryptor.TransformFinalBlock( data, 0, data.Length );
			}
		}

		/// <summary>
		/// 復号
		/// </summary>
		public byte[] DecryptAES( byte[] data )
		{
			using( Aes aes = CreateAes() )
			using( ICryptoTransform decryptor = aes.CreateDecryptor() )
			{
				return decryptor.TransformFinalBlock( data, 0, data.Length );
			}
		}

		private Aes CreateAes()
		{
			Aes aes = Aes.Create();
			aes.Key = Encoding.ASCII.GetBytes( kKey );
			aes.IV = Encoding.ASCII.GetBytes( kIV );
			return aes;
		}
	}
}
