/*
 * Turns Base64 ciphertext made with an RSA private key back into text. It uses a Base64 DER public
 * key, a BouncyCastle cipher name and an encoding name.
 */
using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace brateRix.common {
	public static class RSAPcks12Helper {
		/// <summary>Decrypts Base64 content encrypted with the private key, one key-sized block at a time.</summary>
		public static string DecryptWithPublicKey(string publicKey, string content, string charset, string algorithm) {
			RsaKeyParameters key = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
			IBufferedCipher cipher = CipherUtilities.GetCipher(algorithm);
			cipher.Init(false, key);
			byte[] data = Convert.FromBase64String(content.Trim());
			// The block size is the modulus length in bytes, rounded up. A 512-bit key gives
			// (512+7)/8 = 64, so 128 bytes of data decrypt as two blocks, and a shorter last block
			// is passed as it is.
			int block = (key.Modulus.BitLength + 7) / 8;
			using (MemoryStream plain = new MemoryStream()) {
				for (int offset = 0; offset < data.Length; offset += block) {
					byte[] part = cipher.DoFinal(data, offset, Math.Min(block, data.Length - offset));
					plain.Write(part, 0, part.Length);
				}
				// The plaintext is decoded only after all blocks are joined, so a multi-byte
				// character split across blocks stays whole.
				return Encoding.GetEncoding(charset).GetString(plain.ToArray());
			}
		}
	}
}
