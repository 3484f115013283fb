/*
 * Offers a reversible byte scramble and an MD5 hex digest. Encrypt(string, string) XORs the UTF-8
 * text with the repeating key and a random noise byte, stores that noise byte at a random split
 * index and appends the index. Decrypt undoes those steps with the same key.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;


public class CryptionUtil
{
    public const string KEY = "CRYPTION_KEY_PLACEHOLDER";
    public CryptionUtil() { }

    
    /// <summary>
    /// Output is two bytes longer than the input. Example with 3 input bytes, split 1 and noise n:
    /// dst = [b0^k0^n, n, b1^k1^n, b2^k2^n, 1]. The key must be non-empty because of i % k.Length.
    /// </summary>
    public static byte[] Encrypt(string txt, string key)
    {
        
        byte[] bs = Encoding.UTF8.GetBytes(txt);
        byte[] k = Encoding.UTF8.GetBytes(key);
        int split = ((int)(UnityEngine.Random.value * bs.Length)) & 0xff;
        byte noise = (byte)(UnityEngine.Random.value * 0xff);
        byte[] dst = new byte[bs.Length + 2];
        for (int i = 0; i < bs.Length; i++)
        {
            if (i < split)
            {
                bs[i] ^= k[i % k.Length];
                dst[i] = (byte)(bs[i] ^ noise);
            }
            else
            {
                if (i == split)
                {
                    dst[i] = noise;
                }
                bs[i] ^= k[i % k.Length];
                dst[i + 1] = (byte)(bs[i] ^ noise);
            }
        }
        dst[dst.Length - 1] = (byte)split;
        return dst;
    }

    /// <summary>
    /// Returns the MD5 of the UTF-8 text as 32 lowercase hex characters, so this overload cannot be
    /// reversed by Decrypt.
    /// </summary>
    public static string Encrypt(string txt)
    {
        MD5 md5 = MD5.Create();
        byte[] encryptStr = md5.ComputeHash(Encoding.UTF8.GetBytes(txt));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < encryptStr.Length; i++)
        {
            sb.Append(encryptStr[i].ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reads split from the last byte and the noise byte at that index, then skips that byte while
    /// un-XORing. The passed array itself is XORed in place.
    /// </summary>
    public static string Decrypt(byte[] bs, string key)
    {
        byte[] k = Encoding.UTF8.GetBytes(key);
        int split = bs[bs.Length - 1] & 0xff;
        byte noise = bs[split];
        byte[] dst = new byte[bs.Length - 2];
        for (int i = 0; i < dst.Length; i++)
        {
            if (i < split)
            {
                bs[i] ^= noise;
                dst[i] = (byte)(bs[i] ^ k[i % k.Length]);
            }
            else
            {
                bs[i + 1] ^= noise;
                dst[i] = (byte)(bs[i + 1] ^ k[i % k.Length]);
            }
        }
        return Encoding.UTF8.GetString(dst);
    }
}
