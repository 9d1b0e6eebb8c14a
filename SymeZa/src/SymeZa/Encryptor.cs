using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace SymeZa
{
	/// <summary>
	/// Hybrid scheme: the message is signed with the sender's RSA key, encrypted with AES-CBC under
	/// a random per-message password and IV, and that password plus IV is encrypted with the
	/// receiver's RSA key.
	/// </summary>
	public static class Encryptor
	{
		/// <summary>
		/// Random Nonce Creator
		/// </summary>
		private static RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();

		/// <summary>
		/// Size of encryption key in bits
		/// </summary>
		private static int KeySize = 256;

		/// <summary>
		/// Size of encryption password in bytes
		/// </summary>
		private static int PasswordLength = 16;

		/// <summary>
		/// Size of initialization vector in bytes
		/// </summary>
		private static int IVLength = 16;

		/// <summary>
		/// Hash algorithm for creation of password and key
		/// </summary>
		private static string Hash = "SHA1";

		/// <summary>
		/// Static helper salt
		/// </summary>
		private static byte[] Salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		/// <summary>
		/// Symmetric encryption for large amounts of data.
		/// </summary>
		/// <typeparam name="T">AesManaged.</typeparam>
		/// <param name="value">The value.</param>
		/// <param name="password">The password.</param>
		/// <param name="IV">The initialization vector.</param>
		/// <returns>System.Byte[].</returns>
		private static byte[] EncryptSymmetric<T>(byte[] value, out byte[] password, out byte[] IV) where T : SymmetricAlgorithm, new()
		{
			byte[] encdata;

			// Create a random initialization vector and password
			IV = new byte[IVLength];
			// A new IV and password come from the cryptographic RNG on every call, so each message
			// gets its own key.
			rand.GetBytes(IV);

			password = new byte[PasswordLength];
			rand.GetBytes(password);

			// Create symmetric encryption context
			var crypt = new T();
			try
			{
				// Derive the symmetric encryption key from the password
				var pdb = new PasswordDeriveBytes(password, Salt, Hash, 2);
				// KeySize 256 / 8 = 32 bytes, giving AES-256. Decryption must use the same Salt,
				// hash name and iteration count 2, or the derived key differs.
				var key = pdb.GetBytes(KeySize / 8);

				// Use cipher block chaining
				crypt.Mode = CipherMode.CBC;

				using (var transform = crypt.CreateEncryptor(key, IV))
				using (var mem = new MemoryStream())
				using (var cs = new CryptoStream(mem, transform, CryptoStreamMode.Write))
				{
					// Write to cipher text stream
					cs.Write(value, 0, value.Length);
					// Writes the final block with the algorithm's default PKCS7 padding, so the
					// ciphertext is rounded up to the next 16 bytes, e.g. 33 input bytes become
					// 48. This must come before ToArray.
					cs.FlushFinalBlock();

					// Create last encrypted value
					encdata = mem.ToArray();
				}

				// Clear the algorithm state
				crypt.Clear();
			}
			finally
			{
				if(crypt != null)
					((IDisposable)crypt).Dispose();
			}
			return encdata;
		}

		/// <summary>
		/// Decrypts the specified symmetric encrypted byte arrary.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value">The value.</param>
		/// <param name="password">The password.</param>
		/// <param name="IV">The initialization vector.</param>
		/// <returns>System.Byte[][].</returns>
		private static byte[] DecryptSymmetric<T>(byte[] value, byte[] password, byte[] IV) where T : SymmetricAlgorithm, new()
		{
			byte[] Result;
			byte[] outputBuffer;
			int decryptedByteCount = 0;

			// Create symmetric encryption context
			var crypt = new T();
			try
			{
				// Derive the symmetric encryption key from the password
				var pdb = new PasswordDeriveBytes(password, Salt, Hash, 2);
				var key = pdb.GetBytes(KeySize / 8);

				// Use cipher block chaining
				crypt.Mode = CipherMode.CBC;

				try
				{
					using (var transform = crypt.CreateDecryptor(key, IV))
					using (var mem = new MemoryStream(value))
					using (var cs = new CryptoStream(mem, transform, CryptoStreamMode.Read))
					{
						// The ciphertext length is an upper bound for the plaintext because
						// padding only adds bytes.
						Result = new byte[value.Length];

						// Read encrypted steam
						decryptedByteCount = cs.Read(Result, 0, Result.Length);
					}
				}
				catch (Exception)
				{
					// A wrong key, a wrong IV or bad padding ends here with null instead of an
					// exception.
					return null;
				}

				// Correct zero element array to initial countet byte
				outputBuffer = new byte[decryptedByteCount];

				// Copy new created array to destination
				Buffer.BlockCopy(Result, 0, outputBuffer, 0, decryptedByteCount);

				// Clear the algorithm state
				crypt.Clear();
			}
			finally
			{
				if (crypt != null)
					((IDisposable)crypt).Dispose();
			}

			return outputBuffer;
		}

		/// <summary>
		/// Encrypts the specified message to a byte array.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="SenderKey">The sender key used for signing the message.</param>
		/// <param name="ReceiverKey">The receiver key used to encrypt the symmetric password and initialization vector.</param>
		/// <returns>System.Byte[][].</returns>
		public static byte[] EncryptPayload(byte[] message, RSACryptoServiceProvider SenderKey, RSACryptoServiceProvider ReceiverKey)
		{
			// The signature covers the plain message with SHA256; DecryptPayload verifies it
			// against the decrypted body.
			byte[] packet = SenderKey.SignData(message, HashAlgorithm.Create("SHA256"));
			// Inner frame built below: int32 signature length, signature, int32 message length,
			// message. BinaryWriter writes the lengths as 4-byte little-endian integers.
			byte[] protectedStream = null;

			// Transmit the whole thing
			using (var mem = new MemoryStream())
			using (var bin = new BinaryWriter(mem))
			{
				// Write the sign
				bin.Write(packet.Length);
				bin.Write(packet);

				// Write the packet
				bin.Write(message.Length);
				bin.Write(message);

				protectedStream = mem.ToArray();
			}

			// Encrypt the message stream
			// This method will return a service encrypted byteArray with an endpoint crypt
			// method AES256, a password used for encryption inclusive the initial vector
			byte[] cipher = EncryptSymmetric<AesManaged>(protectedStream, out packet, out byte[] iv);

			// Save both raw echryption values
			protectedStream = new byte[packet.Length + iv.Length];

			// Copy new created arrays to destination
			Buffer.BlockCopy(packet, 0, protectedStream, 0, packet.Length);
			// The key blob is 16 password bytes followed by 16 IV bytes, 32 in all, and
			// DecryptPayload splits it at the same offset.
			Buffer.BlockCopy(iv, 0, protectedStream, packet.Length, iv.Length);

			// Encrypt the password stream for the receiver
			byte[] EncyptedKey = ReceiverKey.Encrypt(protectedStream, true);

			// The key blob was encrypted with OAEP padding (true), so DecryptPayload must pass
			// true as well. Outer frame: int32 cipher length, cipher, int32 key length, encrypted
			// key.
			using (var mem = new MemoryStream())
			using (var bin = new BinaryWriter(mem))
			{
				bin.Write(cipher.Length);
				bin.Write(cipher);

				bin.Write(EncyptedKey.Length);
				bin.Write(EncyptedKey);

				protectedStream = mem.ToArray();
			}

			return protectedStream;
		}

		/// <summary>
		/// Decrypts the payload.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="SenderKey">The sender key used to verify the message signature.</param>
		/// <param name="ReceiverKey">The receiver key used to decrypt the symmetric password and initialization vector.</param>
		/// <returns>System.Byte[][].</returns>
		public static byte[] DecryptPayload(byte[] message, RSACryptoServiceProvider SenderKey, RSACryptoServiceProvider ReceiverKey)
		{
			byte[] cipher = null;
			byte[] hash = null;

			// Disassemble security data
			using (var mem = new MemoryStream(message))
			using (var bin = new BinaryReader(mem))
			{
				// Fields are read in the order EncryptPayload writes them; a truncated message
				// makes ReadInt32 throw EndOfStreamException.
				int cipher_len = bin.ReadInt32();
				cipher = bin.ReadBytes(cipher_len);

				cipher_len = bin.ReadInt32();
				hash = bin.ReadBytes(cipher_len);
			}

			// A key that does not match the one used to encrypt makes Decrypt throw
			// CryptographicException.
			byte[] data = ReceiverKey.Decrypt(hash, true);
			byte[] password = new byte[PasswordLength];
			byte[] IV = new byte[IVLength];

			// Copy new created arrays to destination
			Buffer.BlockCopy(data, 0, password, 0, password.Length);
			// The IV starts right after the 16 password bytes.
			Buffer.BlockCopy(data, password.Length, IV, 0, IV.Length);

			// Decrypt payload package
			var payload = DecryptSymmetric<AesManaged>(cipher, password, IV);

			// Extract the request body
			byte[] request = null;

			// Disassemble signed copy
			using (var mem = new MemoryStream(payload))
			using (var bin = new BinaryReader(mem))
			{
				// data is reused to hold the signature from the inner frame.
				int data_len = bin.ReadInt32();
				data = bin.ReadBytes(data_len);

				int request_len = bin.ReadInt32();
				request = bin.ReadBytes(request_len);
			}

			// Check signature for frame rejection
			if (!SenderKey.VerifyData(request, HashAlgorithm.Create("SHA256"), data))
			{
				// A signature mismatch rejects the whole frame with null.
				return null;
			}

			return request;
		}


		/// <summary>
		/// Encrypts a buffer with a key derived from the given password.
		/// </summary>
		/// <typeparam name="T">The encryption algorithm.</typeparam>
		/// <param name="buffer">The buffer to encrypt.</param>
		/// <param name="count">Count of bytes of the buffer to encrypt.</param>
		/// <param name="password">The password used to encrypt.</param>
		/// <returns>System.Byte[][].</returns>
		public static byte[] ObfuscateDataStream<T>(byte[] buffer, int count, byte[] password)
			where T : SymmetricAlgorithm, new()
		{
			byte[] encodec;
			var crypt = new T();
			try
			{
				var pdb = new PasswordDeriveBytes(password, Salt, Hash, 2);
				var key = pdb.GetBytes(KeySize / 8);

				crypt.Mode = CipherMode.CBC;
				using (var transform = crypt.CreateEncryptor(key, Salt))
				using (var mem = new MemoryStream())
				using (var cs = new CryptoStream(mem, transform, CryptoStreamMode.Write))
				{
					// Only the first count bytes are encrypted; a count beyond buffer.Length
					// throws ArgumentException.
					cs.Write(buffer, 0, count);
					cs.FlushFinalBlock();
					encodec = mem.ToArray();
				}
				crypt.Clear();
			}
			finally
			{
				if (crypt != null)
					((IDisposable)crypt).Dispose();
			}
			return encodec;
		}

		/// <summary>
		/// Gets a deobfuscated representation of a crypted buffer stream.
		/// </summary>
		/// <typeparam name="T">The encryption algorithm.</typeparam>
		/// <param name="value">The buffer received and encrypted with T.</param>
		/// <param name="password">The password used to decrypt.</param>
		/// <returns>System.Byte[][].</returns>
		public static byte[] DeobfuscateDataStream<T>(byte[] value, byte[] password) where T : SymmetricAlgorithm, new()
		{
			byte[] Result;
			byte[] outputBuffer;
			int decryptedByteCount = 0;

			// Create symmetric encryption context
			var crypt = new T();
			try
			{
				// Derive the symmetric encryption key from the password
				var pdb = new PasswordDeriveBytes(password, Salt, Hash, 2);
				var key = pdb.GetBytes(KeySize / 8);

				// Use cipher block chaining
				crypt.Mode = CipherMode.CBC;

				try
				{
					using (var transform = crypt.CreateDecryptor(key, Salt))
					using (var mem = new MemoryStream(value))
					using (var cs = new CryptoStream(mem, transform, CryptoStreamMode.Read))
					{
						Result = new byte[value.Length];

						// Read encrypted steam
						decryptedByteCount = cs.Read(Result, 0, Result.Length);
					}
				}
				catch (Exception)
				{
					// A wrong password or corrupt input ends here with null.
					return null;
				}

				// Correct zero element array to initial countet byte
				outputBuffer = new byte[decryptedByteCount];

				// Copy new created array to destination
				Buffer.BlockCopy(Result, 0, outputBuffer, 0, decryptedByteCount);

				// Clear the algorithm state
				crypt.Clear();
			}
			finally
			{
				if (crypt != null)
					((IDisposable)crypt).Dispose();
			}

			return outputBuffer;
		}
	}
}
