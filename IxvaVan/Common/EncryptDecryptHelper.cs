using System;
using System.Security.Cryptography;
using System.Text;

namespace IxvaVan.Common
{
    /// <summary>
    /// Encrypt and Decrypt must use the same key, mode and padding, with Base64 text between them.
    /// Both return an empty string on any error.
    /// </summary>
    public class EncryptDecryptHelper
    {
        static string securityKey = "CHANGE_ME_KEY_16";

        public static string Encrypt(string toEncrypt)
        {
            string result = string.Empty;
            try
            {
                // TripleDES accepts only 16- or 24-byte keys, so securityKey must encode to one of
                // those lengths in UTF-8.
                byte[] keyArray = UTF8Encoding.UTF8.GetBytes(securityKey);

                TripleDESCryptoServiceProvider tDel = new TripleDESCryptoServiceProvider();
                tDel.Key = keyArray;
                tDel.Mode = CipherMode.ECB;
                tDel.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tDel.CreateEncryptor();
                // A null input throws inside the try and so yields an empty string.
                byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                tDel.Clear();
                result = Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
            catch
            {
                //Ignoring encryption error
            }
            return result;
        }

        public static string Decrypt(string cipherString)
        {
            string result = string.Empty;
            try
            {
                byte[] keyArray = UTF8Encoding.UTF8.GetBytes(securityKey);

                TripleDESCryptoServiceProvider tDel = new TripleDESCryptoServiceProvider();
                tDel.Key = keyArray;
                tDel.Mode = CipherMode.ECB;
                tDel.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tDel.CreateDecryptor();
                // Invalid Base64 or a padding mismatch throws here and yields an empty string.
                byte[] toDecryptArray = Convert.FromBase64String(cipherString);
                byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                tDel.Clear();

                result = Encoding.UTF8.GetString(resultArray);
            }
            catch
            {
                //Ignoring decryption error
            }
            return result;
        }
    }
}
