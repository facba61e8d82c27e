using System;
namespace DalteRix.Models
{
    public static class Util
    {
        /// <summary>
        /// Turns the first aLen bytes into uppercase hex, two characters per byte; for example,
        /// 0x3A gives "3A". If aLen is 0 the result is empty.
        /// </summary>
        public static string ToHexString(this byte[] bytes, int aLen)
        {
            if (bytes == null) throw new ArgumentNullException("bytes");
            char[] c = new char[aLen * 2];
            for (int i = 0; i < aLen; i++)
            {
                c[i * 2] = "0123456789ABCDEF"[bytes[i] >> 4];
                c[i * 2 + 1] = "0123456789ABCDEF"[bytes[i] & 0xf];
            }
            return new string(c);
        }
    }
}
