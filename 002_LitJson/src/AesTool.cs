/*
 * Encrypts and decrypts byte data with one shared Rijndael instance in CFB mode, which the static
 * constructor sets up once. File helpers swap the path's extension before reading or writing.
 * Writes go text → UTF-8 bytes → Encode → file. Reads go file → Decode → string, and ReadAllBytes
 * turns that string back into UTF-8 bytes. File errors are caught and logged through D.LogError
 * instead of being thrown.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class AesTool
{
    /// <summary>
    /// Every call shares this one algorithm instance and builds its own transform from it, so the
    /// key and IV stay fixed for the life of the process.
    /// </summary>
    readonly static SymmetricAlgorithm mobjCryptoService;

    static bool isNotEnCode = false;

	// 改变是否加密
	public static void chgIsEnCode(bool chgNotEnCode) {
		isNotEnCode = chgNotEnCode;
	}

    /// <summary>
    /// Returns true only when forceEncode is false and either the editor is running or chgIsEnCode
    /// has set the flag. Passing forceEncode=true always gives false.
    /// </summary>
    static bool chkIsNotEnCode(bool forceEncode)
    {
        if (!forceEncode)
        {
            if (EnvUtil.IsEditor() || isNotEnCode)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// CFB mode is set here. A 32-byte key selects AES-256, and the 16-byte IV matches Rijndael's
    /// default 128-bit block size.
    /// </summary>
    static AesTool()
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Mode = CipherMode.CFB;
        rijndael.Key = new byte[32]; // placeholder: 32-byte key
        rijndael.IV = new byte[16]; // placeholder: 16-byte IV
        mobjCryptoService = rijndael;
    }

    public static byte[] Encode(byte[] bytes, bool forceEncode = false)
    {
        // FileTool.CleanBom runs first, so what gets encrypted is its result, not the raw input.
        bytes = FileTool.CleanBom(bytes);

        using (MemoryStream ms = new MemoryStream())
        {
            //Create the writer for data.  
            using (ICryptoTransform encryptor = mobjCryptoService.CreateEncryptor())
            {//can be preinitialized in static constructor for performance optimization
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                { 
                    cs.Write(bytes, 0, bytes.Length);
                    // FlushFinalBlock writes the last, padded block. Without it the output would
                    // be cut short and Decode could not read it back.
                    cs.FlushFinalBlock();
                    ms.Close();

                    // MemoryStream.ToArray still works after Close, so the ciphertext can be
                    // returned even though the stream was closed on the line above.
                    return ms.ToArray();
                }
            }
        }
    }

    public static string Decode(byte[] bytes, bool forceEncode = false)
    {
        return _DeCode(bytes);
    }

    public static string _DeCode(byte[] bytes)
    {
        using (MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length))
        {
            using (ICryptoTransform encryptor = mobjCryptoService.CreateDecryptor())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Read))
                {
                    // StreamReader defaults to UTF-8, so plaintext written by WriteAllText comes
                    // back as the same string.
                    StreamReader sr = new StreamReader(cs);
                    return sr.ReadToEnd();
                }
            }
        }
    }

    public static bool Exists(string filePath, string ext = "welveren")
    {
        // Only the extension is swapped. For example, "Data/user.json" with ext "dat" is checked
        // as "Data/user.dat".
        string EncodePath = Path.ChangeExtension(filePath, ext);
        return File.Exists(EncodePath);
    }

    public static void WriteAllText(string filePath, string text, string ext = "welveren", bool forceEncode = false)
    {
        try
        {
            string EncodePath = Path.ChangeExtension(filePath, ext);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            File.WriteAllBytes(EncodePath, Encode(bytes, forceEncode));
        } catch(Exception e) {
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            D.LogError(string.Format("文件写入出错了! File: {0}, Message: {1}, ", fileName, e.Message));
        }
    }

    /// <summary>
    /// 写入并自动创建目录
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="bytes"></param>
    /// <param name="ext"></param>
    /// <param name="forceEncode"></param>
    public static void WriteAllBytes(string filePath, byte[] bytes, string ext = "welveren", bool forceEncode = false)
    {
        try {
            string EncodePath = Path.ChangeExtension(filePath, ext);
            FileTool.SaveFileAutoCreateDir(EncodePath, Encode(bytes, forceEncode));
        } catch (Exception e) {
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            D.LogError(string.Format("文件写入出错了! File: {0}, Message: {1}, ", fileName, e.Message));
        }
    }

    /// <summary>
    /// Returns null when the file is missing and string.Empty when reading or decrypting throws, so
    /// callers can tell an absent file from a failed one.
    /// </summary>
    public static string ReadAllText(string filePath, string ext = "welveren", bool forceEncode = false)
    {
        try {
            string EncodePath = Path.ChangeExtension(filePath, ext);
            if (!File.Exists(EncodePath))
            {
                return null;
            }
            byte[] text = File.ReadAllBytes(EncodePath);
            return Decode(text, forceEncode);
        } catch (Exception e) {
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            D.LogError(string.Format("文件写入出错了! File: {0}, Message: {1}, ", fileName, e.Message));
        }
        return string.Empty;
    }


    /// <summary>
    /// The round trip goes through a string. Null stays null, an empty string gives an empty array,
    /// and bytes that are not valid UTF-8 come back changed.
    /// </summary>
    public static byte[] ReadAllBytes(string filePath, string ext = "welveren", bool forceEncode = false)
    {
        string text = ReadAllText(filePath, ext, forceEncode);
        return text == null ? null : System.Text.Encoding.UTF8.GetBytes(text);
    }
}
