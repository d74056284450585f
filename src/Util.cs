/// <summary>
/// Static helpers that give a new GUID as 32 lowercase hex digits without hyphens, and a file's MD5
/// digest as a lowercase hex string.
/// </summary>
public static class Util {
    // 【方法】生成一个唯一的标识符。
    public static string GetGUID()
    {
        return System.Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// 获得该文件的md5
    /// </summary>
    public static string Md5file(string file)
    {
        try
        {
            System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);

            // 关闭文件流，释放资源，避免资源泄露
            fs.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (var i = 0; i < retVal.Length; i++)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, e.g. 0x0A gives
                // "0a", for 32 characters in all.
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (System.Exception ex)
        {
            // Any failure, such as a missing file, is rethrown as a plain Exception carrying only
            // the original message.
            throw new System.Exception("md5file() fail, error:" + ex.Message);
        }
    }
}
