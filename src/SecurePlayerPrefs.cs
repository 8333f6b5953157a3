/*
 * Stores strings in PlayerPrefs as AES-CBC ciphertext under a fixed key built into the code.
 * SetString lets the provider generate a fresh IV and saves the base64 IV followed by the base64
 * ciphertext as one string. GetString splits that string at the IV boundary and decrypts it, so it
 * can read only values written through SetString.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SecurePlayerPrefs
{
    private static readonly byte[] encryptionKey = Encoding.UTF8.GetBytes("REPLACE_WITH_KEY");

    public static void SetString(string key, string value)
    {
        using (var aesAlg = new AesCryptoServiceProvider())
        {
            aesAlg.Key = encryptionKey;
            aesAlg.Mode = CipherMode.CBC;
            aesAlg.Padding = PaddingMode.PKCS7;

            using (var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV))
            {
                byte[] valueToEncrypt = Encoding.UTF8.GetBytes(value);
                byte[] encryptedValue = encryptor.TransformFinalBlock(valueToEncrypt, 0, valueToEncrypt.Length);

                // Lưu IV và giá trị mã hóa vào PlayerPrefs
                string encryptedData = Convert.ToBase64String(aesAlg.IV) + Convert.ToBase64String(encryptedValue);
                PlayerPrefs.SetString(key, encryptedData);
                PlayerPrefs.Save();
            }
        }
    }

    public static string GetString(string key, string defaultValue = "")
    {
        // A missing key returns defaultValue without any decryption.
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;

        string encryptedData = PlayerPrefs.GetString(key);

        // Tách IV và giá trị mã hóa
        byte[] iv = Convert.FromBase64String(encryptedData.Substring(0, 24));
        // A 16-byte AES IV always encodes to 24 base64 characters, so the ciphertext starts at
        // index 24.
        byte[] encryptedValue = Convert.FromBase64String(encryptedData.Substring(24));

        using (var aesAlg = new AesCryptoServiceProvider())
        {
            aesAlg.Key = encryptionKey;
            aesAlg.IV = iv;
            aesAlg.Mode = CipherMode.CBC;
            aesAlg.Padding = PaddingMode.PKCS7;

            using (var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV))
            {
                byte[] decryptedValue = decryptor.TransformFinalBlock(encryptedValue, 0, encryptedValue.Length);
                return Encoding.UTF8.GetString(decryptedValue);
            }
        }
    }
}
