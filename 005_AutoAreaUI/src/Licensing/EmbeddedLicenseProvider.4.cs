/*
 * Checks a license blob: on first use it reads an embedded resource, decrypts it with a CBC cipher
 * and parses the plaintext into length-prefixed parts held in a shared key table. It then splits
 * the license bytes into a signature and signed data and passes both, with that table, to a check
 * whose result becomes the answer. The table is static, so later calls skip the resource work, and
 * any exception yields false.
 */
namespace Licensing {
	using System.ComponentModel;
	using System.IO;
	using System.Security.Cryptography;
	using System.Reflection;
	using System.Reflection.Emit;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	
	partial class EmbeddedLicenseProvider : LicenseProvider {
		internal partial class LicenseVerifier {
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsLicenseValid(byte[] e)
			
			{
				BinaryReader resourceReader;
				byte[] encryptedKeyData,
				key,
				iv;
				
				SymmetricAlgorithm algorithm;
				ICryptoTransform decryptor;
				MemoryStream decryptedStream;
				CryptoStream cryptoStream;
				byte[] keyData;
				int offset;
				MemoryStream licenseStream;
				BinaryReader licenseReader;
				byte[] signature,
				licenseData;
				
				try {
					try {
						// Loading runs only while the table is unset; a failure here is swallowed,
						// so the table may stay null or be partly filled and the license check
						// still runs.
						if (LicenseVerifier.KeyTable == null) {
							resourceReader = new BinaryReader(typeof(LicenseVerifier).Assembly.GetManifestResourceStream(AppResources.CryptoFactory.Xkqp1CKB3(13572)));
							resourceReader.BaseStream.Position = 0;
							encryptedKeyData = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);
							key = new byte[32];
							iv = new byte[16];
							algorithm = AppResources.CryptoFactory.nmf2VwxLs();
							algorithm.Mode = CipherMode.CBC;
							
							decryptor = algorithm.CreateDecryptor(key, iv);
							
							// Create a memory stream for storing decryption results
							decryptedStream = new MemoryStream();
							
							cryptoStream = new CryptoStream(decryptedStream, decryptor, CryptoStreamMode.Write);
							cryptoStream.Write(encryptedKeyData, 0, encryptedKeyData.Length);
							cryptoStream.FlushFinalBlock();
							keyData = decryptedStream.ToArray();
							decryptedStream.Close();
							cryptoStream.Close();
							// Close file stream
							resourceReader.Close();
							// Each read advances offset past the part it consumed; the first two
							// parts are required, the other six are read only when at least two
							// bytes remain.
							KeyTable = new LicenseKeyTable(1024);
							offset = 0;
							KeyTable.imyE4orc9l = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
							KeyTable.J9WEJAaS9m = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
							if (offset < (keyData.Length - 1)) {
								KeyTable.xljEc6htxA = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
								KeyTable.IIcEpPbPDM = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
								KeyTable.eCKEXsx4qE = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
								KeyTable.c5vEICVbbb = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
								KeyTable.WirE0ZDF3g = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
								KeyTable.qtSEuAiMQm = new KeyPart(ReadLengthPrefixed(ref offset, keyData));
							}
						}
					} catch {
					}
					
					// If the license is empty, it is invalid.
					if (e == null) {
						return false;
					}
					
					//Create a stream to read licensing information
					licenseStream = new MemoryStream(e);
					licenseReader = new BinaryReader(licenseStream);
					licenseStream.Position = 0;
					
					// Read the digital signature stored in the license
					
					signature = licenseReader.ReadBytes(licenseReader.ReadInt32());
					
					// Read all signed license information
					licenseData = licenseReader.ReadBytes((int)(licenseStream.Length - 4 - signature.Length));
					
					licenseReader.Close();
					
					
					// Verify the license data using the digital signature. If successful, return "true"; otherwise, return "false".
					return EmbeddedLicenseProvider.A73jWKrO6V(LicenseVerifier.KeyTable, licenseData, signature);
				} catch {
					// Malformed input, such as a negative length prefix, ends here as invalid
					// instead of throwing.
					return false;
				}
			}
		}
	}
}
