/*
 * Keeps an RSA key pair in PlayerPrefs and uses it to turn strings into Base64 text and back.
 * CreateKeysIfNeed must run before Encrypt or Decrypt, because they read the static key fields it
 * fills. Encrypt splits UTF-32 bytes into blocks that fit one OAEP operation and joins their
 * Base64. Decrypt cuts the text back into fixed-width pieces.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System;

public class Encryptor {

	private static string privateKey;
	private static string publicKey;

    public static string PrivateKey
    {
        get { return privateKey; }
    }

    public static string Publicey
    {
        get { return publicKey; }
    }

	/// <summary>
	/// Key size in bits; it is also saved under keySize, so changing it makes CreateKeysIfNeed
	/// generate new keys.
	/// </summary>
	private static int dwSize = 512;
	
	public static void CreateKeysIfNeed(){
		if(!PlayerPrefs.HasKey("privateKey") || !PlayerPrefs.HasKey("keySize"))
		{
			Debug.Log("No Private key");
			ResetPrefs();
		}
		else{
			if(PlayerPrefs.HasKey("keySize")){
				Debug.Log(" key size is dwSize = " + dwSize + "  Pref.getint() " + PlayerPrefs.GetInt("keySize"));
				if(PlayerPrefs.GetInt("keySize") != dwSize){
					ResetPrefs();
				}
				else{
					SetPrefs();
				}
			}
			else{
				SetPrefs();
			}
		}
	}

    private static void ResetPrefs()
    {
		// DeleteAll wipes every PlayerPrefs entry, not only the key entries.
		PlayerPrefs.DeleteAll();

        RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(dwSize);
        privateKey = rSACryptoServiceProvider.ToXmlString(true);
        publicKey = rSACryptoServiceProvider.ToXmlString(false);

        PlayerPrefs.SetString("privateKey", privateKey);
        PlayerPrefs.SetString("publicKey", publicKey);
        PlayerPrefs.SetInt("keySize", dwSize);
    }

    private static void SetPrefs()
    {
        privateKey = PlayerPrefs.GetString("privateKey");
        publicKey = PlayerPrefs.GetString("publicKey");
    }

	public static string Encrypt (string val)
	{
		RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(dwSize);
		rSACryptoServiceProvider.FromXmlString(publicKey);

		int key = dwSize / 8;
		byte[] bytes = Encoding.UTF32.GetBytes(val);
		// OAEP with SHA-1 uses 42 bytes of padding, so a 512-bit key holds 64 − 42 = 22 bytes per
		// block.
		int maxLength = key - 42;
		int dataLength = bytes.Length ;
		int iterations = dataLength / maxLength;
		StringBuilder sb = new StringBuilder();
		// The loop runs iterations + 1 times: 40 bytes give blocks of 22 and 18, and an exact
		// multiple such as 44 bytes ends with an empty block.
		for (int i = 0; i <= iterations; i++)
		{
			byte[] tempBytes = new byte[(dataLength - maxLength * i > maxLength) ? maxLength : dataLength - maxLength * i];
			Buffer.BlockCopy(bytes, maxLength * i, tempBytes, 0, tempBytes.Length);
			byte[] encodedData = rSACryptoServiceProvider.Encrypt(tempBytes, true);
			sb.Append(Convert.ToBase64String(encodedData));
		}		
		return sb.ToString();
	}
	
	public static string Decrypt (string val)
	{
		RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(dwSize);
		rSACryptoServiceProvider.FromXmlString(privateKey);
		int byteLength = dwSize/8;
		// Each ciphertext block is 64 bytes, and Base64 of 64 bytes is 22 groups of 4, so pieces
		// are cut every 88 characters.
		int strLength = byteLength % 3 ==0 ? byteLength / 3 * 4 : byteLength / 3 * 4 + 4;
		int loopCnt = val.Length / strLength;
		ArrayList arrayList = new ArrayList();
		for(int i = 0; i < loopCnt; i++)
		{
			byte[] atomByte = Convert.FromBase64String(val.Substring(strLength * i, strLength));//対応したby列を取得
			arrayList.AddRange(rSACryptoServiceProvider.Decrypt(atomByte, true));
		}
		return Encoding.UTF32.GetString(arrayList.ToArray(typeof(byte)) as byte[]);
	}
}
