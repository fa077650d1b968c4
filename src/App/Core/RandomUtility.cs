/*
 * Produces random integers, random strings and random hash text. RandomInt uses a shared
 * System.Random. SecureRandomInt draws from a cryptographic generator, and RandomString builds
 * each character from it. RandomHash hashes one of those strings with SHA-1.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Localization;

namespace App.Core
{
    internal static class RandomUtility
    {
        private static readonly Random random = new Random();

        public static int RandomInt(int min, int max)
        {
            if (min > max)
            {
                throw new ArgumentOutOfRangeException(Strings.Helpers_lu_LowIsBiggerThanHigh);
            }
            if (min == max)
            {
                return min;
            }
            // The upper bound is exclusive, so the result lies in [min, max).
            return random.Next(min, max);
        }

        public static int SecureRandomInt(int min, int max)
        {
            if (min > max)
            {
                throw new ArgumentOutOfRangeException(Strings.Helpers_lu_LowIsBiggerThanHigh);
            }
            if (min == max) return min;
            using (var provider = new RNGCryptoServiceProvider())
            {
                var data = new byte[4];
                provider.GetBytes(data);
                // Four cryptographic bytes become a non-negative integer. Its remainder by the
                // range gives a value in [min, max). Example: min 0, max 10 and 1234567 give 7.
                var randomInt = BitConverter.ToInt32(data, 0) & int.MaxValue;
                var range = max - min;
                var result = randomInt % range;
                return min + result;
            }
        }

        public static string RandomString(int length, bool onlyNumbers = false)
        {
            var sourceString = "0123456789";
            // Digits alone give 10 symbols; adding the listed letters gives 32.
            if (!onlyNumbers)
            {
                sourceString += "ABCDEFGHIKLMNOPQRSTXYZ";
            }
            // Each character is drawn independently. Length 0 returns an empty string, and a
            // negative length makes Enumerable.Repeat throw.
            var sbTemp = new string(Enumerable.Repeat(sourceString, length).Select(s => s[SecureRandomInt(0, s.Length)]).ToArray());
            return sbTemp;
        }

        public static string RandomHash()
        {
            using var sha = new SHA1Managed();
            var dwCode = string.Empty;
            // SHA-1 yields 20 bytes. Each is formatted with Strings.Helpers_lu_x2 and appended in
            // order.
            foreach (var t in sha.ComputeHash(Encoding.ASCII.GetBytes(RandomString(10))))
            {
                dwCode += t.ToString(Strings.Helpers_lu_x2);
            }

            return dwCode;
        }
    }
}
