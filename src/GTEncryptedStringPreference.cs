using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// A string preference that is stored encrypted (AES) with a key derived from this device and the preference key,
/// so the stored value can't be read or changed by hand, nor copied to another device.
/// </summary>
[CreateAssetMenu(fileName = "Encrypted String Preference", menuName = "Preferences/New Encrypted String Preference", order = 1)]
[Serializable]
public class GTEncryptedStringPreference : GTPreference<string> {

	private byte[] GetEncryptionKey() {
		using (SHA256 sha = SHA256.Create()) {
			return sha.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + "." + GetKey()));
		}
	}

	protected override string ToPreferenceString(string value) {
		using (Aes aes = Aes.Create()) {
			aes.Key = GetEncryptionKey();
			aes.GenerateIV();

			using (MemoryStream output = new MemoryStream()) {
				output.Write(aes.IV, 0, aes.IV.Length);
				using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write)) {
					byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
					crypto.Write(bytes, 0, bytes.Length);
				}
				return Convert.ToBase64String(output.ToArray());
			}
		}
	}

	protected override string FromPreferenceString(string stored) {
		try {
			byte[] data = Convert.FromBase64String(stored);
			using (Aes aes = Aes.Create()) {
				aes.Key = GetEncryptionKey();
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(data, iv, iv.Length);
				aes.IV = iv;

				using (ICryptoTransform decryptor = aes.CreateDecryptor()) {
					byte[] bytes = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(bytes);
				}
			}
		}
		catch (Exception e) {
			Debug.LogWarning("Could not decrypt preference " + GetKey() + ": " + e.Message);
			return null;
		}
	}
}
