/*
 * Provides two text helpers: an MD5 digest written as hex, and DES encryption and decryption with
 * a key and IV supplied by the caller. Encrypt turns the cipher bytes into a string with one char
 * per byte. Decrypt expects that same form and casts each char back to a byte before running the
 * DES decryptor.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace DataAccessEngine
{
    public class DataSecurity
    {
        public String GetMD5(String data)
        {
            // The text is encoded as UTF-16 little-endian, two bytes per char, so non-empty text
            // hashed elsewhere as UTF-8 gives a different digest.
            Byte[] tmpSource = ConvertStringToByteArray(data);
            Byte[] tmpHash = new MD5CryptoServiceProvider().ComputeHash(tmpSource);
            string tmpRes = BitConverter.ToString(tmpHash);
            String[] key;
            // BitConverter gives dash-separated pairs; splitting on the dashes and joining the
            // pieces yields 32 uppercase hex digits, e.g. bytes 0x0A,0xFF become "0A-FF" and then
            // "0AFF".
            key = tmpRes.Split(new char[] { '-' });

            String resKey = "";
            for (int i = 0; i < key.Length; i++)
            {
                resKey = resKey + key[i];

            }
            return resKey;
        }

        private static Byte[] ConvertStringToByteArray(String s)
        {
            return (new System.Text.UnicodeEncoding()).GetBytes(s);
        }

        public string Encrypt(string pass, Byte[] desKey, Byte[] desIV)
        {
            byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(pass);
            MemoryStream msOut = new MemoryStream();
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // DES takes an 8-byte key and an 8-byte IV; other lengths make these setters throw.
            des.Key = desKey;
            des.IV = desIV;
            ICryptoTransform desencrypt = des.CreateEncryptor();
            CryptoStream cs = new CryptoStream(msOut, desencrypt, CryptoStreamMode.Write);

            cs.Write(bytIn, 0, bytIn.Length);
            // Closing the CryptoStream writes the final padded block, so the output length is a
            // multiple of 8 bytes, e.g. 5 input bytes give 8 and 8 give 16.
            cs.Close();

            msOut.Flush();
            byte[] b = msOut.ToArray();
            string s = "";
            for (int i = 0; i < b.Length; i++)
            {
                s = s + (char)b[i];
            }

            msOut.Close();

            return s;
        }

        public string Decrypt(string pass, Byte[] desKey, Byte[] desIV)
        {
            char[] str = pass.ToCharArray();
            byte[] bytIn = new byte[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                bytIn[i] = (byte)str[i];
            }

            MemoryStream msOut = new MemoryStream();
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            des.Key = desKey;
            des.IV = desIV;
            ICryptoTransform desdecrypt = des.CreateDecryptor();
            CryptoStream cs = new CryptoStream(msOut, desdecrypt, CryptoStreamMode.Write);

            cs.Write(bytIn, 0, bytIn.Length);
            cs.Close();

            msOut.Flush();
            byte[] b = msOut.GetBuffer();
            int c = 0;
            for (int i = 0; i < b.Length; i++)
            {
                if (b[i] != 0)
                    c++;
            }

            byte[] bytOut = new byte[c];
            for (int i = 0; i < bytOut.Length; i++)
            {
                bytOut[i] = b[i];
            }

            msOut.Close();

            return System.Text.Encoding.UTF8.GetString(bytOut);
        }

    }
}
