/*
 * Provides symmetric encryption (TripleDES, AES-CBC, AES-GCM), RSA and PGP encryption helpers, and
 * string checks that classify card data by its encryption format. RSA keys arrive either as .NET
 * XML key strings, which are loaded with FromXmlString, or as PEM text, which Pem2Rsa parses with
 * Bouncy Castle into RSAParameters. Both routes end in the private Encrypt_RSA/Decrypt_RSA
 * overloads, which import the parameters into a new provider. The AES-CBC helpers put a random
 * 16-byte IV in front of the ciphertext and expect that layout back. RSAv2_EncryptTransactionData
 * combines the two: a fresh AES key encrypts the data and RSA encrypts that key.
 * RequiresRSAv2Encryption combines the format checks with the result of xWeb.TryConfigureTls12,
 * and no method keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using System.Security.Cryptography;
using xCore;
using xCore.solvodexParse;
using static xCore.modLogger;
using xCore.xGateway;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace xCore;

public static class modEncryption
{
    /// <summary>
    /// Holds one RSA public key in XML and PEM text plus a version number;
    /// RSAv2_EncryptTransactionData reads XML (as a FromXmlString key) and Version (copied into the
    /// output prefix).
    /// </summary>
    public class RSAv2PublicKey
    {
        public string XML;

        public string PEM;

        public int Version;
    }

    /// <summary>
    /// Chooses the path in Encrypt_PEM: Sha1 goes through RSACryptoServiceProvider with
    /// doOaepPadding false, and Sha256 goes through Bouncy Castle OAEP with SHA-256.
    /// </summary>
    public enum RsaAlgorithm
    {
        Sha1,
        Sha256
    }

    /// <summary>
    /// RSA public key in the XML form FromXmlString accepts; it carries only Modulus and Exponent,
    /// so it serves the encrypting overloads and not the decrypting ones.
    /// </summary>
    public const string PublicKey_Test = "<RSAKeyValue><Modulus>usOBli9xCG6gLI/ZMbSFE7q6aXUWnQ7du8IXI4rJuF7wdqZxtkceGyiL0uyK5Ta8LzUJPXi6e32d+J8q9xNK+YtGfIr9e85tDL7estId0CDWJcfA7YnWuAvEQa6ofRSBTohF0cmd32nj5dcC1FOMzx8hoFzDw/Z2gW76T1DsYKZ89g34Kam8kQO4Lz+z8GO6cCitoUT5TeMD71LID/sVGGTHgh2bDxprUNAEdln6xLPNZm+V9Ajd0QwpLpKtzXAL2H1CV7BiaOHOnVYNzKz6y2t158gDZqKnH9F8BaFCSxWTxRnOgnWVH2+cYcL9h775VHng1gbtIIeCut42LxIiJw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    /// <summary>
    /// Builds the TripleDES key as the MD5 hash of the key string, so it is always 16 bytes (a
    /// two-part 3DES key), and encrypts with the caller's mode and PKCS7 padding. The result is
    /// Base64, and null or empty text returns "". InsecureDecrypt_MD5 reverses it only when given
    /// the same key string and mode.
    /// </summary>
    [Obsolete]
    public static string InsecureEncrypt_MD5(string text, string key, CipherMode cipherMode)
    {
        string result;
        try
        {
            if (text.IsNullOrEmpty())
            {
                return "";
            }
            MD5CryptoServiceProvider md5CryptoServiceProvider = new();
            using TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new()
            {
                Key = md5CryptoServiceProvider.ComputeHash(key.GetBytes()),
                Mode = cipherMode,
                Padding = PaddingMode.PKCS7
            };
            var bytesToEncrypt = text.GetBytes();
            var array = tripleDESCryptoServiceProvider.CreateEncryptor().TransformFinalBlock(bytesToEncrypt, 0, bytesToEncrypt.Length);
            // Clear drops the key material held by both providers before the result is built.
            tripleDESCryptoServiceProvider.Clear();
            md5CryptoServiceProvider.Clear();
            result = Convert.ToBase64String(array);

            return result;
        }
        catch (Exception ex)
        {
            // Records the exception for VB-style Err handling, logs it, then rethrows the original
            // with its stack trace intact.
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            Logger.LogException_LogOnly(ex2, "InsecureEncrypt_MD5");
            throw;
        }
    }

    /// <summary>
    /// Reverses InsecureEncrypt_MD5: it decodes Base64, decrypts with the MD5-derived key and the
    /// same mode, and turns the bytes back into a string through GetString; null or empty text
    /// returns "".
    /// </summary>
    [Obsolete]
    public static string InsecureDecrypt_MD5(string text, string key, CipherMode cipherMode)
    {
        string result;
        try
        {
            if (text.IsNullOrEmpty())
            {
                return "";
            }
            MD5CryptoServiceProvider md5CryptoServiceProvider = new();
            using TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new()
            {
                Key = md5CryptoServiceProvider.ComputeHash(key.GetBytes()),
                Mode = cipherMode,
                Padding = PaddingMode.PKCS7
            };
            var bytesToDecrypt = Convert.FromBase64String(text);
            var array = tripleDESCryptoServiceProvider.CreateDecryptor().TransformFinalBlock(bytesToDecrypt, 0, bytesToDecrypt.Length);
            tripleDESCryptoServiceProvider.Clear();
            md5CryptoServiceProvider.Clear();
            result = array.GetString();

            return result;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            // Throws the exception object that LogException_LogOnly returns, not the caught one
            // rethrown in place.
            throw Logger.LogException_LogOnly(ex2, "InsecureDecrypt_MD5");
        }
    }

    /// <summary>
    /// Decrypts with caller-supplied key, IV, mode and padding. TripleDES takes a 16- or 24-byte
    /// key and, with its 8-byte block, an 8-byte IV; other sizes throw when assigned.
    /// </summary>
    public static byte[] Decrypt_TDES(byte[] data, byte[] key, CipherMode cipherMode, PaddingMode paddingMode, byte[] iv)
    {
        using TripleDES tripleDES = TripleDES.Create();
        tripleDES.Key = key;
        tripleDES.IV = iv;
        tripleDES.Mode = cipherMode;
        tripleDES.Padding = paddingMode;
        using var transform = tripleDES.CreateDecryptor();
        return transform.TransformFinalBlock(data, 0, data.Length);
    }

    /// <summary>
    /// Encrypting mirror of Decrypt_TDES with the same key, IV, mode and padding rules.
    /// </summary>
    public static byte[] Encrypt_TDES(byte[] data, byte[] key, CipherMode cipherMode, PaddingMode paddingMode, byte[] iv)
    {
        using TripleDES tripleDES = TripleDES.Create();
        tripleDES.Key = key;
        tripleDES.IV = iv;
        tripleDES.Mode = cipherMode;
        tripleDES.Padding = paddingMode;
        using var transform = tripleDES.CreateEncryptor();
        return transform.TransformFinalBlock(data, 0, data.Length);
    }

    /// <summary>
    /// Bouncy Castle BigInteger.ToByteArray gives signed big-endian bytes and adds a leading 0x00
    /// when the top bit is set. RSAParameters wants unsigned bytes, so a 2048-bit modulus comes
    /// back as 257 bytes and is cut to 256.
    /// </summary>
    private static byte[] StripFirstZero(byte[] inValue)
    {
        return inValue.Length > 0 && inValue[0] == 0 ? inValue.Skip(1).ToArray() : inValue;
    }

    /// <summary>
    /// Pads on the left with zeros to a fixed width and leaves longer input as it is. Example: a
    /// 127-byte prime with length 128 gets one leading zero byte. The .NET RSA import wants D as
    /// long as Modulus and P, Q, DP, DQ and InverseQ half that long.
    /// </summary>
    private static byte[] LeftPad(byte[] inValue, int length)
    {
        if (inValue.Length >= length)
        {
            return inValue;
        }

        var padded = new byte[length];
        Buffer.BlockCopy(inValue, 0, padded, length - inValue.Length, inValue.Length);
        return padded;
    }

    /// <summary>
    /// Reads one PEM object and turns it into .NET RSAParameters. A public key PEM gives
    /// RsaKeyParameters, a PKCS#8 private key gives RsaPrivateCrtKeyParameters, and a PKCS#1
    /// private key gives an AsymmetricCipherKeyPair. isPrivate matters only for the key pair, where
    /// it picks the private or the public half. Any other object, or a null half, ends in "Invalid
    /// RSA Key".
    /// </summary>
    private static RSAParameters Pem2Rsa(string inKey, bool isPrivate)
    {
        RSAParameters result;
        try
        {
            RSAParameters returnValue = new();
            RsaKeyParameters public_key_Uncast = default;
            RsaPrivateCrtKeyParameters private_key_Uncast = default;
            object rsaKey_Uncast = new PemReader(new StringReader(inKey)).ReadObject();
            // The exact GetType comparison is needed because RsaPrivateCrtKeyParameters derives
            // from RsaKeyParameters; an `is` test would send private keys into the public branch.
            if (rsaKey_Uncast.GetType() == typeof(RsaKeyParameters))
            {
                public_key_Uncast = rsaKey_Uncast as RsaKeyParameters;
            }
            else if (rsaKey_Uncast.GetType() == typeof(RsaPrivateCrtKeyParameters))
            {
                private_key_Uncast = rsaKey_Uncast as RsaPrivateCrtKeyParameters;
            }
            else if (rsaKey_Uncast.GetType() == typeof(AsymmetricCipherKeyPair))
            {
                var RSA_KeyPair = rsaKey_Uncast as AsymmetricCipherKeyPair;
                if (RSA_KeyPair is null)
                {
                    throw new Exception("Invalid RSA Key");
                }

                if (isPrivate)
                {
                    private_key_Uncast = RSA_KeyPair.Private as RsaPrivateCrtKeyParameters;
                }
                else
                {
                    public_key_Uncast = RSA_KeyPair.Public as RsaKeyParameters;
                }
            }
            else
            {
                throw new Exception("Invalid RSA Key");
            }

            if (public_key_Uncast is not null)
            {
                // The public branch fills only Modulus and Exponent, so the result can encrypt but
                // cannot decrypt.
                returnValue.Modulus = StripFirstZero(public_key_Uncast.Modulus.ToByteArray());
                returnValue.Exponent = StripFirstZero(public_key_Uncast.Exponent.ToByteArray());
            }
            else if (private_key_Uncast is not null)
            {
                var modulus = StripFirstZero(private_key_Uncast.Modulus.ToByteArray());
                // Half the modulus length, rounded up: 256 gives 128, and an odd 129 gives 65.
                // This is the width the CRT components are padded to.
                var halfLength = (modulus.Length + 1) / 2;
                // In Bouncy Castle private parameters, Exponent is the private exponent d, so it
                // goes into D at full modulus width. PublicExponent below goes into Exponent
                // without padding.
                returnValue.D = LeftPad(StripFirstZero(private_key_Uncast.Exponent.ToByteArray()), modulus.Length);
                returnValue.DP = LeftPad(StripFirstZero(private_key_Uncast.DP.ToByteArray()), halfLength);
                returnValue.DQ = LeftPad(StripFirstZero(private_key_Uncast.DQ.ToByteArray()), halfLength);
                returnValue.Exponent = StripFirstZero(private_key_Uncast.PublicExponent.ToByteArray());
                returnValue.InverseQ = LeftPad(StripFirstZero(private_key_Uncast.QInv.ToByteArray()), halfLength);
                returnValue.Modulus = modulus;
                returnValue.P = LeftPad(StripFirstZero(private_key_Uncast.P.ToByteArray()), halfLength);
                returnValue.Q = LeftPad(StripFirstZero(private_key_Uncast.Q.ToByteArray()), halfLength);
            }
            else
            {
                throw new Exception("Invalid RSA Key");
            }

            result = returnValue;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Pem2Rsa");
        }

        return result;
    }

    /// <summary>
    /// Reads armored or binary key text through the decoder stream and returns the first key
    /// flagged as an encryption key, scanning rings and keys in bundle order. It throws
    /// ArgumentException when no key qualifies.
    /// </summary>
    public static PgpPublicKey GetPgpPublicKey(Stream input)
    {
        PgpPublicKeyRingBundle pgpPublicKeyRingBundle = new(PgpUtilities.GetDecoderStream(input));
        foreach (PgpPublicKeyRing pgpPublicKeyRing in pgpPublicKeyRingBundle.GetKeyRings())
        {
            foreach (PgpPublicKey pgpPublicKey in pgpPublicKeyRing.GetPublicKeys())
            {
                if (pgpPublicKey.IsEncryptionKey)
                {
                    return pgpPublicKey;
                }
            }
        }

        throw new ArgumentException("Invalid input. No PGP Encryption Key found");
    }

    /// <summary>
    /// Encrypts a file's contents to the PGP public key given as text. The file is first written
    /// into memory as a binary ('b') literal data packet, optionally Zip-compressed, then encrypted
    /// with CAST5 under a random session key, with an integrity packet when isIntegrityCheck is
    /// set. The caller gets back the inner MemoryStream, not the armor wrapper.
    /// </summary>
    public static Stream Encrypt_PGP(string fileName, string publicKey, bool isCompress = false, bool isArmor = false, bool isIntegrityCheck = false)
    {
        Stream result;
        try
        {
            Stream passwordOut = new MemoryStream();
            // Keeps the plain MemoryStream before passwordOut may be replaced by the armor
            // wrapper, so that this stream is the one returned.
            Stream returnValue = passwordOut;
            if (isArmor)
            {
                passwordOut = new ArmoredOutputStream(passwordOut);
            }

            MemoryStream literalDataByteArrayMemory = new();
            if (isCompress)
            {
                Stream compress = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip).Open(literalDataByteArrayMemory);
                PgpUtilities.WriteFileToLiteralData(compress, 'b', new FileInfo(fileName));
                // Closing the compressed stream finishes the compressed packet, so ToArray below
                // sees all of it.
                compress.Close();
            }
            else
            {
                PgpUtilities.WriteFileToLiteralData(literalDataByteArrayMemory, 'b', new FileInfo(fileName));
            }

            var literalDataByteArray = literalDataByteArrayMemory.ToArray();
            PgpEncryptedDataGenerator literalDataGenerator = new(SymmetricKeyAlgorithmTag.Cast5, isIntegrityCheck, new SecureRandom());
            literalDataGenerator.AddMethod(GetPgpPublicKey(publicKey.AsStream()));
            // Buffering the literal packet first gives its exact length, which Open needs to write
            // a packet of known length.
            Stream encryptedDataStream = literalDataGenerator.Open(passwordOut, literalDataByteArray.Length);
            encryptedDataStream.Write(literalDataByteArray, 0, literalDataByteArray.Length);
            // Closing the encrypted stream writes out the remaining encrypted data, and the
            // integrity packet when one was requested.
            encryptedDataStream.Close();
            if (isArmor)
            {
                // Closing the armor stream writes the armor trailer; without this, armored output
                // is left incomplete.
                passwordOut.Close();
            }

            result = returnValue;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Encrypt_PGP");
        }

        return result;
    }

    /// <summary>
    /// Encrypts text with an RSA public key given as PEM and returns Base64; null or empty data
    /// returns "". The Sha1 path uses PKCS#1 v1.5 padding and takes any PEM Pem2Rsa accepts. The
    /// Sha256 path needs a PEM that reads directly as a public key.
    /// </summary>
    public static string Encrypt_PEM(string data, string publicKey, RsaAlgorithm algorithm = RsaAlgorithm.Sha1)
    {
        string result;
        try
        {
            if (data.IsNullOrEmpty())
            {
                return "";
            }

            if (algorithm == RsaAlgorithm.Sha1)
            {
                result = Encrypt_RSA(data.GetBytes(), Pem2Rsa(publicKey, isPrivate: false), false).ToBase64String();
            }
            else
            {
                result = Encrypt_PEM_Sha256(data, publicKey);
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Encrypt_PEM");
        }

        return result;
    }

    /// <summary>
    /// RSA-OAEP with SHA-256 for both the hash and MGF1 and no label. The input must fit one block:
    /// for a 2048-bit key that is 256 − 2×32 − 2 = 190 bytes. A private key or key-pair PEM makes
    /// the `as` cast return null, which leads to "Invalid RSA Key".
    /// </summary>
    private static string Encrypt_PEM_Sha256(string data, string publicKey)
    {
        string result;
        try
        {
            if (data.IsNullOrEmpty())
            {
                return "";
            }

            var dataToEncrypt = data.GetBytes();
            OaepEncoding oAEPEncoding = new(new RsaEngine(), new Sha256Digest(), new Sha256Digest(), null);
            PemReader pemReader = new(new StringReader(publicKey));
            RsaKeyParameters rsaKeyParameters = pemReader.ReadObject() as RsaKeyParameters ?? throw new Exception("Invalid RSA Key");
            oAEPEncoding.Init(true, rsaKeyParameters);
            result = oAEPEncoding.ProcessBlock(dataToEncrypt, 0, dataToEncrypt.Length).ToBase64String();
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Encrypt_PEM_Sha256");
        }

        return result;
    }

    /// <summary>
    /// Base64-decodes the data and decrypts it with PKCS#1 v1.5 padding using a PEM private key,
    /// then converts the bytes with ToChrW. It reverses only the Sha1 path of Encrypt_PEM, since
    /// OAEP ciphertext needs different padding; null or empty data returns "".
    /// </summary>
    public static string Decrypt_PEM(string data, string privateKey)
    {
        string result;
        try
        {
            if (data.IsNullOrEmpty())
            {
                return "";
            }

            result = Decrypt_RSA(data.Base64ToBytes(), Pem2Rsa(privateKey, isPrivate: true), false).ToChrW();
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Decrypt_PEM");
        }

        return result;
    }

    /// <summary>
    /// String form for XML keys: UTF-8 bytes in, Base64 out; null or empty data returns "".
    /// </summary>
    public static string Encrypt_RSA(string data, string publicKey)
    {
        string result;
        try
        {
            if (data.IsNullOrEmpty())
            {
                return "";
            }

            result = Encrypt_RSA(data.ToBytes_UTF8(), publicKey).ToBase64String();
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Encrypt_RSA");
        }

        return result;
    }

    /// <summary>
    /// Reverses the string Encrypt_RSA: Base64 in, and the decrypted bytes read back as UTF-8.
    /// </summary>
    public static string Decrypt_RSA(string data, string privateKey)
    {
        string result;
        try
        {
            if (data.IsNullOrEmpty())
            {
                return "";
            }

            result = Encoding.UTF8.GetString(Decrypt_RSA(data.Base64ToBytes(), privateKey));
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Decrypt_RSA");
        }

        return result;
    }

    /// <summary>
    /// Loads an XML key and exports only its public part, then encrypts with PKCS#1 v1.5. The data
    /// must be at most the modulus length minus 11 bytes, which is 245 bytes for a 2048-bit key;
    /// empty input returns an empty array without touching the key.
    /// </summary>
    public static byte[] Encrypt_RSA(byte[] data, string publickey)
    {
        byte[] result;
        try
        {
            if (data.Length == 0)
            {
                return Array.Empty<byte>();
            }

            using RSACryptoServiceProvider rsaCryptoServiceProvider = new();
            rsaCryptoServiceProvider.FromXmlString(publickey);
            result = Encrypt_RSA(data, rsaCryptoServiceProvider.ExportParameters(false), false);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Encrypt_RSA");
        }

        return result;
    }

    /// <summary>
    /// ExportParameters(true) needs the XML to contain the private components (D, P, Q and so on);
    /// a public-only XML key throws a CryptographicException there.
    /// </summary>
    public static byte[] Decrypt_RSA(byte[] data, string privatekey)
    {
        byte[] result;
        try
        {
            if (data.Length == 0)
            {
                return Array.Empty<byte>();
            }

            using RSACryptoServiceProvider rsaCryptoServiceProvider = new();
            rsaCryptoServiceProvider.FromXmlString(privatekey);
            result = Decrypt_RSA(data, rsaCryptoServiceProvider.ExportParameters(true), false);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Decrypt_RSA");
        }

        return result;
    }

    /// <summary>
    /// Core of the RSA encryption: each call imports the parameters into a new provider. false
    /// means PKCS#1 v1.5 padding and true means OAEP with SHA-1; every caller in this file passes
    /// false.
    /// </summary>
    private static byte[] Encrypt_RSA(byte[] dataToEncrypt, RSAParameters rsaKeyInfo, bool doOaepPadding)
    {
        byte[] result;
        try
        {
            using RSACryptoServiceProvider rsaCryptoServiceProvider = new();
            rsaCryptoServiceProvider.ImportParameters(rsaKeyInfo);
            result = rsaCryptoServiceProvider.Encrypt(dataToEncrypt, doOaepPadding);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Encrypt_RSA");
        }

        return result;
    }

    /// <summary>
    /// Decrypting counterpart; the padding flag must match the one used to encrypt, or decryption
    /// throws.
    /// </summary>
    private static byte[] Decrypt_RSA(byte[] dataToDecrypt, RSAParameters rsaKeyInfo, bool doOaepPadding)
    {
        byte[] result;
        try
        {
            using RSACryptoServiceProvider rsaCryptoServiceProvider = new();
            rsaCryptoServiceProvider.ImportParameters(rsaKeyInfo);
            result = rsaCryptoServiceProvider.Decrypt(dataToDecrypt, doOaepPadding);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "Decrypt_RSA");
        }

        return result;
    }

    /// <summary>
    /// Returns a new SHA256 instance on each call.
    /// </summary>
    public static SHA256 CryptographySha256()
    {
        return SHA256.Create();
    }

    /// <summary>
    /// The key is the SHA-256 of the passphrase's ASCII bytes, always 32 bytes, so AES-256.
    /// Encoding.ASCII turns each non-ASCII character into '?', so both sides must use passphrases
    /// that map to the same ASCII text.
    /// </summary>
    public static string Encrypt_AES256(string data, string passphrase)
    {
        return Encrypt_AES256(data, CryptographySha256().ComputeHash(passphrase.GetBytes(Encoding.ASCII)));
    }

    /// <summary>
    /// Converts the text with GetBytes, encrypts it, and returns IV plus ciphertext as one Base64
    /// string.
    /// </summary>
    public static string Encrypt_AES256(string data, byte[] key)
    {
        return EncryptAes256(data.GetBytes(), key).ToBase64String();
    }

    /// <summary>
    /// AES-CBC with the .NET default PKCS7 padding and a fresh random IV per call; the key length
    /// (16, 24 or 32 bytes) sets the AES variant. The result is IV || ciphertext. Example: 20 data
    /// bytes pad to 32 ciphertext bytes, giving 48 bytes in all.
    /// </summary>
    public static byte[] EncryptAes256(byte[] data, byte[] key)
    {
        byte[] result;
        try
        {
            using Aes aes = Aes.Create();
            aes.GenerateIV();
            aes.Key = key;
            aes.Mode = CipherMode.CBC;
            using var encryptor = aes.CreateEncryptor();
            var encryptedData = encryptor.TransformFinalBlock(data, 0, data.Length);
            var iv = aes.IV;
            checked
            {
                // Sizes the array to iv.Length + encryptedData.Length; inside checked, an overflow
                // throws instead of wrapping.
                var encryptedDataWithIv = new byte[iv.Length + (encryptedData.Length - 1) + 1];
                iv.CopyTo(encryptedDataWithIv, 0);
                encryptedData.CopyTo(encryptedDataWithIv, iv.Length);
                result = encryptedDataWithIv;
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "EncryptAes256");
        }

        return result;
    }

    /// <summary>
    /// Derives the key from the passphrase in the same way as Encrypt_AES256, so the two reverse
    /// each other.
    /// </summary>
    public static string Decrypt_AES256(string base64Data, string passphrase)
    {
        return Decrypt_AES256(base64Data, CryptographySha256().ComputeHash(passphrase.GetBytes(Encoding.ASCII)));
    }

    public static string Decrypt_AES256(string base64Data, byte[] key)
    {
        string result;
        try
        {
            // Expects Base64 of IV || ciphertext as produced by EncryptAes256.
            result = DecryptAes256(base64Data.Base64ToBytes(), key).GetString();
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            Logger.LogException_LogOnly(ex2, "Decrypt_AES256");
            throw;
        }

        return result;
    }

    /// <summary>
    /// Expects nonce(12) || tag(16) || ciphertext and decrypts with AES-GCM, using a 128-bit tag
    /// and no associated data. Bouncy Castle wants the tag after the ciphertext, so the bytes are
    /// put into that order first. At least 29 bytes are needed, so at least one ciphertext byte: a
    /// 40-byte input gives 12 bytes of plaintext.
    /// </summary>
    public static byte[] DecryptAes256Gcm(byte[] data, byte[] key)
    {
        byte[] result;
        checked
        {
            try
            {
                if (data.Length < 29)
                {
                    throw new InvalidValueException("Invalid data");
                }

                var nonceBytes = new byte[12];
                var tagBytes = new byte[16];
                var encryptedData = new byte[data.Length - nonceBytes.Length - tagBytes.Length - 1 + 1];
                var authCipherText = new byte[encryptedData.Length + tagBytes.Length - 1 + 1];
                Buffer.BlockCopy(data, 0, nonceBytes, 0, nonceBytes.Length);
                Buffer.BlockCopy(data, nonceBytes.Length, tagBytes, 0, tagBytes.Length);
                Buffer.BlockCopy(data, nonceBytes.Length + tagBytes.Length, encryptedData, 0, encryptedData.Length);
                Buffer.BlockCopy(encryptedData, 0, authCipherText, 0, encryptedData.Length);
                Buffer.BlockCopy(tagBytes, 0, authCipherText, encryptedData.Length, tagBytes.Length);
                GcmBlockCipher gcmBlockCipher = new(new AesEngine());
                var parameters = new AeadParameters(new KeyParameter(key), tagBytes.Length * 8, nonceBytes);
                gcmBlockCipher.Init(false, parameters);
                // The plaintext is exactly as long as the ciphertext. ProcessBytes may hold back
                // the trailing tag-sized bytes and return fewer, and DoFinal writes the rest from
                // offset length. DoFinal also checks the tag and throws InvalidCipherTextException
                // on a mismatch.
                var plainText = new byte[encryptedData.Length - 1 + 1];
                var length = gcmBlockCipher.ProcessBytes(authCipherText, 0, authCipherText.Length, plainText, 0);
                gcmBlockCipher.DoFinal(plainText, length);
                result = plainText;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                // Logs with LogException, not the LogOnly variant used elsewhere, and then
                // rethrows.
                Logger.LogException(ex2, "DecryptAes256Gcm");
                throw;
            }
        }

        return result;
    }

    /// <summary>
    /// Treats the first 16 bytes as the IV and the rest (data.Length − 16 bytes) as CBC ciphertext.
    /// Input shorter than 16 bytes makes Array.Copy throw, and the wrong key usually shows up as a
    /// padding CryptographicException.
    /// </summary>
    public static byte[] DecryptAes256(byte[] data, byte[] key)
    {
        byte[] result;
        try
        {
            checked
            {
                using Aes aes = Aes.Create();
                var iv = new byte[16];
                Array.Copy(data, iv, 16);
                var encryptedData = new byte[data.Length - 17 + 1];
                Array.Copy(data, 16, encryptedData, 0, encryptedData.Length);
                aes.Key = key;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                using var decryptor = aes.CreateDecryptor();
                var plainData = decryptor.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
                result = plainData;
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            Logger.LogException_LogOnly(ex2, "DecryptAes256");
            throw;
        }

        return result;
    }

    public static string RSAv2_EncryptTransactionData(RSAv2PublicKey rsaKeyData, xGateway.Transaction.Request data)
    {
        // Turns the request into text through ToDictionary().ToCopy(true).ToString() and encrypts
        // that string.
        return RSAv2_EncryptTransactionData(rsaKeyData, data.ToDictionary().ToCopy(true).ToString());
    }

    /// <summary>
    /// Generates a random 256-bit AES key and uses its Base64 text (44 characters) as a passphrase.
    /// The real AES key is therefore SHA-256 of that text, and the data is encrypted with it. The
    /// same text is then RSA-encrypted under the XML key. A receiver must decrypt the RSA part and
    /// hash the recovered text to get the AES key.
    /// </summary>
    public static string RSAv2_EncryptTransactionData(RSAv2PublicKey rsaKeyData, string data)
    {
        var encryptionType = 1;
        using var symmetricKey = GenerateAesKey();
        var aesKeyAsBase64 = symmetricKey.Key.ToBase64String();
        var aesKey = aesKeyAsBase64;
        var encryptedData = Encrypt_AES256(data, aesKey);
        var encryptedSymmetricKey = Encrypt_RSA(aesKey, rsaKeyData.XML);
        // Builds ";enc_{type}_{version}_{AES Base64}_{RSA Base64}?". Base64 never contains '_', so
        // the separators stay unambiguous. With a 2048-bit key the RSA part is 256 bytes, which is
        // 344 Base64 characters, the length RSA_IsEncryptedV2CardData's pattern requires.
        return $";enc_{encryptionType}_{rsaKeyData.Version}_{encryptedData}_{encryptedSymmetricKey}?";
    }

    /// <summary>
    /// True only when xWeb.TryConfigureTls12 returns false and the card data is in none of the
    /// recognised encrypted forms (BDK, RSA v1, RSA v2). When TryConfigureTls12 returns true,
    /// short-circuiting skips the data checks. The finally block logs "Exit" on every path,
    /// including thrown ones.
    /// </summary>
    public static bool RequiresRSAv2Encryption(string cardData)
    {
        bool result;
        try
        {
            Logger.Log("Enter", "RequiresRSAv2Encryption");
            var IS_ENCRYPTED = xWeb.TryConfigureTls12() == false && !(IsBDKEncrypted(cardData) || RSA_IsEncryptedCardData(cardData) || RSA_IsEncryptedV2CardData(cardData));
            Logger.Log("Requires RSAv2 Encryption: " + IS_ENCRYPTED, "RequiresRSAv2Encryption");
            result = IS_ENCRYPTED;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "RequiresRSAv2Encryption");
        }
        finally
        {
            Logger.Log("Exit", "RequiresRSAv2Encryption");
        }

        return result;
    }

    public static bool RequiresRSAv2Encryption(xGateway.Transaction.Request request)
    {
        // Passes the value picked by the nested solvodexCore.Nz calls over xMagstripe, xCardNum
        // and xTag57.
        return RequiresRSAv2Encryption(solvodexCore.Nz(solvodexCore.Nz(request.xMagstripe, request.xCardNum), request.xTag57));
    }

    /// <summary>
    /// Returns an Aes holding a random 256-bit key and a 128-bit block size; the caller owns the
    /// object and disposes it.
    /// </summary>
    public static Aes GenerateAesKey()
    {
        Aes aes = Aes.Create();
        aes.KeySize = 256;
        aes.BlockSize = 128;
        aes.GenerateKey();
        return aes;
    }

    /// <summary>
    /// Same as GenerateAesKey, plus a random IV.
    /// </summary>
    public static Aes GenerateAesKeyWithIv()
    {
        var aes = GenerateAesKey();
        aes.GenerateIV();
        return aes;
    }

    /// <summary>
    /// XORs two hex key parts byte by byte and returns the result as hex: "0F" with "F0" gives FF.
    /// part2 must have at least as many bytes as part1, or the index throws; any extra part2 bytes
    /// are ignored.
    /// </summary>
    private static string CombineKey_3DES(string part1_Hex, string part2_Hex)
    {
        checked
        {
            var byteKey = Convert.FromHexString(part1_Hex);
            var part2Bytes = Convert.FromHexString(part2_Hex);
            for (var idx = 0; idx <= byteKey.Length - 1; idx++)
            {
                byteKey[idx] = (byte)(byteKey[idx] ^ part2Bytes[idx]);
            }

            return byteKey.ToHex();
        }
    }

    /// <summary>
    /// True when any of the three BDK format checks matches.
    /// </summary>
    public static bool IsBDKEncrypted(string data)
    {
        var IS_ENCRYPTED = BDK_IsEncryptedMagtekSwipeData(data) || BDK_IsEncryptedSwipeData(data) || BDK_IsEncryptedTLVData(data);
        return IS_ENCRYPTED;
    }

    /// <summary>
    /// Requires the whole string to be hex and to decode to bytes, which rules out odd-length
    /// strings that IsHex alone would accept. The parsed EMV TLV must hold tag DFEE26 and a
    /// non-blank DFEE12 or FFEE12. The substring test for "DFEE26" skips parsing data that cannot
    /// match. Parse exceptions are logged and give false.
    /// </summary>
    public static bool BDK_IsEncryptedTLVData(string data)
    {
        bool result;
        if (data.IsNullOrEmpty())
        {
            result = false;
        }
        else if (!IsHex(data))
        {
            result = false;
        }
        else
        {
            byte[] data_Bytes = null;
            if (data.TryHexToBytes(ref data_Bytes) == false)
            {
                result = false;
            }
            else if (data.ToUpper().Contains("DFEE26") == false)
            {
                result = false;
            }
            else
            {
                try
                {
                    var TAGS = EMV.ParseTags(data_Bytes, 0, "");
                    if (!TAGS.ContainsKey("DFEE26"))
                    {
                        result = false;
                    }
                    else if (TAGS.TryGetValue("DFEE12").IsNullOrWhiteSpace() && TAGS.TryGetValue("FFEE12").IsNullOrWhiteSpace())
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    var ex2 = ex;
                    Logger.LogException_LogOnly(ex2, "BDK_IsEncryptedTLVData");
                    result = false;
                    // Clears the VB error state, because this path swallows the exception instead
                    // of rethrowing it.
                    ProjectData.ClearProjectError();
                }
            }
        }

        return result;
    }

    public static bool BDK_IsEncryptedSwipeData(string data)
    {
        var IS_ENCRYPTED_SWIPE = false;
        if (data.IsNullOrEmpty())
        {
            IS_ENCRYPTED_SWIPE = false;
        }
        else
        {
            // With a limit of 2, Strings.Split keeps everything after the first ';' as one piece;
            // with no ';', the whole string is that piece. That piece is then split on '?'.
            // Example: "%B...?;4111***1111=...?*ABCD" gives the pieces "4111***1111=..." and
            // "*ABCD".
            var split = Strings.Split(data, ";", 2, CompareMethod.Text);
            var mmParts = split?.LastOrDefault()?.Split('?');
            if (mmParts is not null && mmParts.Count() < 2)
            {
                IS_ENCRYPTED_SWIPE = false;
            }
            else
            {
                // The masked PAN region must contain "***"; the text after the first '?' then goes
                // to IsEncryptedSwipe.
                if (mmParts?[0].Contains("***") == false)
                {
                    IS_ENCRYPTED_SWIPE = false;
                }
                else
                {
                    IS_ENCRYPTED_SWIPE = IsEncryptedSwipe(mmParts?[1]);
                }
            }
        }

        return IS_ENCRYPTED_SWIPE;
    }

    public static bool IsVerifoneADEEncryptedData(string data)
    {
        var IS_ENCRYPTED = VRF_IsEncryptedSwipeData(data) || VRF_IsEncryptedCardData(data);
        return IS_ENCRYPTED;
    }

    /// <summary>
    /// Uses the same split as BDK_IsEncryptedSwipeData. The part before '?' must contain "xxx", and
    /// the part after it must start with "DF900" (any case) and contain "DF9005" (exact case).
    /// </summary>
    public static bool VRF_IsEncryptedSwipeData(string data)
    {
        var IS_ENCRYPTED_SWIPE = false;
        if (data.IsNullOrEmpty())
        {
            IS_ENCRYPTED_SWIPE = false;
        }
        else
        {
            var split = Strings.Split(data, ";", 2, CompareMethod.Text);
            var mmParts = split?.LastOrDefault()?.Split('?');
            if (mmParts is not null && mmParts.Count() < 2)
            {
                IS_ENCRYPTED_SWIPE = false;
            }
            else
            {
                if (mmParts?[0].Contains("xxx") == false)
                {
                    IS_ENCRYPTED_SWIPE = false;
                }
                else
                {
                    if (!mmParts[1].StartsWith("DF900", StringComparison.OrdinalIgnoreCase))
                    {
                        IS_ENCRYPTED_SWIPE = false;
                    }
                    else
                    {
                        IS_ENCRYPTED_SWIPE = mmParts[1].Contains("DF9005");
                    }
                }
            }
        }

        return IS_ENCRYPTED_SWIPE;
    }

    /// <summary>
    /// The card data form of the "xxx" masked layout, where the part after '?' contains no
    /// "DF9005". It matches when that part starts with "DF900", or when "DF900" begins at offset
    /// 12, as in "0123456789ABDF9001...". Because any "DF9005" gives false here, this and
    /// VRF_IsEncryptedSwipeData never both return true.
    /// </summary>
    public static bool VRF_IsEncryptedCardData(string data)
    {
        var IS_ENCRYPTED = false;
        if (data.IsNullOrEmpty())
        {
            IS_ENCRYPTED = false;
        }
        else
        {
            var split = Strings.Split(data, ";", 2, CompareMethod.Text);
            var mmParts = split?.LastOrDefault()?.Split('?');
            if (mmParts is not null && mmParts.Count() < 2)
            {
                IS_ENCRYPTED = false;
            }
            else if (mmParts?[0].Contains("xxx") == false)
            {
                IS_ENCRYPTED = false;
            }
            else
            {
                if (mmParts?[1].Contains("DF9005") == true)
                {
                    IS_ENCRYPTED = false;
                }
                else if (mmParts?[1].StartsWith("DF900", StringComparison.OrdinalIgnoreCase) == true)
                {
                    IS_ENCRYPTED = true;
                }
                else
                {
                    if (mmParts?[1].Length > 12 && mmParts?[1].Substring(12).StartsWith("DF900", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        IS_ENCRYPTED = true;
                    }
                    else
                    {
                        IS_ENCRYPTED = false;
                    }
                }
            }
        }

        return IS_ENCRYPTED;
    }

    /// <summary>
    /// True for pipe-delimited data with at least 13 fields (12 '|' characters) unless it contains
    /// "Ingenico|".
    /// </summary>
    public static bool BDK_IsEncryptedMagtekSwipeData(string data)
    {
        if (data.IsNullOrEmpty())
        {
            return false;
        }

        if (data.Contains("Ingenico|"))
        {
            return false;
        }

        if (data.Split(new[] { "|" }, StringSplitOptions.None).Count() < 13)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Matches the RSA v1 layout: no "***" mask, at least 344 characters (the Base64 size of a
    /// 2048-bit RSA block), and at least three ';'-separated parts. The value xMid(1, 8) returns
    /// from the third part must also pass VB IsNumeric.
    /// </summary>
    public static bool RSA_IsEncryptedCardData(string data)
    {
        if (data.IsNullOrEmpty())
        {
            return false;
        }

        if (data.Contains("***"))
        {
            return false;
        }

        if (data.Length < 344)
        {
            return false;
        }

        var cardDataParts = data.Split(';');
        if (cardDataParts.Count() < 3)
        {
            return false;
        }

        if (Versioned.IsNumeric(cardDataParts[2].xMid(1, 8)) == false)
        {
            return false;
        }

        return true;
    }

    public static bool RSA_IsEncryptedV2CardData(string data)
    {
        if (data.IsNullOrEmpty())
        {
            return false;
        }

        if (data.Contains("***"))
        {
            return false;
        }

        if (data.Length < 344)
        {
            return false;
        }

        var cardDataParts = data.Split(';');
        // Unanchored, so text around the match is allowed; the last ';' part must contain enc_,
        // two digit runs, an optional Base64 run, and then exactly 344 Base64 characters followed
        // by '?'.
        const string pattern = "enc_[0-9]+_[0-9]+_[a-zA-Z0-9\\/+=]*_[a-zA-Z0-9\\/=+]{344}[?]{1}";
        return Regex.IsMatch(cardDataParts[cardDataParts.Length - 1], pattern);
    }

    /// <summary>
    /// False when the data contains both "Ingenico|" and "FF21"; otherwise true when there are at
    /// least four ':'-separated parts, which means at least three ':' characters.
    /// </summary>
    public static bool ING_IsEncryptedSwipeData(string data)
    {
        if (data.IsNullOrEmpty())
        {
            return false;
        }

        if (data.Contains("Ingenico|") && data.Contains("FF21"))
        {
            return false;
        }

        var parts = data.Split(':');
        if (parts is not null && parts.Count() < 4)
        {
            return false;
        }

        return true;
    }

    public static bool ING_IsEncryptedEMVData(string data)
    {
        if (data.IsNullOrEmpty())
        {
            return false;
        }

        // Rejects only data that has neither '|' nor "FF21"; any string with 19 or more '|'
        // characters passes here too, so the result comes down to the field count below.
        if (!data.StartsWith("Ingenico|", StringComparison.OrdinalIgnoreCase) && !data.Contains("|") &&
            !data.Contains("FF21"))
        {
            return false;
        }

        if (data.Split('|').Count() < 20)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Hex digits only, at least one. \Z also matches before a final newline, so "AB\n" passes.
    /// </summary>
    private static bool IsHex(string value) =>
        Regex.IsMatch(value, @"\A\b[0-9a-fA-F]+\b\Z");

    private static bool IsEncryptedSwipe(string x)
    {
        if (x.IsNullOrEmpty())
        {
            return false;
        }

        // && binds tighter than ||: true for any text containing "|EncryptedNEO2", or for text
        // starting with '*' whose xMid(2) remainder is hex.
        return x.Contains("|EncryptedNEO2") || x.StartsWith('*') && IsHex(x.xMid(2));
    }

    /// <summary>
    /// Treats any PEM whose text contains "PRIVATE KEY" (any case) as private. That covers both
    /// "RSA PRIVATE KEY" and PKCS#8 headers, and in Pem2Rsa it only decides which half of a key
    /// pair is used.
    /// </summary>
    public static void ImportFromPem(RSA rsa, string input)
    {
        var privateOnly = input.Contains("PRIVATE KEY", StringComparison.OrdinalIgnoreCase);
        var cryptoParams = Pem2Rsa(input, privateOnly);
        rsa.ImportParameters(cryptoParams);
    }
}
