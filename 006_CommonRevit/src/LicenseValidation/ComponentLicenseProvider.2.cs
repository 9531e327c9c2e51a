/*
 * Stores license fields as an encrypted, Base64-encoded text record, reads them back, and checks a
 * signed blob. LookupKeys loads the record's key names once from the localized text store.
 * SerializeLicense resets payloadBuffer, fills it through alternating AppendKey and AppendValue
 * calls, then encrypts it in CBC mode and Base64-encodes it. TryLoadLicense reverses those steps
 * with the same separator and keys, so both calls need the same key and IV. KeyCache holds default
 * settings and checks a blob made of a length-prefixed signature followed by signed data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
namespace LicenseValidation
{
	internal partial class ComponentLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Returns a constant; NoInlining stops the JIT from folding the call into its caller, so
		/// every call site still makes a real call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrue()
		{
			return true;
		}

		/// <summary>
		/// Same pattern as AlwaysTrue, with a constant false result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysFalse()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrueAlt()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysFalseAlt()
		{
			return false;
		}

		/// <summary>
		/// Every field is filled from the localized text store by numeric id; the Key* fields are
		/// the key names that SerializeLicense writes and TryLoadLicense matches.
		/// </summary>
		internal class LookupKeys
		{
			internal static string LookupKey01;

			internal static string LookupKey02;

			internal static string LookupKey03;

			internal static string LookupKey04;

			internal static string LookupKey05;

			internal static string LookupKey06;

			internal static string LookupKey07;

			internal static string LookupKey08;

			internal static string LookupKey09;

			internal static string LookupKey10;

			internal static string LookupKey11;

			internal static string LookupKey12;

			internal static string LookupKey13;

			internal static string KeyDefaultName;

			internal static string LookupKey15;

			internal static string LookupKey16;

			internal static string LookupKey17;

			internal static string LookupKey18;

			internal static string LookupKey19;

			internal static string LookupKey20;

			internal static string LookupKey21;

			internal static string LookupKey22;

			internal static string LookupKey23;

			internal static string LookupKey24;

			internal static string LookupKey25;

			internal static string LookupKey26;

			internal static string KeyMajorVersion;

			internal static string KeyMinorVersion;

			internal static string KeySeats;

			internal static string KeyMaxUsers;

			internal static string KeyHardwareId;

			internal static string KeyIssuedDate;

			internal static string KeyStartDate;

			internal static string KeyCustomerName;

			internal static string KeyExpiryDate;

			internal static string KeyIsTrial;

			internal static string KeyProductName;

			internal static string KeyNotes;

			internal static string LookupKey39;

			internal static string LookupKey40;

			/// <summary>
			/// Runs once, before the first access to any field. If a GetString call throws, the
			/// type cannot be initialized, and every later access throws
			/// TypeInitializationException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			static LookupKeys()
			{
				LookupKey01 = ResourceHelpers.LocalizedTexts.GetString(4012);
				LookupKey02 = ResourceHelpers.LocalizedTexts.GetString(4058);
				LookupKey03 = ResourceHelpers.LocalizedTexts.GetString(4074);
				LookupKey04 = ResourceHelpers.LocalizedTexts.GetString(4124);
				LookupKey05 = ResourceHelpers.LocalizedTexts.GetString(4164);
				LookupKey06 = ResourceHelpers.LocalizedTexts.GetString(4202);
				LookupKey07 = ResourceHelpers.LocalizedTexts.GetString(4234);
				LookupKey08 = ResourceHelpers.LocalizedTexts.GetString(4272);
				LookupKey09 = ResourceHelpers.LocalizedTexts.GetString(4314);
				LookupKey10 = ResourceHelpers.LocalizedTexts.GetString(4356);
				LookupKey11 = ResourceHelpers.LocalizedTexts.GetString(4394);
				LookupKey12 = ResourceHelpers.LocalizedTexts.GetString(4432);
				LookupKey13 = ResourceHelpers.LocalizedTexts.GetString(4478);
				KeyDefaultName = ResourceHelpers.LocalizedTexts.GetString(4512);
				LookupKey15 = ResourceHelpers.LocalizedTexts.GetString(4574);
				LookupKey16 = ResourceHelpers.LocalizedTexts.GetString(4606);
				LookupKey17 = ResourceHelpers.LocalizedTexts.GetString(4632);
				LookupKey18 = ResourceHelpers.LocalizedTexts.GetString(4662);
				LookupKey19 = ResourceHelpers.LocalizedTexts.GetString(4686);
				LookupKey20 = ResourceHelpers.LocalizedTexts.GetString(4724);
				LookupKey21 = ResourceHelpers.LocalizedTexts.GetString(4756);
				LookupKey22 = ResourceHelpers.LocalizedTexts.GetString(4798);
				LookupKey23 = ResourceHelpers.LocalizedTexts.GetString(4834);
				LookupKey24 = ResourceHelpers.LocalizedTexts.GetString(4872);
				LookupKey25 = ResourceHelpers.LocalizedTexts.GetString(4906);
				LookupKey26 = ResourceHelpers.LocalizedTexts.GetString(4942);
				KeyMajorVersion = ResourceHelpers.LocalizedTexts.GetString(4970);
				KeyMinorVersion = ResourceHelpers.LocalizedTexts.GetString(4976);
				KeySeats = ResourceHelpers.LocalizedTexts.GetString(4982);
				KeyMaxUsers = ResourceHelpers.LocalizedTexts.GetString(4988);
				KeyHardwareId = ResourceHelpers.LocalizedTexts.GetString(4994);
				KeyIssuedDate = ResourceHelpers.LocalizedTexts.GetString(5000);
				KeyStartDate = ResourceHelpers.LocalizedTexts.GetString(5006);
				KeyCustomerName = ResourceHelpers.LocalizedTexts.GetString(5012);
				KeyExpiryDate = ResourceHelpers.LocalizedTexts.GetString(5018);
				KeyIsTrial = ResourceHelpers.LocalizedTexts.GetString(5024);
				KeyProductName = ResourceHelpers.LocalizedTexts.GetString(5030);
				KeyNotes = ResourceHelpers.LocalizedTexts.GetString(5036);
				LookupKey39 = ResourceHelpers.LocalizedTexts.GetString(5042);
				LookupKey40 = ResourceHelpers.LocalizedTexts.GetString(5050);
			}
		}

		/// <summary>
		/// The state the expiry checkers keep (SaveState, LoadState), stored as an encrypted
		/// record.
		/// </summary>
		internal class LicenseState
		{
			/// <summary>
			/// Both dates default to today's date with the time of day cut off, so a record without
			/// these keys still holds plain dates.
			/// </summary>
			internal DateTime IssuedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

			internal DateTime StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

			/// <summary>
			/// Until a record sets it, the expiry stays at 1 January 1700, earlier than any current
			/// date.
			/// </summary>
			internal DateTime ExpiryDate = new DateTime(1700, 1, 1);

			internal int MajorVersion;

			internal int MinorVersion;

			/// <summary>
			/// Defaults such as Seats = 1 and IsTrial = true survive a load whose record lacks
			/// those keys, because TryLoadLicense only overwrites fields whose keys it finds.
			/// </summary>
			internal int Seats = 1;

			internal ulong HardwareId;

			internal int MaxUsers;

			internal string CustomerName = "";

			internal bool IsTrial = true;

			internal string ProductName = "";

			internal string Notes = "";

			/// <summary>
			/// Working text shared by SerializeLicense, AppendKey and AppendValue; after
			/// SerializeLicense it holds the Base64 result, not the plain key/value text.
			/// </summary>
			private string payloadBuffer = "";

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool TryLoadLicense(string encoded, byte[] key, byte[] iv)
			{
				byte[] array = Convert.FromBase64String(encoded);
				// The cipher comes from the text-store helper, and the mode must be CBC here as in
				// SerializeLicense or the bytes will not decrypt.
				SymmetricAlgorithm symmetricAlgorithm = ResourceHelpers.LocalizedTexts.CreateCipher();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				// FlushFinalBlock processes the last block and removes the padding; reading the
				// stream before it would lose the final block.
				cryptoStream.FlushFinalBlock();
				byte[] array2 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				// UTF-16 little-endian, matching the Encoding.Unicode.GetBytes call in
				// SerializeLicense.
				encoded = Encoding.Unicode.GetString(array2, 0, array2.Length);
				try
				{
					// The separator is text 5056, the one SerializeLicense writes, so a record
					// round-trips. A value that contains the separator shifts every later
					// key/value pair.
					string[] array3 = encoded.Split(new string[] { ResourceHelpers.LocalizedTexts.GetString(5056) }, StringSplitOptions.None);
					// Walks the parts as key/value pairs: five parts give two pairs, and the fifth
					// part is ignored. Unknown keys are skipped, and for a repeated key the last
					// value wins.
					for (int i = 0; i < array3.Length / 2; i++)
					{
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyMajorVersion)
						{
							// Convert.ToInt32 throws on non-numeric or out-of-range text; the
							// catch below turns that into a false result.
							MajorVersion = ParseInt(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyMinorVersion)
						{
							MinorVersion = ParseInt(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeySeats)
						{
							Seats = ParseInt(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyMaxUsers)
						{
							MaxUsers = ParseInt(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyHardwareId)
						{
							HardwareId = ParseULong(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyIssuedDate)
						{
							IssuedDate = ParseDate(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyStartDate)
						{
							StartDate = ParseDate(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyExpiryDate)
						{
							ExpiryDate = ParseDate(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyIsTrial)
						{
							IsTrial = ParseFlag(array3[i * 2 + 1]);
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyCustomerName)
						{
							// Text fields are copied exactly as stored, with no trimming or
							// checks.
							CustomerName = array3[i * 2 + 1];
							continue;
						}
						if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyProductName)
						{
							ProductName = array3[i * 2 + 1];
						}
						else if (array3[i * 2] == ComponentLicenseProvider.LookupKeys.KeyNotes)
						{
							Notes = array3[i * 2 + 1];
						}
					}
				}
				catch
				{
					return false;
				}
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool ParseFlag(string value)
			{
				// Only an exact, case-sensitive match with text 678 (what AppendValue writes for
				// true) yields true. Any other text, including the text written for false, yields
				// false.
				if (value == ResourceHelpers.LocalizedTexts.GetString(678))
				{
					return true;
				}
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ulong ParseULong(string value)
			{
				// Negative or oversized text throws OverflowException, which TryLoadLicense
				// catches.
				return Convert.ToUInt64(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal DateTime ParseDate(string value)
			{
				// Reads fixed positions: characters 0–3 give the year, 4–5 the month and 6–7 the
				// day, and any characters after position 7 are ignored. Text shorter than eight
				// characters, or a month or day out of range, throws.
				return new DateTime(Convert.ToInt32(value.Substring(0, 4)), Convert.ToInt32(value.Substring(4, 2)), Convert.ToInt32(value.Substring(6, 2)));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal string SerializeLicense(byte[] key, byte[] iv)
			{
				// Cleared first, because the previous call left its Base64 output here and
				// AppendKey would otherwise add a separator and keep that output.
				payloadBuffer = "";
				// Pairs are written in this fixed order, but TryLoadLicense matches by key, so
				// order does not matter when reading.
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyMajorVersion);
				AppendValue(MajorVersion);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyMinorVersion);
				AppendValue(MinorVersion);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeySeats);
				AppendValue(Seats);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyMaxUsers);
				AppendValue(MaxUsers);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyHardwareId);
				AppendValue(HardwareId);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyIssuedDate);
				AppendValue(IssuedDate);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyStartDate);
				AppendValue(StartDate);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyExpiryDate);
				AppendValue(ExpiryDate);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyIsTrial);
				AppendValue(IsTrial);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyCustomerName);
				AppendValue(CustomerName);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyProductName);
				AppendValue(ProductName);
				AppendKey(ComponentLicenseProvider.LookupKeys.KeyNotes);
				AppendValue(Notes);
				// Encoding.Unicode here must match the decoding in TryLoadLicense.
				byte[] bytes = Encoding.Unicode.GetBytes(payloadBuffer);
				SymmetricAlgorithm symmetricAlgorithm = ResourceHelpers.LocalizedTexts.CreateCipher();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(bytes, 0, bytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] inArray = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				// The buffer is replaced by the encrypted text, so payloadBuffer and the return
				// value are the same string.
				payloadBuffer = Convert.ToBase64String(inArray);
				return payloadBuffer;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void AppendKey(string name)
			{
				// A separator goes before every key except the first. Together with the separator
				// AppendValue always writes first, two pairs produce key, separator, value,
				// separator, key, separator, value, which splits back into four parts.
				if (payloadBuffer.Length > 0)
				{
					payloadBuffer += ResourceHelpers.LocalizedTexts.GetString(5056);
				}
				payloadBuffer += name;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void AppendValue(object value)
			{
				// Chooses the text form by runtime type: ints and ulongs use ToString, strings are
				// added unchanged, and bools become text 678 or 672.
				payloadBuffer += ResourceHelpers.LocalizedTexts.GetString(5056);
				if (value is int)
				{
					payloadBuffer += ((int)value).ToString();
				}
				else if (value is DateTime)
				{
					// Year, month and day are joined with no separator. ParseDate reads them back
					// at fixed positions, so the format texts 5062 and 5070 must give four, two
					// and two characters for the record to round-trip.
					payloadBuffer = payloadBuffer + ((DateTime)value).Year.ToString(ResourceHelpers.LocalizedTexts.GetString(5062)) + ((DateTime)value).Month.ToString(ResourceHelpers.LocalizedTexts.GetString(5070)) + ((DateTime)value).Day.ToString(ResourceHelpers.LocalizedTexts.GetString(5070));
				}
				else if (value is ulong)
				{
					payloadBuffer += ((ulong)value).ToString();
				}
				else if (value is string)
				{
					payloadBuffer += value.ToString();
				}
				else
				{
					// Any other type throws, and so does a null value, since the `is` checks all
					// fail on null.
					if (!(value is bool))
					{
						throw new Exception(ResourceHelpers.LocalizedTexts.GetString(5078));
					}
					if ((bool)value)
					{
						payloadBuffer += ResourceHelpers.LocalizedTexts.GetString(678);
					}
					else
					{
						payloadBuffer += ResourceHelpers.LocalizedTexts.GetString(672);
					}
				}
			}
		}

		internal partial class KeyCache
		{
			internal string Signature = "";

			internal ArrayList Messages = new ArrayList();

			internal bool IsEnabled = true;

			internal bool IsNagVisible = true;

			internal bool IsOfflineAllowed;

			internal bool IsTrialExpired;

			internal bool IsDemoMode;

			internal string ContactEmail = "";

			internal string SupportUrl = "";

			internal bool IsActivated;

			internal bool IsRenewable;

			internal bool IsWatermarked = true;

			internal bool IsReadOnly;

			internal bool IsFeatureLocked;

			internal bool ShowBanner = true;

			internal bool AllowExport;

			internal bool AllowPrint;

			internal bool AllowSharing;

			internal string PurchaseOrder = "";

			internal bool IsCheckEnabled = true;

			internal bool LogUsage;

			internal bool AutoRenew;

			/// <summary>
			/// These initializers read the text store on every construction; DefaultKeyName also
			/// touches LookupKeys, which runs its static constructor if it has not run yet.
			/// </summary>
			internal string Locale = ResourceHelpers.LocalizedTexts.GetString(5114);

			internal bool RequireOnline;

			internal int GraceDays = 28;

			internal string DefaultKeyName = ComponentLicenseProvider.LookupKeys.KeyDefaultName;

			internal int MaxRetries = 5;

			internal int WarningDays;

			internal bool IsDebugMode;

			internal bool IsStrict;

			internal int CacheMinutes = 31;

			internal bool IsCached;

			/// <summary>
			/// Unlike the LicenseState dates, this keeps the time of day: exactly one day after the
			/// object is created.
			/// </summary>
			internal DateTime NextCheck = DateTime.Now.AddDays(1.0);

			internal bool IsScheduled;

			internal int ConnectTimeout = 20;

			internal bool IsVerbose;

			internal int PollSeconds = 10;

			internal bool IsRetryEnabled;

			internal int RenewDays = 60;

			internal bool IsTolerant;

			internal int Revision = 1;

			internal bool IsExempt;

			internal bool IsHeartbeatOn = true;

			internal bool IsTelemetryOn = true;

			internal bool IsSigned = true;

			internal bool IsEncrypted = true;

			internal bool IsLogged = true;

			internal bool IsCompressed = true;

			internal bool IsLocalOnly = true;

			internal bool IsDevelopment = true;

			internal bool IsTamperChecked = true;

			internal bool IsAntiDebug = true;

			internal bool IsStrongName = true;

			internal bool IsHashVerified = true;

			internal bool IsSandboxed;

			internal bool IsPortable = true;

			internal bool IsLegacy = true;

			internal bool IsUpgradable = true;

			internal string TitleText = ResourceHelpers.LocalizedTexts.GetString(5132);

			internal string PrivacyText = ResourceHelpers.LocalizedTexts.GetString(5444);

			internal string TermsText = ResourceHelpers.LocalizedTexts.GetString(5666);

			internal string ExpiredMessage = ResourceHelpers.LocalizedTexts.GetString(6094);

			internal string TrialMessage = ResourceHelpers.LocalizedTexts.GetString(6364);

			internal string InvalidMessage = ResourceHelpers.LocalizedTexts.GetString(6538);

			internal string OfflineMessage = ResourceHelpers.LocalizedTexts.GetString(6872);

			internal string RenewMessage = ResourceHelpers.LocalizedTexts.GetString(6926);

			internal string BuyUrl = ResourceHelpers.LocalizedTexts.GetString(7088);

			internal string HelpUrl = ResourceHelpers.LocalizedTexts.GetString(7280);

			internal string ActivationUrl = ResourceHelpers.LocalizedTexts.GetString(7466);

			internal bool IsAutoStart = true;

			internal int ReminderDays = 90;

			internal string LastResult = "";

			internal string ErrorMessage = ResourceHelpers.LocalizedTexts.GetString(7576);

			internal Hashtable Cache = new Hashtable();

			/// <summary>
			/// Static, so a single value is shared by every KeyCache instance.
			/// </summary>
			internal static RsaKeyParts CachedKey;

			/// <summary>
			/// Expects a four-byte little-endian length n, then n bytes passed to VerifySignature
			/// as its third argument, then the remaining bytes as the data. For a 300-byte blob
			/// with n = 256, the data is 300 − 4 − 256 = 40 bytes. A truncated blob, a negative
			/// length or a failing check returns false.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool VerifyLicenseBlob(byte[] blob)
			{
				try
				{
					MemoryStream input = new MemoryStream(blob);
					BinaryReader binaryReader = new BinaryReader(input);
					input.Position = 0L;
					int count = binaryReader.ReadInt32();
					byte[] array = binaryReader.ReadBytes(count);
					// Uses the length actually read, not the prefix, so a prefix larger than the
					// blob gives a short signature array and an empty data array instead of a
					// negative count.
					byte[] data = binaryReader.ReadBytes((int)(input.Length - 4 - array.Length));
					binaryReader.Close();
					// The key is rebuilt from text 1372 and the number 2048 on every call, and the
					// data goes before the signature in the argument list.
					return ComponentLicenseProvider.VerifySignature(ComponentLicenseProvider.LoadPublicKey(ResourceHelpers.LocalizedTexts.GetString(1372), 2048), data, array);
				}
				catch
				{
					return false;
				}
			}

			/// <summary>
			/// The prefix is a single byte, so a part holds at most 255 bytes. With offset 10 and
			/// buffer[10] = 3, it copies bytes 11–13 and sets offset to 14, ready for the next
			/// part. A prefix that runs past the end of the buffer throws from Array.Copy.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
			{
				byte[] array = new byte[buffer[offset]];
				Array.Copy(buffer, offset + 1, array, 0, array.Length);
				offset = offset + 1 + array.Length;
				return array;
			}
		}
	}
}
