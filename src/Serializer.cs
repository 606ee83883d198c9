/*
 * Turns objects into XML and wraps the text in password-based DES encryption, either to a file
 * (Save and Load) or to a string (Serialize and Deserialize). Encrypt and TryDecrypt share one
 * format: the base64 of an 8-byte random IV followed by the ciphertext, with the key derived from
 * the password using that IV as salt. Every read path returns default(T) instead of throwing when
 * the file is missing, decryption fails or the XML does not match T.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;

public class Serializer : MonoBehaviour
{
    private const int Iterations = 10;
    private const string password = "PLACEHOLDER_SAVE_PASSWORD";

    /// <summary>
    /// Readers made here reject any document that contains a DTD and resolve no external resources;
    /// such input throws, and the callers turn that into default(T).
    /// </summary>
    static XmlReader CreateSafeReader(TextReader reader)
    {
        var settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        return XmlReader.Create(reader, settings);
    }

    /// <summary>
    /// Serializes by the object's runtime type rather than T, so a subclass keeps its own fields. A
    /// null object throws inside the try, and so does any file-write error; in both cases the
    /// exception is printed and the method returns false.
    /// </summary>
    public static bool Save<T>(T toSerialize, string filename)
    {
        try
        {
            XmlSerializer xmlizer = new XmlSerializer(toSerialize.GetType());
            using (StringWriter stringWriter = new StringWriter())
            {
                xmlizer.Serialize(stringWriter, toSerialize);
                File.WriteAllText(filename, Serializer.Encrypt(stringWriter.ToString()));
            }
        }
        catch (Exception e)
        {
            print(e);
            return false;
        }

        return true;
    }

    public static T Load<T>(string filename)
    {
        if (File.Exists(filename))
        {
            try
            {
                string cypherText = File.ReadAllText(filename);
                string plainText = string.Empty;

                // The success flag is not read here: a failed decryption leaves plainText empty,
                // the deserializer then throws, and the catch returns default(T).
                TryDecrypt(cypherText, out plainText);

                XmlSerializer xmlizer = new XmlSerializer(typeof(T));
                using (TextReader reader = new StringReader(plainText))
                using (XmlReader xmlReader = CreateSafeReader(reader))
                {
                    return (T)xmlizer.Deserialize(xmlReader);
                }
            }
            catch
            {
                return default(T);
            }
        }

        return default(T);
    }

    public static string Serialize<T>(T toSerialize)
    {
        try
        {
            XmlSerializer xmlizer = new XmlSerializer(toSerialize.GetType());
            using (StringWriter stringWriter = new StringWriter())
            {
                xmlizer.Serialize(stringWriter, toSerialize);
                return Encrypt(stringWriter.ToString());
            }
        }
        catch
        {
            return string.Empty;
        }
    }

    public static T Deserialize<T>(string text)
    {
        try
        {
            string plainText = string.Empty;

            TryDecrypt(text, out plainText);

            XmlSerializer xmlizer = new XmlSerializer(typeof(T));
            using (TextReader reader = new StringReader(plainText))
            using (XmlReader xmlReader = CreateSafeReader(reader))
            {
                return (T)xmlizer.Deserialize(xmlReader);
            }
        }
        catch
        {
            return default(T);
        }
    }

    /// <summary>
    /// Encrypt a normal string.
    /// </summary>
    public static string Encrypt(string plainText)
    {
        if (plainText == null)
            throw new ArgumentNullException("plainText");

        var provider = new DESCryptoServiceProvider();
        // A new random IV on each call means the same text encrypts to a different string every
        // time.
        provider.GenerateIV();

        // The IV also serves as the salt for key derivation, and the 8 bytes taken match the DES
        // key size.
        var pdb = new Rfc2898DeriveBytes(password, provider.IV, Iterations);
        var key = pdb.GetBytes(8);

        using (var memoryStream = new MemoryStream())
        using (var cryptoStream = new CryptoStream(memoryStream, provider.CreateEncryptor(key, provider.IV), CryptoStreamMode.Write))
        {
            // The IV is written unencrypted ahead of the ciphertext so TryDecrypt can read it back
            // from the first 8 bytes.
            memoryStream.Write(provider.IV, 0, provider.IV.Length);
            byte[] buffer = Encoding.UTF8.GetBytes(plainText);
            cryptoStream.Write(buffer, 0, buffer.Length);
            cryptoStream.FlushFinalBlock();
            return Convert.ToBase64String(memoryStream.ToArray());
        }
    }

    /// <summary>
    /// Try to decrypt the string which was encrypted by <see cref="Encrypt(string)"/>.
    /// </summary>
    static bool TryDecrypt(string cipherText, out string plainText)
    {
        // Empty input returns false with an empty plainText instead of throwing.
        if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }

        try
        {
            byte[] bytes = Convert.FromBase64String(cipherText);
            using (var memoryStream = new MemoryStream(bytes))
            {
                var provider = new DESCryptoServiceProvider();

                // Get the initialization vector from the encrypted stream
                byte[] init = new byte[8];
                // These are the 8 IV bytes written by Encrypt; after the read, the stream sits at
                // the ciphertext that the CryptoStream consumes.
                memoryStream.Read(init, 0, init.Length);

                var pdb = new Rfc2898DeriveBytes(password, init, Iterations);
                var key = pdb.GetBytes(8);

                using (CryptoStream cryptoStream = new CryptoStream(memoryStream,
                    provider.CreateDecryptor(key, init), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(cryptoStream))
                {
                    plainText = reader.ReadToEnd();
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            // Bad base64, a wrong key and corrupt padding all end here and return false with empty
            // text.
            Console.WriteLine(e);
            plainText = string.Empty;
            return false;
        }
    }
}
