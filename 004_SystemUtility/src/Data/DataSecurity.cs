using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace System.Utility.Data
{
    /// <summary>
    /// TripleDES (ECB) with the key in appSettings "SecurityKey", hashed with MD5 when useHashing
    /// is set. The same text always gives the same Base64 result, so stored values can be compared.
    /// </summary>
    public static class DataSecurity
    {
        public static string Encrypt(string text, bool useHashing)
        {
            byte[] key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["SecurityKey"]);
            if (useHashing)
            {
                using (MD5 md5 = MD5.Create())
                    key = md5.ComputeHash(key);
            }
            using (TripleDES des = TripleDES.Create())
            {
                des.Key = key;
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
