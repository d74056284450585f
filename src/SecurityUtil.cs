/*
 * Hashes the string's bytes in the given encoding with MD5 and returns 32 lowercase hex
 * characters, two per hash byte.
 */
using System.Security.Cryptography;
using System.Text;

public static class SecurityUtil
{
    /// <summary> md5, 小写十六进制 </summary>
    public static string MD5Encrypt(string str, Encoding encoding)
    {
        byte[] hash = MD5.HashData(encoding.GetBytes(str));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
