using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using LuaInterface;
using UnityEngine;

namespace Extension
{
    /// <summary>
    /// HTTP requests for the scripts and the encodings of the network protocol: AES for request and
    /// response bodies, a byte map for socket buffers, and the key that signs event reports. All
    /// keys are empty until the scripts set them (SetPrivateKey, or the AES_Key, AES_Vec and
    /// EventKey variables).
    /// </summary>
    public static class XNetwork
    {
        public static string AES_Key = string.Empty;
        public static string AES_Vec = string.Empty;
        // Salt of the event report sign, see NativeCall.ReportEvent.
        public static string EventKey = string.Empty;

        // Byte substitution of EncodeBuffer/SimpleEncode and its inverse; null until SetByteMap,
        // which leaves every byte as it is.
        private static byte[] encodeMap;
        private static byte[] decodeMap;

        private static Runner runner;

        /// <summary>
        /// Requests run as coroutines on this component, which lives on its own hidden object.
        /// </summary>
        private sealed class Runner : MonoBehaviour
        {
        }

        private static MonoBehaviour GetRunner()
        {
            // A destroyed host compares equal to null, so a new one is made.
            if (runner == null)
            {
                GameObject go = new GameObject("XNetwork");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            return runner;
        }

        /// <summary>
        /// GETs url; the callback gets true and the body, or false and an empty array on an error
        /// (HTTP errors such as 404 included).
        /// </summary>
        public static void Request(string url, Action<bool, byte[]> callback)
        {
            GetRunner().StartCoroutine(DoRequest(url, new WWW(url), callback));
        }

        /// <summary>
        /// POSTs the form to url; func gets the same two values as the callback above, the body as
        /// a byte string (so it can go straight to DecryptData).
        /// </summary>
        public static void Request(string url, WWWForm form, LuaFunction func)
        {
            GetRunner().StartCoroutine(DoRequest(url, new WWW(url, form), delegate (bool ok, byte[] bytes) {
                if (func != null)
                {
                    func.Call(ok, new LuaByteBuffer(bytes));
                    func.Dispose();
                }
            }));
        }

        private static IEnumerator DoRequest(string url, WWW www, Action<bool, byte[]> callback)
        {
            yield return www;

            bool ok = string.IsNullOrEmpty(www.error);
            if (!ok)
            {
                XDebug.LogError("Request " + url + " error:" + www.error);
            }
            if (callback != null)
            {
                callback(ok, ok ? www.bytes : new byte[0]);
            }
        }

        /// <summary>
        /// Sets the AES key, the AES vector and the event key at once.
        /// </summary>
        public static void SetPrivateKey(string key, string vec, string eventKey)
        {
            AES_Key = key;
            AES_Vec = vec;
            EventKey = eventKey;
        }

        private static Aes CreateAes()
        {
            // AES-CBC with PKCS7 padding; the key (16, 24 or 32 bytes) and the vector (16 bytes)
            // are the UTF-8 bytes of AES_Key and AES_Vec.
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(AES_Key);
            aes.IV = Encoding.UTF8.GetBytes(AES_Vec);
            return aes;
        }

        /// <summary>
        /// Encrypts the UTF-8 text for a request. Returns { data, sign }: data is the Base64 of the
        /// AES ciphertext, sign is MD5(EventKey + data), the signature scheme of the event report.
        /// </summary>
        public static string[] EncryptData(string data)
        {
            byte[] plain = Encoding.UTF8.GetBytes(data);
            string cipher;
            using (Aes aes = CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                cipher = Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
            return new string[] { cipher, XUtils.MD5(EventKey + cipher) };
        }

        /// <summary>
        /// Decrypts a response body: the bytes are the AES ciphertext itself (the wrap hands them
        /// over as raw bytes, not as text), the result is the UTF-8 text inside.
        /// </summary>
        public static string DecryptData(byte[] data)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }

        /// <summary>
        /// Sets the byte map: the byte from[i] encodes as to[i] (each character's code is the
        /// byte); bytes not in from stay as they are. Decoding maps back.
        /// </summary>
        public static void SetByteMap(string from, string to)
        {
            encodeMap = new byte[256];
            decodeMap = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                encodeMap[i] = (byte)i;
                decodeMap[i] = (byte)i;
            }
            int count = Math.Min(from.Length, to.Length);
            for (int i = 0; i < count; i++)
            {
                encodeMap[(byte)from[i]] = (byte)to[i];
                decodeMap[(byte)to[i]] = (byte)from[i];
            }
        }

        private static byte[] Encode(byte[] source)
        {
            byte[] result = new byte[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                result[i] = encodeMap == null ? source[i] : encodeMap[source[i]];
            }
            return result;
        }

        // Every byte is XORed with key, then mapped back.
        private static byte[] Decode(byte[] source, byte key)
        {
            byte[] result = new byte[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                byte b = (byte)(source[i] ^ key);
                result[i] = decodeMap == null ? b : decodeMap[b];
            }
            return result;
        }

        /// <summary>
        /// Passes the buffer, its bytes mapped, to func.
        /// </summary>
        public static void EncodeBuffer(LuaByteBuffer buffer, LuaFunction func)
        {
            func.Call(new LuaByteBuffer(Encode(buffer.buffer)));
            func.Dispose();
        }

        /// <summary>
        /// Passes the buffer to func with each byte XORed with key and mapped back, so
        /// DecodeBuffer(EncodeBuffer(x), 0) gives x.
        /// </summary>
        public static void DecodeBuffer(LuaByteBuffer buffer, byte key, LuaFunction func)
        {
            func.Call(new LuaByteBuffer(Decode(buffer.buffer, key)));
            func.Dispose();
        }

        public static string BytesToString(LuaByteBuffer buffer)
        {
            return Encoding.UTF8.GetString(buffer.buffer);
        }

        /// <summary>
        /// The UTF-8 bytes of s, mapped as EncodeBuffer does, as Base64 text.
        /// </summary>
        public static string SimpleEncode(string s)
        {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(s)));
        }

        public static string SimpleDecode(string s)
        {
            return Encoding.UTF8.GetString(Decode(Convert.FromBase64String(s), 0));
        }
    }
}
