/*
 * Gives the licence provider a flat set of static entry points that take loosely typed object
 * arguments, cast them to a concrete registry, stream, crypto, encoding, collection, assembly or
 * licence-data type, and forward a single call. A caller can therefore reach framework and
 * nested-class operations through one signature shape. Any wrong argument type fails as an
 * InvalidCastException at the cast. Each wrapper is marked NoInlining, so the JIT keeps it as its
 * own call frame. Private Core helpers at the end hold the logic some wrappers delegate to: the
 * current-user registry hive as default store, Base64 key parsing, an MD5-based checksum, text
 * decoding, resource reading and a flag test that answers false.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace lanviTec
{
  internal partial class DecryptingLicenseProvider : LicenseProvider
  {
    /// <summary>
    /// Returns the DirectoryInfo as object. CreateDirectory also succeeds when the folder already
    /// exists, and it creates any missing parent folders along the way.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object EnsureDirectory(object path) { return Directory.CreateDirectory(((string)path)); }
    /// <summary>
    /// Hands back the current-user registry key from GetDefaultSourceCore as object, so it must be
    /// cast back to RegistryKey before OpenRegistrySubKey or CreateRegistrySubKey can use it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetDefaultSource() { return GetDefaultSourceCore(); }
    /// <summary>
    /// Tests only that GetDefaultSourceCore returned a key, not that anything under it can be
    /// opened or written.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsDefaultSourceReady() { return IsDefaultSourceReadyCore(); }
    /// <summary>
    /// OpenSubKey returns null rather than throwing when the subkey is missing, so the result must
    /// be tested before it reaches ReadRegistryValue. With writable false the key is read-only, and
    /// a later SetValue through it throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object OpenRegistrySubKey(object key, object name, bool writable) { return ((Microsoft.Win32.RegistryKey)key).OpenSubKey(((string)name), writable); }
    /// <summary>
    /// GetValue yields null for a missing value name. The boxed result keeps the stored registry
    /// type, e.g. REG_SZ comes back as string and REG_BINARY as byte[].
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ReadRegistryValue(object key, object name) { return ((Microsoft.Win32.RegistryKey)key).GetValue(((string)name)); }
    /// <summary>
    /// Argument order is data, text, key, iv, while EncryptBlock takes data, key, iv with no text.
    /// The answer is whatever DecryptAndParse returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool VerifySignature(object data, object text, object key, object iv) { return ((DecryptingLicenseProvider.LicenseData2)data).DecryptAndParse(((string)text), ((byte[])key), ((byte[])iv)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object UnwrapPayload(object payload) { return PayloadCodec.PayloadReader.Unwrap(payload); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetStringLength(object text) { return ((string)text).Length; }
    /// <summary>
    /// File.Exists answers false instead of throwing for null, empty or malformed paths, and for
    /// files the process may not read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool LicenseFileExists(object path) { return File.Exists(((string)path)); }
    /// <summary>
    /// Strips only the last segment, so C:\App\lic.dat gives C:\App. A root such as C:\ gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetParentFolder(object path) { return Path.GetDirectoryName(((string)path)); }
    /// <summary>
    /// Path.Combine drops the first part when the second is rooted: CombinePaths("C:\App", "D:\x")
    /// gives D:\x.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object CombinePaths(object first, object second) { return CombinePathsCore(((string)first), ((string)second)); }
    /// <summary>
    /// string.Concat treats a null part as empty, so ConcatStrings("a", null, "c") gives "ac".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ConcatStrings(object first, object second, object third) { return string.Concat((string)first, (string)second, (string)third); }
    /// <summary>
    /// UTF-16 little-endian, the same encoding ComputeChecksumCore and DecodeTextValueCore use, so
    /// text encoded with it matches theirs byte for byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetUnicodeEncoding2() { return Encoding.Unicode; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ParseKeyString(object text) { return ParseKeyStringCore(((string)text)); }
    /// <summary>
    /// Decodes the whole array. Under the default fallbacks of Encoding.Unicode and Encoding.ASCII,
    /// invalid bytes become replacement characters rather than raising an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object DecodeBytes(object encoding, object bytes) { return ((Encoding)encoding).GetString(((byte[])bytes)); }
    /// <summary>
    /// TickCount counts milliseconds since system start and wraps to negative after about 24.9
    /// days. Unchecked int subtraction of two readings still gives the right gap: from int.MaxValue
    /// to int.MinValue + 9 is 10.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetTickCount() { return Environment.TickCount; }
    /// <summary>
    /// CreateSubKey opens the subkey when it exists and creates it otherwise. The key it returns is
    /// open for writing, which WriteRegistryValue needs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object CreateRegistrySubKey(object key, object name) { return ((Microsoft.Win32.RegistryKey)key).CreateSubKey(((string)name)); }
    /// <summary>
    /// key and iv are cast to byte arrays, so a wrong type fails at the cast before
    /// EncryptAndSerialize runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object EncryptBlock(object data, object key, object iv) { return ((DecryptingLicenseProvider.LicenseData2)data).EncryptAndSerialize(((byte[])key), ((byte[])iv)); }
    /// <summary>
    /// SetValue picks the registry type from the runtime type of value, e.g. string becomes REG_SZ,
    /// int REG_DWORD and byte[] REG_BINARY. The key must have been opened writable.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void WriteRegistryValue(object key, object name, object value) { ((Microsoft.Win32.RegistryKey)key).SetValue(((string)name), value); }
    /// <summary>
    /// Close releases the handle, and the key object cannot be used after it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CloseRegistryKey(object key) { ((Microsoft.Win32.RegistryKey)key).Close(); }
    /// <summary>
    /// The three parts are joined before hashing, so ("ab", "c", "") and ("a", "bc", "") give the
    /// same checksum.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static uint ComputeChecksum(object first, object second, object third) { return ComputeChecksumCore(((string)first), ((string)second), ((string)third)); }
    /// <summary>
    /// Byte count depends on the encoding: "AB" gives 4 bytes with Encoding.Unicode and 2 with
    /// Encoding.ASCII. ASCII turns characters above 127 into '?'.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object EncodeString(object encoding, object text) { return ((Encoding)encoding).GetBytes(((string)text)); }
    /// <summary>
    /// offset plus count must not run past the buffer end, or Write throws ArgumentException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void WriteToStream(object stream, object buffer, int offset, int count) { ((Stream)stream).Write(((byte[])buffer), offset, count); }
    /// <summary>
    /// Closing a CryptoStream writes its final block first if FlushFinalBlock has not been called.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CloseStream2(object stream) { ((Stream)stream).Close(); }
    /// <summary>
    /// Must run before BuildEncryptor or BuildDecryptor, since each transform takes the mode the
    /// algorithm holds when the transform is created.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetCipherMode(object algorithm, System.Security.Cryptography.CipherMode mode) { ((SymmetricAlgorithm)algorithm).Mode = mode; }
    /// <summary>
    /// Key and iv lengths must suit the algorithm, e.g. a 16-byte iv for a 128-bit block; wrong
    /// lengths throw here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object BuildEncryptor(object algorithm, object key, object iv) { return ((SymmetricAlgorithm)algorithm).CreateEncryptor(((byte[])key), ((byte[])iv)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetAsciiEncoding() { return Encoding.ASCII; }
    /// <summary>
    /// The six booleans go to ComputeFingerprintDispatch in the same order, and its result comes
    /// back as object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object CreateFeatureFlags(bool first, bool second, bool third, bool fourth, bool fifth, bool sixth) { return ComputeFingerprintDispatch(first, second, third, fourth, fifth, sixth); }
    /// <summary>
    /// Must run once after the last write and before GetStreamBytes reads the backing MemoryStream,
    /// or the final padded block is missing. A second call throws NotSupportedException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void FlushCryptoStream2(object stream) { ((CryptoStream)stream).FlushFinalBlock(); }
    /// <summary>
    /// ToArray still returns the written bytes after the stream is closed, so it can follow
    /// CloseStream2.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetStreamBytes(object stream) { return ((MemoryStream)stream).ToArray(); }
    /// <summary>
    /// Every 3 input bytes become 4 characters, padded with '=': 16 bytes give 24 characters.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ToBase64Text2(object bytes) { return Convert.ToBase64String(((byte[])bytes)); }
    /// <summary>
    /// Text that is not valid Base64 throws FormatException, the same rule as ParseKeyStringCore.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object FromBase64Text(object text) { return Convert.FromBase64String(((string)text)); }
    /// <summary>
    /// With a padded mode, a wrong key or iv usually surfaces not here but as a
    /// CryptographicException about padding when the final block is read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object BuildDecryptor(object algorithm, object key, object iv) { return ((SymmetricAlgorithm)algorithm).CreateDecryptor(((byte[])key), ((byte[])iv)); }
    /// <summary>
    /// Decodes count bytes starting at index. With Encoding.Unicode an odd count leaves a lone
    /// trailing byte, which decodes to a replacement character.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object DecodeByteRange(object encoding, object bytes, int index, int count) { return ((Encoding)encoding).GetString(((byte[])bytes), index, count); }
    /// <summary>
    /// Culture-sensitive search. Returns -1 when value is absent and 0 for an empty value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int IndexOfText(object text, object value) { return ((string)text).IndexOf(((string)value)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CloseReader(object reader) { ((BinaryReader)reader).Close(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool ValidateKeyBlob(object settings, object bytes) { return ((DecryptingLicenseProvider.LicenseSettings)settings).VerifyLicense(((byte[])bytes)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsKnownBlob(object settings, object bytes) { return ((DecryptingLicenseProvider.LicenseSettings)settings).LoadSettings(((byte[])bytes)); }
    /// <summary>
    /// Reads four bytes little-endian and throws EndOfStreamException when fewer remain.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int ReadIntFromReader(object reader) { return ((BinaryReader)reader).ReadInt32(); }
    /// <summary>
    /// The indexer adds the key when it is absent and overwrites the value when it is present,
    /// unlike AddSortedItem.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetSortedItem(object list, object key, object value) { ((SortedList)list)[key] = value; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetRuntimeContext() { return RuntimeHost.ApplicationEvents.GetContext(); }
    /// <summary>
    /// Pairs with RemoveLicenseListener, which takes a LicenseInfo in the same way.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void AddLicenseListener(object data, LicenseModels.LicenseInfo info) { ((LicenseObjects.LicenseData)data).AddLicenseListener(info); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void AddStatusListener(object data, StatusModels.LicenseStatus status) { ((LicenseObjects.LicenseData)data).AddStatusListener(status); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void RemoveStatusListener(object data, StatusModels.LicenseStatus status) { ((LicenseObjects.LicenseData)data).RemoveStatusListener(status); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void RemoveLicenseListener(object data, LicenseModels.LicenseInfo info) { ((LicenseObjects.LicenseData)data).RemoveLicenseListener(info); }
    /// <summary>
    /// Takes the mode from the given context, whereas GetLicenseUsageMode reads
    /// LicenseManager.UsageMode.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static LicenseUsageMode GetContextUsageMode(object context) { return ((LicenseContext)context).UsageMode; }
    /// <summary>
    /// The base LicenseContext returns null here. Runtime contexts may return a key saved for the
    /// type in that assembly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetSavedKey(object context, Type type, object assembly) { return ((LicenseContext)context).GetSavedLicenseKey(type, ((Assembly)assembly)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCurrentDomain() { return AppDomain.CurrentDomain; }
    /// <summary>
    /// Returns an Assembly[] snapshot, so assemblies loaded later do not appear in it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetLoadedAssemblies(object domain) { return ((AppDomain)domain).GetAssemblies(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object LoadTypeByName(object name) { return LoadTypeByNameCore(((string)name)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object DecodeTextValue(object text) { return DecodeTextValueCore(((string)text)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ReadResourceText(object name) { return ReadResourceTextCore(((string)name)); }
    /// <summary>
    /// The base LicenseContext ignores the call. A design-time context records the key so that
    /// GetSavedKey can find it later.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetSavedKey(object context, Type type, object key) { ((LicenseContext)context).SetSavedLicenseKey(type, ((string)key)); }
    /// <summary>
    /// IsFlagEnabledCore returns false, so this answers false for every flag and settings object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsFlagEnabled(int flag, object settings) { return IsFlagEnabledCore(flag, ((DecryptingLicenseProvider.LicenseSettings)settings)); }
    /// <summary>
    /// The enumerator starts before the first entry. MoveNextItem must return true before
    /// GetEntryKey or GetEntryValue is read, and changing the table during the walk makes MoveNext
    /// throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetTableEnumerator(object table) { return ((Hashtable)table).GetEnumerator(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetEntryKey(object enumerator) { return ((IDictionaryEnumerator)enumerator).Key; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetEntryValue(object enumerator) { return ((IDictionaryEnumerator)enumerator).Value; }
    /// <summary>
    /// Compares the string values, not the references; two nulls count as equal.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool AreStringsDifferent(object first, object second) { return ((string)first != (string)second); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool MoveNextItem(object enumerator) { return ((IEnumerator)enumerator).MoveNext(); }
    /// <summary>
    /// Negative when later precedes earlier, which AbsoluteValue can fold: a clock set back 3 days
    /// gives TotalDays -3, then 3.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static TimeSpan GetTimeSpanBetween(DateTime later, DateTime earlier) { return (later - earlier); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double AbsoluteValue(double value) { return Math.Abs(value); }
    /// <summary>
    /// Fills the whole buffer. Two Random objects made with the same seed fill it with the same
    /// bytes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void FillRandomBytes(object random, object buffer) { ((Random)random).NextBytes(((byte[])buffer)); }
    /// <summary>
    /// Copies length elements. Overlapping ranges in one array still copy correctly, and ranges
    /// past either end throw ArgumentException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CopyArrayRange(object source, int sourceIndex, object destination, int destinationIndex, int length) { Array.Copy(((Array)source), sourceIndex, ((Array)destination), destinationIndex, length); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ProcessBytes(object client, object bytes) { return ((DecryptingLicenseProvider.ActivationClient)client).ActivateLicense(((byte[])bytes)); }
    /// <summary>
    /// Encodes only bytes offset through offset + length - 1, e.g. offset 4 and length 6 cover
    /// bytes 4 to 9.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ToBase64TextRange(object bytes, int offset, int length) { return Convert.ToBase64String(((byte[])bytes), offset, length); }
    /// <summary>
    /// Because this wrapper is NoInlining, GetCallingAssembly reports the assembly of the method
    /// that called GetCallingAssemblyRef, not that method's own caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCallingAssemblyRef() { return Assembly.GetCallingAssembly(); }
    /// <summary>
    /// Reference comparison through the Assembly inequality operator.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool AreAssembliesDifferent(object first, object second) { return ((Assembly)first != (Assembly)second); }
    /// <summary>
    /// Returns the index where the item landed, which equals the count before the add.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int AddToList(object list, object item) { return ((ArrayList)list).Add(item); }
    /// <summary>
    /// Null when the process has no managed entry assembly, as under some unmanaged hosts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetEntryAssemblyRef() { return Assembly.GetEntryAssembly(); }
    /// <summary>
    /// The assembly that holds DecryptingLicenseProvider, whoever the caller is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetExecutingAssemblyRef() { return Assembly.GetExecutingAssembly(); }
    /// <summary>
    /// Replaces every occurrence by ordinal match. An empty oldValue throws ArgumentException, and
    /// a null newValue removes the matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ReplaceText(object text, object oldValue, object newValue) { return ((string)text).Replace(((string)oldValue), ((string)newValue)); }
    /// <summary>
    /// Throws ArgumentOutOfRangeException for an index outside 0 to GetListCount minus one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetListItem(object list, int index) { return ((ArrayList)list)[index]; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetResourceNames(object assembly) { return ((Assembly)assembly).GetManifestResourceNames(); }
    /// <summary>
    /// ToUpper uses the current culture, so under Turkish culture "i" becomes "İ" rather than "I".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ToUpperText(object text) { return ((string)text).ToUpper(); }
    /// <summary>
    /// May read fewer than count bytes. The return value is the number read and 0 means end of
    /// stream, so a full read needs a loop.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int ReadFromStream(object stream, object buffer, int offset, int count) { return ((Stream)stream).Read(((byte[])buffer), offset, count); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetListCount(object list) { return ((ArrayList)list).Count; }
    /// <summary>
    /// Returns whatever GetExecutablePath gives, not a LicenseContext.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetDefaultContext() { return GetExecutablePath(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetBaseDirectory(object domain) { return ((AppDomain)domain).BaseDirectory; }
    /// <summary>
    /// Tests each element with Equals and returns -1 when none matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int FindListIndex(object list, object item) { return ((ArrayList)list).IndexOf(item); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetSetupInformation(object domain) { return ((AppDomain)domain).SetupInformation; }
    /// <summary>
    /// Null or empty unless the domain was set up with private probing folders, and it may hold
    /// several folders separated by semicolons.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetPrivateBinPath(object setup) { return ((AppDomainSetup)setup).PrivateBinPath; }
    /// <summary>
    /// Null when nothing is stored under the name.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetDomainData(object domain, object name) { return ((AppDomain)domain).GetData(((string)name)); }
    /// <summary>
    /// Not recursive, and a missing folder throws DirectoryNotFoundException. A pattern with a
    /// three-letter extension, such as *.lic, also matches longer extensions that begin with it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetFilesInFolder(object folder, object pattern) { return Directory.GetFiles(((string)folder), ((string)pattern)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCurrentLicenseContext() { return LicenseManager.CurrentContext; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static LicenseUsageMode GetLicenseUsageMode() { return LicenseManager.UsageMode; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ForwardRuntimeData(object data) { RuntimeHost.ApplicationEvents.HandleData(((byte[])data)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCurrentProcessInfo() { return Process.GetCurrentProcess(); }
    /// <summary>
    /// IntPtr.Zero when the process has no visible main window, as with a console or service
    /// process.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static IntPtr GetMainWindowHandle(object process) { return ((Process)process).MainWindowHandle; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ShowMessageText(object text) { ShowMessage(((string)text)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static LicenseModels.LicenseInfo GetStoredLicense(object data) { return ((LicenseObjects.LicenseData)data).GetLicense(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static StatusModels.LicenseStatus GetStoredStatus(object data) { return ((LicenseObjects.LicenseData)data).GetStatus(); }
    /// <summary>
    /// These setters each cast data to LicenseObjects.LicenseData and pass a single value; some
    /// assign a property and others call a Set method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetActiveState(object data, bool value) { ((LicenseObjects.LicenseData)data).SetActive(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetLocked(object data, bool value) { ((LicenseObjects.LicenseData)data).SetLocked(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetExecutions(object data, int value) { ((LicenseObjects.LicenseData)data).Executions = value; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetRetryCount(object data, int value) { ((LicenseObjects.LicenseData)data).SetRetryCount(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetTrialMode(object data, bool value) { ((LicenseObjects.LicenseData)data).SetTrialMode(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetExpirationDate(object data, DateTime value) { ((LicenseObjects.LicenseData)data).ExpirationDate = value; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetOfflineMode(object data, bool value) { ((LicenseObjects.LicenseData)data).SetOfflineMode(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetExpirationDays(object data, int value) { ((LicenseObjects.LicenseData)data).ExpirationDays = value; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetMaxUsers(object data, int value) { ((LicenseObjects.LicenseData)data).SetMaxUsers(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetSilentMode(object data, bool value) { ((LicenseObjects.LicenseData)data).SetSilentMode(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetGlobalTime(object data, int value) { ((LicenseObjects.LicenseData)data).GlobalTime = value; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetPollInterval(object data, int value) { ((LicenseObjects.LicenseData)data).SetPollInterval(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetEnabled(object data, bool value) { ((LicenseObjects.LicenseData)data).SetEnabled(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetInstances(object data, int value) { ((LicenseObjects.LicenseData)data).Instances = value; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetHidden(object data, bool value) { ((LicenseObjects.LicenseData)data).SetHidden(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetRuntime(object data, int value) { ((LicenseObjects.LicenseData)data).Runtime = value; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetLicenseState(object data) { return ((LicenseObjects.LicenseData)data).GetState(); }
    /// <summary>
    /// Clear empties the list but keeps its capacity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ClearSortedList(object list) { ((SortedList)list).Clear(); }
    /// <summary>
    /// Throws ArgumentException when the key is already present, whereas SetSortedItem overwrites
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void AddSortedItem(object list, object key, object value) { ((SortedList)list).Add(key, value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetPersistent(object data, bool value) { ((LicenseObjects.LicenseData)data).SetPersistent(value); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetLicenseServer(object data, object server) { ((LicenseObjects.LicenseData)data).LicenseServer = ((string)server); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetFloatingLicense(object data, bool value) { ((LicenseObjects.LicenseData)data).FloatingLicense = value; }
    /// <summary>
    /// The registry hive where licence data is kept unless a setting names another place.
    /// </summary>
    private static object GetDefaultSourceCore() { return Microsoft.Win32.Registry.CurrentUser; }
    /// <summary>
    /// Reuses GetDefaultSourceCore, so both answers come from the same hive.
    /// </summary>
    private static bool IsDefaultSourceReadyCore() { return GetDefaultSourceCore() != null; }
    private static object CombinePathsCore(string first, string second) { return Path.Combine(first, second); }
    /// <summary>
    /// Key text is Base64; malformed text throws FormatException.
    /// </summary>
    private static object ParseKeyStringCore(string text) { return Convert.FromBase64String(text); }
    /// <summary>
    /// First four bytes of the MD5 hash of the three texts in order, UTF-16.
    /// </summary>
    private static uint ComputeChecksumCore(string first, string second, string third) { return BitConverter.ToUInt32(MD5.Create().ComputeHash(Encoding.Unicode.GetBytes(first + second + third)), 0); }
    /// <summary>
    /// Null when no loaded assembly holds the type.
    /// </summary>
    private static object LoadTypeByNameCore(string name) { return Type.GetType(name); }
    /// <summary>
    /// Same rule as LicenseSettings.DecodeString: Base64 of UTF-16 text, trimmed; empty stays empty.
    /// </summary>
    private static object DecodeTextValueCore(string text) { return text.Length == 0 ? "" : Encoding.Unicode.GetString(Convert.FromBase64String(text)).Trim(); }
    /// <summary>
    /// Text of a resource of this assembly; null when the assembly holds no resource of that name.
    /// </summary>
    private static object ReadResourceTextCore(string name)
    {
      // Manifest resource names match case-sensitively and include the default namespace prefix.
      Stream stream = typeof(DecryptingLicenseProvider).Assembly.GetManifestResourceStream(name);
      if (stream == null) return null;
      // Disposing the reader also disposes the resource stream. StreamReader honours a byte-order
      // mark and otherwise reads UTF-8.
      using (StreamReader reader = new StreamReader(stream)) return reader.ReadToEnd();
    }
    /// <summary>
    /// The flag table is a resource of the original build that this source does not hold: no flag is set.
    /// </summary>
    private static bool IsFlagEnabledCore(int flag, DecryptingLicenseProvider.LicenseSettings settings) { return false; }
    /// <summary>
    /// Shows an OK-only box with no owner or caption, and blocks the calling thread until it is
    /// dismissed.
    /// </summary>
    private static void ShowMessage(string text) { MessageBox.Show(text); }
  }
}
