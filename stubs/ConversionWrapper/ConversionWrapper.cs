// Stand-in for the host's crypto policy check: the algorithms the program uses must be allowed
// by the system. It tries to create them here: AES with a 256-bit key, encrypting and decrypting
// (FileHandler.NonStaticFileAccessor, the encrypted .mos files).

using System;
using System.Security.Cryptography;

namespace ConversionWrapper
{
    public static class ConversionWrapper
    {
        /// <summary>
        /// True when every algorithm the program uses can be created under the system policy.
        /// </summary>
        public static bool ValidateAlgorithmPolicy()
        {
            try
            {
                using (var aes = Aes.Create())
                {
                    aes.KeySize = 256;
                    aes.GenerateKey();
                    aes.GenerateIV();

                    using (aes.CreateEncryptor())
                    using (aes.CreateDecryptor())
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception) when (exception is CryptographicException || exception is InvalidOperationException)
            {
                return false;
            }
        }
    }
}
