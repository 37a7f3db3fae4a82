using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace AlleMex
{
    class cCryptography
    {
        internal static byte[] MasterKey = new byte[32]; // placeholder: set the real 32-byte key
        private byte[] IV = new byte[16]; // placeholder: set the real 16-byte IV
        ASCIIEncoding textConverter = new ASCIIEncoding();
        RijndaelManaged rm = new RijndaelManaged();
        /// <summary>
        /// Crypt and DeCrypt write these shared fields, so one instance must not serve two calls at
        /// once.
        /// </summary>
        private byte[] fromEncrypt;
        private byte[] bCrypt;
        private byte[] bToCrypt;
        private bool _ForzaCrypto;

        /// <summary>
        /// Default constructor for Crypting-Decrypting string using a default Key
        /// </summary>
        /// <param name="ForzaCrypto">Force crypting flag</param>
        public cCryptography(bool ForzaCrypto = false)
        {
            _ForzaCrypto = ForzaCrypto;
        }

        /// <summary>
        /// This method is created for other classes can use the MasterKey
        /// </summary>
        /// <returns>byte[] of masterkey</returns>
        internal static byte[] GetMasterKey()
        {
            // Returns the array itself, so a caller that changes it changes the key for every
            // instance.
            return MasterKey;
        }

        /// <summary>
        /// Convert a normal string in rijndael algorithm with a HardKey in memory for more secure
        /// </summary>
        /// <param name="chiaro">Normal string to convert in crypt with private Memory HardKey</param>
        /// <returns>a crypted string</returns>
        public string Crypt(string chiaro)
        {
            return Crypt(null,chiaro);
        }

        /// <summary>
        /// Convert a normal string in rijndael algorithm with a parameter HardKey for more secure
        /// </summary>
        /// <param name="Key">host or human customer key</param>
        /// <param name="chiaro">Normal string to convert in crypt with parameter Key</param>
        /// <returns>a crypted string</returns>
        public string Crypt(byte[] Key, string chiaro)
        {
            ICryptoTransform encrypt = null;
            // A null Key selects MasterKey; the same IV is used either way.
            if (Key == null)
            {
                encrypt = rm.CreateEncryptor(MasterKey, IV);
            }
            else
            {
                encrypt = rm.CreateEncryptor(Key, IV);
            }

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write);
            bToCrypt = textConverter.GetBytes(chiaro);
            cs.Write(bToCrypt, 0, bToCrypt.Length);
            // Writes the last padded block; it must run before ToArray or the output lacks its
            // final block.
            cs.FlushFinalBlock();
            bCrypt = ms.ToArray();
            cs.Dispose();
            encrypt.Dispose();

            // Two uppercase hex characters per byte, e.g. 10 becomes "0A", matching what DeCrypt
            // parses.
            StringBuilder ret = new StringBuilder(bCrypt.Length * 2);
            for (int i = 0; i < bCrypt.Length; i++)
            {
                ret.Append(bCrypt[i].ToString("X2"));
            }

            return ret.ToString();

        }

        /// <summary>
        /// Convert a crypted string in rijndael algorithm with a HardKey in memory for obtain the normal string
        /// </summary>
        /// <param name="crittato">Crypted string to convert in normal with private Memory HardKey</param>
        /// <returns>a normal string</returns>
        public string DeCrypt(string crittato)
        {
            return DeCrypt(null, crittato);
        }

        /// <summary>
        /// Convert a crypted string in rijndael algorithm with a parameter HardKey to obtain the normal string
        /// </summary>
        /// <param name="Key">host or human customer key</param>
        /// <param name="crittato">Crypted string to convert in normal with parameter Key</param>
        /// <returns>a normal string</returns>
        public string DeCrypt(byte[] Key, string crittato)
        {
            ICryptoTransform decrypt = null;
            if (Key == null)
            {
                decrypt = rm.CreateDecryptor(MasterKey, IV);
            }
            else
            {
                decrypt = rm.CreateDecryptor(Key, IV);
            }

            // Two hex characters make one byte, so "3F0A" gives 2 bytes; an odd trailing character
            // is ignored.
            byte[] txtToDecrypt = new byte[crittato.Length / 2];

            for (int x = 0; x < txtToDecrypt.Length; x++)
            {
                // High nibble times 16 plus low nibble: "3F" gives 3 * 16 + 15 = 63.
                txtToDecrypt[x] = (byte)(HexToByte(crittato[2 * x]) * 16 + 
                                         HexToByte(crittato[2 * x + 1]));
            }

            CryptoStream msDecrypt = new CryptoStream(
                                     new MemoryStream(txtToDecrypt), 
                                     decrypt, 
                                     CryptoStreamMode.Read);

            // The buffer has the ciphertext length, but the stream strips padding, so fewer bytes
            // arrive and the tail stays zero; the trim below removes it.
            fromEncrypt = new byte[txtToDecrypt.Length];
            // With throwOnEndOfStream false, reading stops at the end of the decrypted data
            // instead of throwing.
            msDecrypt.ReadAtLeast(fromEncrypt, fromEncrypt.Length, false);
            msDecrypt.Dispose();
            decrypt.Dispose();
            string rit = textConverter.GetString(fromEncrypt);
            if (rit.Contains("\0"))
            {
                rit = rit.TrimEnd('\0');
            }

            return rit;
        }

        private byte HexToByte(char hexchar)
        {
            byte b = (byte)hexchar;
            if (b < 0x41)//TEST IF DIGIT
                return (byte)(b - 0x30);
            else
            {
                // Letters map through the low five bits so case does not matter: 'A' (65) and 'a'
                // (97) both give 65 % 32 = 1, plus 9 = 10; 'F' gives 15.
                byte bt = (byte)(b % 32);
                return (byte)(bt + 9);
            }
        }
    }
}
