using System.Security.Cryptography;
using System.Text;

namespace Prilerex.Core;

/// <summary>
/// Hashing helpers shared by the Zora account and sync protocol.
/// </summary>
public static class ZoraPasswordHasher
{
    /// <summary>
    /// Computes the SHA-256 of the UTF-8 bytes of <paramref name="text"/>.
    /// </summary>
    /// <returns>Lower-case SHA-256 encoded as hex.</returns>
    public static string GetSha256Hex(string text)
    {
        return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
