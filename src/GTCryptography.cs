using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashing of strings, e.g. to see whether stored data was tampered with.
/// </summary>
public static class GTCryptography
{
    /// <summary>
    /// The SHA-256 hash of the UTF-8 bytes of the data, as lowercase hex.
    /// </summary>
    public static string Hash(string data)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(data));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }

    /// <summary>
    /// Whether the hash belongs to the data.
    /// </summary>
    public static bool Compare(string data, string hash)
    {
        if (hash == null) return false;

        byte[] expected = Encoding.ASCII.GetBytes(Hash(data));
        byte[] given = Encoding.ASCII.GetBytes(hash.ToLowerInvariant());
        return CryptographicOperations.FixedTimeEquals(expected, given);
    }
}
