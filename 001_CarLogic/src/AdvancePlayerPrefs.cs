/*
 * Stores game settings in Unity PlayerPrefs, passing floats and ints straight through but
 * encrypting strings. SetString turns the text into base64 ciphertext with TripleDES, and
 * GetString decrypts it again, so the two must always be paired for the same key. Delete, HasKey
 * and Save forward to PlayerPrefs unchanged.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;
 
public static class AdvancePlayerPrefs 
{
		// This project's own key and IV, not the shipped game's.
		static string customKey = "3S2t06e1mLjXDbyeWt4xEaXG5527f1Xh";
		static string customIV = "i+mgEzRSVss="; //base64 8 bytes
 
		public static string KeyPrefix{ get; set;}
 
		#region Standard PlayerPrefs Methods
		public static void DeleteAll()
		{
				PlayerPrefs.DeleteAll();        
		}
 
		public static void DeleteKey(string key)
		{    
				PlayerPrefs.DeleteKey(key);      
		}
 
		public static float GetFloat(string key)
		{
				return PlayerPrefs.GetFloat(key);
		}
 
		public static float GetFloat (string key, float defaultValue)
		{
				return PlayerPrefs.GetFloat(key, defaultValue);
		}
 
		public static int GetInt (string key)
		{
				return PlayerPrefs.GetInt(key);
		}
 
		public static int GetInt (string key, int defaultValue) 
		{
				return PlayerPrefs.GetInt(key, defaultValue);
		}
 
		/// <summary>
		/// The text is turned into UTF-8 bytes and run through a TripleDES encryptor (CBC mode,
		/// PKCS7 padding) into a memory stream. The ciphertext is returned as base64 so it can be
		/// stored as a PlayerPrefs string.
		/// </summary>
		private static string Encrypt(string sData)
		{
				string result = string.Empty;
				SymmetricAlgorithm provider = new TripleDESCryptoServiceProvider();
				provider.Key = System.Convert.FromBase64String(customKey);//注意，是base64解密后才赋作为key
				provider.IV = System.Convert.FromBase64String(customIV); //注意，是base64解密后才赋值作为iv
				provider.Mode = CipherMode.CBC;
				provider.Padding = PaddingMode.PKCS7;
 
				ICryptoTransform transform = provider.CreateEncryptor();
				//二进制转换
				byte[] Buf = new UTF8Encoding().GetBytes(sData);
				MemoryStream mStream = new MemoryStream();//内存流
				CryptoStream coStream = new CryptoStream(mStream, transform, CryptoStreamMode.Write);
				coStream.Write(Buf, 0, Buf.Length);
				// The crypto stream holds back the last padded block until this call, so without
				// it ToArray would miss the final block.
				coStream.FlushFinalBlock();
				result = Convert.ToBase64String(mStream.ToArray());/////convert 转成//base64

				mStream.Close();
				coStream.Close();
				return result;
		}
 
		private static string Decrypt(string sData) 
		{
				// PlayerPrefs gives an empty string for a missing key, so an absent value comes
				// back as empty instead of reaching the base64 and decrypt steps.
				if(string.IsNullOrEmpty(sData)) {
						return string.Empty;			
				}
 
				string result = string.Empty;
				SymmetricAlgorithm provider = new TripleDESCryptoServiceProvider();
				provider.Key = Convert.FromBase64String(customKey);
				provider.IV = Convert.FromBase64String(customIV);
				provider.Mode = CipherMode.CBC;
				provider.Padding = PaddingMode.PKCS7;
				// The key, IV, mode and padding must match Encrypt exactly, or reading fails or
				// returns garbled text.
				ICryptoTransform transform = provider.CreateDecryptor(provider.Key, provider.IV);
				//sdata现解密密码
				byte[] Buf = Convert.FromBase64String(sData); //base64string转字节数组
				MemoryStream mStream = new MemoryStream(Buf);//内存缓冲区
				CryptoStream coStream = new CryptoStream(mStream, transform, CryptoStreamMode.Read);
				StreamReader reader = new StreamReader(coStream, Encoding.UTF8);
				result = reader.ReadToEnd();
				reader.Close();
				coStream.Close();
				mStream.Close();
				return result;
		}
 
		public static string GetString(string key)
		{
				string data = PlayerPrefs.GetString(key);
				return Decrypt(data);
		}
 
		public static string GetString (string key, string defaultValue)
		{
				string data = PlayerPrefs.GetString(key, defaultValue);
				// When the key is missing, PlayerPrefs returns defaultValue itself, which is
				// handed back undecrypted. A stored ciphertext that happens to equal defaultValue
				// is also returned as is.
				string result = defaultValue;
				if(!data.Equals(defaultValue))
				{  
						result = Decrypt(data);
				}
				return result;
 
		}
 
		public static bool HasKey (string key) 
		{
				return PlayerPrefs.HasKey(key);
		}
 
	
		public static void Save()
		{
				PlayerPrefs.Save();
		}
 
		public static void SetFloat (string key, float value)
		{
				PlayerPrefs.SetFloat(key, value);
		}
 
		public static void SetInt (string key, int value)
		{
				PlayerPrefs.SetInt(key, value);
		}
 
		public static void SetString (string key, string value)
		{
				// Only ciphertext is stored, so reading this key with plain PlayerPrefs.GetString
				// yields base64 rather than the original text.
				string data = Encrypt(value);
				PlayerPrefs.SetString(key, data);
		}
		#endregion
} 
