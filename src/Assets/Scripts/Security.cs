using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Dragons
{
    /// <summary>
    /// Hash strings are Base64 of the hash bytes followed by the salt bytes. VerifyHash relies on
    /// this layout to split them again.
    /// </summary>
    public static class Security
    {
        public static string RequestType = "PASSCODE_SECRET";

        private static String _hashkey = string.Empty;
        private static byte[] _bytes;
        public static byte[] _saltBytes
        {
            get { return _bytes; }
        }
        /// <summary>
        /// Hash of RequestType with a salt made once and cached. It is recomputed only after
        /// ResetHash clears it. _saltBytes is null until the first read.
        /// </summary>
        public static string HashKey
        {
            get
            {
                if (string.IsNullOrEmpty(_hashkey))
                {
                    ReturnSalt(out _bytes);
                    _hashkey = ComputeHash(RequestType, "MD5", _bytes);
                }

                return _hashkey;
            }
        }

        /// <summary>
        /// Takes effect on the next HashKey read, which also makes a new salt.
        /// </summary>
        public static void ResetHash(string rtype)
        {
            _hashkey = string.Empty;
            RequestType = rtype;
        }

        private static void ReturnSalt(out byte[] saltBytes)
        {
             //Salt Range
            int minSaltSize = 4;
            int maxSaltSize = 8;

            //Generate a random number for the size of salt
            Random r = new Random();
            // Random.Next excludes the upper bound, so the salt is 4 to 7 bytes, all nonzero.
            int saltSize = r.Next(minSaltSize, maxSaltSize);

            //Allocate byte array to hold our salt
            saltBytes = new byte[saltSize];

            //Populate salt with nonzero bytes
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetNonZeroBytes(saltBytes);

        }

        //Generate Hashkey
        public static String ComputeHash(string plainText, string hashAlgorithm, byte[] saltBytes)
        {
            // A null salt gets a fresh random one, so the result can be checked only by reading
            // the salt back out of it.
            if (saltBytes == null)
            {
                ReturnSalt(out saltBytes);
            }

            //Convert plain text password into byte array
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            //Allocate array which will hold plain text and salt
            byte[] plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];

            //sets the original plain text bytes to the full array
            for (int i = 0; i < plainTextBytes.Length; i++)
            {
                plainTextWithSaltBytes[i] = plainTextBytes[i];
            }

            //Add the salt bytes to the end of byte array passed into this method
            for (int i = 0; i < saltBytes.Length; i++)
            {
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];
            }

            if (hashAlgorithm == null)
                hashAlgorithm = string.Empty;

            //Get hash algorithm and compute the hash with plaintext and salt
            HashAlgorithm hash;
            // The name is case-insensitive. Null, empty or unknown names fall back to MD5.
            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hash = new SHA1Managed();
                    break;
                case "SHA256":
                    hash = new SHA256Managed();
                    break;
                case "SHA384":
                    hash = new SHA384Managed();
                    break;
                case "SHA512":
                    hash = new SHA512Managed();
                    break;
                default:
                    hash = new MD5CryptoServiceProvider();
                    break;
            }

            byte[] hashBytes = hash.ComputeHash(plainTextWithSaltBytes);

            //Create a new array which will hold the hashed value and salt bytes
            byte[] hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

            //Set the bytes of the array to the hashBytes
            for (int i = 0; i < hashBytes.Length; i++)
            {
                hashWithSaltBytes[i] = hashBytes[i];
            }

            //Append the salt bytes to the end of the hash value
            for (int i = 0; i < saltBytes.Length; i++)
            {
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];
            }

            // Example: 16 MD5 bytes plus a 6-byte salt gives 22 bytes, which is 32 Base64
            // characters.
            return Convert.ToBase64String(hashWithSaltBytes);
        }

        //Verify the hashkey
        public static Boolean VerifyHash(string plainText, string hashAlgorithm, string hashValue)
        {

            // Input that is not valid Base64 makes FromBase64String throw; the exception is not
            // caught here.
            byte[] hashWithSaltBytes = Convert.FromBase64String(hashValue);

            if (hashAlgorithm == null)
                hashAlgorithm = string.Empty;

            int hashSize;
            // Sizes in bits must match the algorithms in ComputeHash, including the MD5 default of
            // 128.
            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hashSize = 160;
                    break;
                case "SHA256":
                    hashSize = 256;
                    break;
                case "SHA384":
                    hashSize = 384;
                    break;
                case "SHA512":
                    hashSize = 512;
                    break;
                default:
                    hashSize = 128;
                    break;
            }

            int hashSizeInBytes = hashSize / 8;

            // A value shorter than the hash is rejected. One exactly as long leaves an empty salt,
            // which ComputeHash uses as given.
            if (hashWithSaltBytes.Length < hashSizeInBytes)
                return false;

            //Allocate array to hold original salt bytes retrieved from hash
            byte[] saltBytes = new byte[hashWithSaltBytes.Length - hashSizeInBytes];

            //Copy salt from the end of the hash to the new array
            for (int i = 0; i < saltBytes.Length; i++)
            {
                saltBytes[i] = hashWithSaltBytes[hashSizeInBytes + i];
            }

            string expectedHashString = ComputeHash(plainText, hashAlgorithm, saltBytes);

            // Compares the rebuilt Base64 string as a whole, so two encodings of the same bytes
            // would not match.
            return (hashValue == expectedHashString);
        }

        /// <summary>
        /// A fresh salt each call, so equal text gives different strings each time.
        /// </summary>
        public static string newhash(string plaintext)
        {
            byte[] saltbytes;
            ReturnSalt(out saltbytes);

            return ComputeHash(plaintext, "MD5", saltbytes);
        }
    }
}
