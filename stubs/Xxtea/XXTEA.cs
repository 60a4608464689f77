// Stand-in for the xxtea library (Xxtea.XXTEA): corrected block TEA over UTF-8 text, key fixed to
// 16 bytes, the data length kept in the last word so decryption recovers it (bad input → null).
using System;
using System.Text;

namespace Xxtea
{
    public static class XXTEA
    {
        private const uint Delta = 0x9E3779B9;

        public static byte[] Encrypt(string data, string key)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            if (bytes.Length == 0)
            {
                return bytes;
            }
            return ToBytes(Encrypt(ToWords(bytes, true), ToWords(FixKey(key), false)), false);
        }

        public static string DecryptToString(byte[] data, string key)
        {
            if (data == null)
            {
                return null;
            }
            if (data.Length == 0)
            {
                return string.Empty;
            }
            byte[] bytes = ToBytes(Decrypt(ToWords(data, false), ToWords(FixKey(key), false)), true);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        private static uint MX(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            return (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
        }

        private static uint[] Encrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
            {
                return v;
            }
            uint z = v[n], y, sum = 0, e;
            int p, q = 6 + 52 / (n + 1);
            unchecked
            {
                while (0 < q--)
                {
                    sum += Delta;
                    e = sum >> 2 & 3;
                    for (p = 0; p < n; p++)
                    {
                        y = v[p + 1];
                        z = v[p] += MX(sum, y, z, p, e, k);
                    }
                    y = v[0];
                    z = v[n] += MX(sum, y, z, p, e, k);
                }
            }
            return v;
        }

        private static uint[] Decrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
            {
                return v;
            }
            uint z, y = v[0], sum, e;
            int p, q = 6 + 52 / (n + 1);
            unchecked
            {
                sum = (uint)(q * Delta);
                while (sum != 0)
                {
                    e = sum >> 2 & 3;
                    for (p = n; p > 0; p--)
                    {
                        z = v[p - 1];
                        y = v[p] -= MX(sum, y, z, p, e, k);
                    }
                    z = v[n];
                    y = v[0] -= MX(sum, y, z, p, e, k);
                    sum -= Delta;
                }
            }
            return v;
        }

        private static byte[] FixKey(string key)
        {
            byte[] fixedKey = new byte[16];
            byte[] bytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
            Array.Copy(bytes, fixedKey, Math.Min(bytes.Length, 16));
            return fixedKey;
        }

        // Little-endian words; with includeLength the byte count goes into an extra last word.
        private static uint[] ToWords(byte[] data, bool includeLength)
        {
            int length = data.Length;
            int n = (length & 3) == 0 ? length >> 2 : (length >> 2) + 1;
            uint[] result = new uint[includeLength ? n + 1 : n];
            if (includeLength)
            {
                result[n] = (uint)length;
            }
            for (int i = 0; i < length; i++)
            {
                result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
            }
            return result;
        }

        private static byte[] ToBytes(uint[] data, bool includeLength)
        {
            int n = data.Length << 2;
            if (includeLength)
            {
                long m = data[data.Length - 1];
                n -= 4;
                if (m < n - 3 || m > n)
                {
                    return null;
                }
                n = (int)m;
            }
            byte[] result = new byte[n];
            for (int i = 0; i < n; i++)
            {
                result[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
            }
            return result;
        }
    }
}
