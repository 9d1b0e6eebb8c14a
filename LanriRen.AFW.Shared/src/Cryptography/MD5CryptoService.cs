/*
 * Hashes a password with MD5 over its ASCII bytes and returns the digest as 32 uppercase hex
 * digits; a null input is rejected up front.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LanriRen.AFW.Shared.Cryptography
{
    public class MD5CryptoService : ICryptoService
    {
        public string GeneratePasswordHash(string plainText)
        {
            if(plainText == null)
                throw new ArgumentNullException("plainText");

            var coder = new MD5CryptoServiceProvider();
            var encodedBytes = coder.ComputeHash(Encoding.ASCII.GetBytes(plainText));
            // BitConverter yields pairs such as "9F-0A"; removing the dashes leaves "9F0A".
            var password = BitConverter.ToString(encodedBytes).Replace("-", string.Empty);

            return password;
        }
    }
}
