/*
 * Singleton that turns secret strings into Base64 AES-256-CBC ciphertext with PKCS7 padding and
 * turns that ciphertext back into the original text. The key comes from the aesKey field and the
 * IV from fixed bytes. encrypt and decrypt share one cipher object and its key and IV buffers, and
 * each call rewrites them before it transforms. encode and decode only convert the UTF-16 bytes to
 * and from Base64 and do no encryption.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace CalvaBex.Common
{
	public class CredentialManager
	{
		/// <summary>
		/// Created eagerly when the class is first used; the private constructor makes Instance the
		/// only way to get an object.
		/// </summary>
		private static CredentialManager _singletonInstance = new CredentialManager();

		//AES Encryption related variables
		private byte[] _key;
		private byte[] _pwd;
		private byte[] _ivBytes;
		private byte[] _iv;
		private AesCryptoServiceProvider _rcipher;
		private UTF8Encoding _enc;

		/// <summary>
		/// _key is 32 bytes to match KeySize 256, and _iv is BlockSize/8 = 128/8 = 16 bytes.
		/// </summary>
		private CredentialManager()
		{
			_enc = new UTF8Encoding();

			//create instance of AES Cipher class for encryption & decryption   
			_rcipher = new AesCryptoServiceProvider();
			_rcipher.Mode = CipherMode.CBC;
			_rcipher.Padding = PaddingMode.PKCS7;
			_rcipher.KeySize = 256;
			_rcipher.BlockSize = 128;

			_key = new byte[32];

			_iv = new byte[_rcipher.BlockSize / 8];

			_ivBytes = new byte[16];
		}

		public static CredentialManager Instance
		{
			get { return _singletonInstance; }
		}

            private string aesKey = "<AES_KEY>";
		public string encrypt(string secret)
		{
			return PKencryptDecrypt(secret, aesKey, EncryptMode.ENCRYPT);
		}

		public string decrypt(string encryptedSecret)
		{
			return PKencryptDecrypt(encryptedSecret, aesKey, EncryptMode.DECRYPT);
		}


		/// <summary>
		/// Key bytes are the UTF-8 form of _encryptionKey, copied up to the 32-byte buffer length.
		/// For example, a 40-byte key uses its first 32 bytes, while a 10-byte key fills only the
		/// first 10 slots and leaves the rest as the buffer already held them. The IV is copied the
		/// same way, and one TransformFinalBlock runs in the chosen direction.
		/// </summary>
		private string PKencryptDecrypt(string _inputText, string _encryptionKey, EncryptMode _mode)
		{
			string _out = "";// output string  

			_pwd = Encoding.UTF8.GetBytes(_encryptionKey);
			_ivBytes = new byte[] { 17, 34, 51, 68, 85, 102, 119, 136, 17, 34, 51, 68, 85, 102, 119, 136 };

			int len = _pwd.Length;

			if (len > _key.Length)
			{
				len = _key.Length;
			}

			int ivLenth = _ivBytes.Length;

			if (ivLenth > _iv.Length)
			{
				ivLenth = _iv.Length;
			}

			Array.Copy(_pwd, _key, len);
			Array.Copy(_ivBytes, _iv, ivLenth);

			_rcipher.Key = _key;
			_rcipher.IV = _iv;


			if (_mode.Equals(EncryptMode.ENCRYPT))
			{
				//encrypt  
				byte[] inputBytes = _enc.GetBytes(_inputText);
				_out = Convert.ToBase64String(_rcipher.CreateEncryptor().TransformFinalBlock(inputBytes, 0, inputBytes.Length));
			}


			// Input must be Base64 from encrypt. FromBase64String throws FormatException
			// otherwise, and a different key or altered ciphertext usually fails the PKCS7 padding
			// check with a CryptographicException.
			if (_mode.Equals(EncryptMode.DECRYPT))
			{
				//decrypt  
				byte[] xBuff = _rcipher.CreateDecryptor().TransformFinalBlock(Convert.FromBase64String(_inputText), 0, Convert.FromBase64String(_inputText).Length);
				_out = _enc.GetString(xBuff);
			}
			return _out;

		}

		private enum EncryptMode
		{
			ENCRYPT,
			DECRYPT
		};

		/// <summary>
		/// Only an encoding: UTF-16LE bytes to Base64, so "ab" gives 4 bytes and 8 Base64
		/// characters.
		/// </summary>
		public string encode(string secret)
		{
			return Convert.ToBase64String(Encoding.Unicode.GetBytes(secret));
		}

		public string decode(string encodedSecret)
		{
			byte[] encodeTextAsBytes = Convert.FromBase64String(encodedSecret);
			string initialText = Encoding.Unicode.GetString(encodeTextAsBytes);
			return initialText;
		}
	}
}
