/*
 * Encrypts the save file that JsonSaver writes and decrypts it on load, by replacing only the two
 * stream factories. Each write derives a 256-bit key from the device identifier with PBKDF2 over
 * 1000 iterations. It also picks a fresh random 16-byte IV, writes that IV unencrypted at the head
 * of the file, and wraps the rest in a Rijndael encrypting stream. Reading derives the same key,
 * takes the first 16 bytes back as the IV and decrypts what follows.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TeltaNix.GameSave
{
    public class EncryptedJsonSaver : JsonSaver
    {
        /// <summary>
        /// Shared by both directions so that write and read derive the same key from the same
        /// device.
        /// </summary>
        private static readonly byte[] s_Salt = new byte[32];

        private byte[] GetUniqueDeviceBytes()
        {
            return Encoding.ASCII.GetBytes(SystemInfo.deviceUniqueIdentifier);
        }

        protected override StreamWriter GetWriteStream()
        {
            var filestream = new FileStream(GetSaveFilename(), FileMode.Create);
            var key = new Rfc2898DeriveBytes(GetUniqueDeviceBytes(), s_Salt, 1000);
            var rng = new RNGCryptoServiceProvider();

            var keyBytes = key.GetBytes(32); 
            var IV = new byte[16]; 
            rng.GetBytes(IV);

            // setup algorithim
            var rj = Rijndael.Create(); 
            rj.Key = keyBytes; 
            rj.IV = IV; 
            // write IV
            filestream.Write(IV, 0, 16); 
            // setup encrypted stream
            return new StreamWriter(new CryptoStream(filestream, rj.CreateEncryptor(), CryptoStreamMode.Write));
        }

        protected override StreamReader GetReadStream()
        {
            var filestream = new FileStream(GetSaveFilename(), FileMode.Open);
            var key = new Rfc2898DeriveBytes(GetUniqueDeviceBytes(), s_Salt, 1000);

            var keyBytes = key.GetBytes(32);
            var IV = new byte[16];

            // read IV
            filestream.Read(IV, 0, 16);
            // setup algorithim
            var rj = Rijndael.Create();
            rj.Key = keyBytes;
            rj.IV = IV;
            // setup decrypted stream
            return new StreamReader(new CryptoStream(filestream, rj.CreateDecryptor(), CryptoStreamMode.Read));
        }
    }
}
