/*
 * Detects and reverses a header-based encoding on byte buffers or files. IsEncryption builds an
 * expected 26-byte header from a platform-specific byte set plus a shared key and compares it with
 * the input. Decryption overwrites the first 26 bytes with a restore key and decrements byte 92
 * when it exists. The platform comes from the Unity runtime. FileCompare lists the byte positions
 * where two files differ.
 */
using Glow11;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

public class EncryptionTool
{
    /// <summary>
    /// The editor maps to PC regardless of build target, and any runtime not listed, such as a
    /// standalone player, also falls back to PC.
    /// </summary>
    static PackagePlaform CurrentPlaform
    {
        get
        {
            PackagePlaform result = PackagePlaform.PC; ;

            if (UnityEngine.Application.isEditor)
            {
                result = PackagePlaform.PC;
            }
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                result = PackagePlaform.AN;
            }
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                result = PackagePlaform.IO;
            }
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WebGLPlayer)
            {
                result = PackagePlaform.WB;
            }

            return result;
        }
    }
    #region IsEncryption
    /// <summary>
    /// Checks against the running platform's header, so a buffer prepared for another platform
    /// reports false.
    /// </summary>
    public static bool IsEncryption(byte[] bytes)
    {
        return IsEncryption(bytes, CurrentPlaform);
    }

    public static bool IsEncryption(string path, PackagePlaform plaform)
    {
        if (string.IsNullOrEmpty(path)) return false;
        // A null, empty or missing path counts as not encoded instead of throwing.
        if (System.IO.File.Exists(path) == false) return false;

        byte[] bytes = System.IO.File.ReadAllBytes(path);

        return IsEncryption(bytes, plaform);
    }

    public static bool IsEncryption(byte[] bytes, PackagePlaform plaform)
    {
        if (bytes == null) return false;
        if (bytes.Length <= 0) return false;
        if (bytes.Length < 26) return false;
        byte[] plaformBytes = null;


        switch (plaform)
        {

            case PackagePlaform.IO: plaformBytes = EncryptionData.IOBytes; break;
            case PackagePlaform.PC: plaformBytes = EncryptionData.PCBytes; break;
            case PackagePlaform.AN: plaformBytes = EncryptionData.ANBytes; break;
            case PackagePlaform.WB: plaformBytes = EncryptionData.WBBytes; break;
        }

        List<byte> encodeHead = new List<byte>();
        encodeHead.AddRange(plaformBytes);
        encodeHead.AddRange(EncryptionData.EncryptionKey);

        // The platform bytes and key must total exactly 26 so each index lines up with the input
        // header; any other total returns false.
        if (encodeHead.Count != 26) return false;

        // Comparison starts at index 2, so the input's first two bytes are never checked.
        for (int i = 2; i < 26; i++)
        {
            if (bytes[i] != encodeHead[i]) return false;
        }

        return true;
    }

    #endregion

    #region Decryption
    /// <summary>
    /// Returns true both after decoding in place and when the buffer was not encoded; it returns
    /// false only when validation rejects the bytes.
    /// </summary>
    public static bool Decryption(byte[] bytes)
    {
        if (IsEncryption(bytes))
        {
            if (ValidateBytes(bytes, CurrentPlaform))
            {
                Decryption(bytes, CurrentPlaform);
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs without calling IsEncryption, so it rewrites any file of at least 26 bytes and saves
    /// the result over the original.
    /// </summary>
    public static void Decryption(string path, PackagePlaform plaform)
    {
        if (string.IsNullOrEmpty(path)) return;
        if (System.IO.File.Exists(path) == false) return;


        byte[] bytes = System.IO.File.ReadAllBytes(path);

        if (bytes == null) return;
        if (bytes.Length <= 0) return;
        if (bytes.Length < 26) return;

        for (int i = 0; i < 26; i++)
        {
            bytes[i] = EncryptionData.DecryptionKey[i];
        }

        // Byte 92 is touched only when the data has at least 93 bytes; in the default unchecked
        // context a value of 0 wraps to 255.
        if (93 <= bytes.Length)
        {
            bytes[92]--;
        }

        System.IO.File.WriteAllBytes(path, bytes);
    }

    /// <summary>
    /// Mutates and returns the caller's array; input shorter than 26 bytes throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static byte[] Decryption(byte[] bytes, PackagePlaform plaform)
    {
        for (int i = 0; i < 26; i++)
        {
            bytes[i] = EncryptionData.DecryptionKey[i];
        }

        if (93 <= bytes.Length)
        {
            bytes[92]--;
        }

        return bytes;
    }

    /// <summary>
    /// Returns false only for null input or input shorter than 26 bytes, and true otherwise.
    /// </summary>
    static bool ValidateBytes(byte[] bytes, PackagePlaform plaform)
    {
        if (bytes == null) return false;
        if (bytes.Length <= 0) return false;
        if (bytes.Length < 26) return false;
        byte[] plaformBytes = null;


        switch (plaform)
        {

            case PackagePlaform.IO: plaformBytes = EncryptionData.IOBytes; break;
            case PackagePlaform.PC: plaformBytes = EncryptionData.PCBytes; break;
            case PackagePlaform.AN: plaformBytes = EncryptionData.ANBytes; break;
            case PackagePlaform.WB: plaformBytes = EncryptionData.WBBytes; break;
        }

        return true;
    }
    #endregion


    /// <summary>
    /// Compares only the shared prefix, for example 100 and 104 bytes prints "Count : 4" and checks
    /// indices 0 to 99. ReadAllBytes throws if either file is missing.
    /// </summary>
    public static List<CompareData> FileCompare(string pathA, string pathB)
    {
        byte[] A = System.IO.File.ReadAllBytes(pathA);
        byte[] B = System.IO.File.ReadAllBytes(pathB);

        if (A == null) return null;
        if (B == null) return null;

        int length = A.Length < B.Length ? A.Length : B.Length;

        System.Console.WriteLine("Count : " + System.Math.Abs(A.Length - B.Length));

        List<CompareData> compareDatas = new List<CompareData>();
        for (int i = 0; i < length; i++)
        {
            // Each mismatching index produces one entry holding the position and both files'
            // bytes.
            if (A[i] != B[i])
            {
                CompareData compareData = new CompareData();
                compareData.index = i;
                compareData.FileAbyte = A[i];
                compareData.FileBbyte = B[i];
                compareDatas.Add(compareData);

                System.Console.WriteLine("index : " + i + " FileAbyte : " + A[i] + " FileBbyte : " + B[i]);
            }
        }

        return compareDatas;
    }
}
