using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ObvaRix.Mars.Assets.Sources.Util
{
    public static class RichCrypto
    {
        /// <summary>
        /// The MD5 of the values' texts joined in order, as lower-case hex.
        /// </summary>
        public static string Md5(List<object> values)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(string.Concat(values)));
                return string.Concat(bytes.Select(b => b.ToString("x2")));
            }
        }
    }
}
