using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace lanviTec
{
/// <summary>
/// This class protects the assembly.
/// </summary>
internal partial class DecryptingLicenseProvider : LicenseProvider
{
    
    /// <summary>
    /// Gets the executable or DLL's full path.
    /// </summary>
    /// <returns>Executable's name and path.</returns>
    private static string GetExecutablePath()
    {
        // Any exception on the way, including one from the URI parsing below, ends in the outer
        // catch. That catch returns an empty string without setting ProductName, so a failed
        // lookup is not cached and the next call works the path out again.
        try
        {
            // ProductName doubles as a cache. Once it is set, later calls skip every lookup and
            // return the same string for the life of the process.
            if ((ProductName == null))
            {
                System.Reflection.Assembly assembly;
                // GetEntryAssembly can yield null, for example when the process was started from
                // unmanaged code. The null branch below covers that case by asking Windows for the
                // module path instead.
                assembly = System.Reflection.Assembly.GetEntryAssembly();
                if ((assembly == null))
                {
                    try
                    {
                        // 260 characters is the classic Windows MAX_PATH limit, passed to the API
                        // as the buffer size.
                        System.Text.StringBuilder buffer = new System.Text.StringBuilder(260);
                        // With a null module handle, GetModuleFileName reports the path of the
                        // current process's executable file. Its return value is not checked;
                        // GetFullPath then normalizes whatever text the buffer holds.
                        GetModuleFileName(System.IntPtr.Zero, buffer, buffer.Capacity);
                        ProductName = System.IO.Path.GetFullPath(buffer.ToString());
                    }
                    catch
                    {
                        string url = assembly.EscapedCodeBase;
                        System.Uri uri1 = new System.Uri(url);
                        if ((uri1.Scheme == PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1632)))
                        {
                            ProductName = UriToLocalPath(url);
                        }
                        else
                        {
                            ProductName = uri1.ToString();
                        }
                    }
                }
                else
                {
                    // EscapedCodeBase gives the assembly's location as an escaped URI. Parsing it
                    // lets the scheme decide whether the result becomes a local path or stays URI
                    // text.
                    string url = assembly.EscapedCodeBase;
                    System.Uri uri1 = new System.Uri(url);
                    // The scheme is compared with the string from
                    // PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1644). On a match the URI is
                    // turned into a local path; otherwise the whole URI text is kept, so
                    // ProductName can hold a URI rather than a file path.
                    if ((uri1.Scheme == PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1644)))
                    {
                        ProductName = UriToLocalPath(url);
                    }
                    else
                    {
                        ProductName = uri1.ToString();
                    }
                }
            }
            return ProductName;
        }
        catch
        {
            return "";
        }
    }
    
    /// <summary>
    /// Processes the URI so it returns the path without any prefix.
    /// </summary>
    /// <param name="url">this is the incoming uri with or without a path or a file name.</param>
    /// <returns>url part without the prefix.</returns>
    internal static string UriToLocalPath(string url)
    {
        // The constructor throws UriFormatException for text that is not an absolute URI.
        // GetExecutablePath's outer catch absorbs that case.
        System.Uri u = new System.Uri(url);
        return (u.LocalPath + u.Fragment);
    }
    
    /// <summary>
    /// Builds a hash code based on system specific parameters.
    /// </summary>
    /// <returns>MD5 Hash code based on system specific parameters.</returns>
    internal static string ComputeFingerprint(bool useDiskId, bool useCpuId, bool useBiosId, bool useBoardMaker, bool useMemory, bool useBoardModel)
    {
        // lockTaken starts false and is set by Monitor.Enter only once the lock is held. This lets
        // the finally block call Exit just when Enter actually succeeded.
        bool lockTaken = false;
        string functionReturnValue = "";
        try
        {
            // ConfigLock is shared with ComputeFingerprintPrimary and ComputeFingerprintSecondary.
            // As a result, at most one of the three fingerprint methods runs at a time in the
            // process.
            System.Threading.Monitor.Enter(ConfigLock, ref lockTaken);
            string value = "";
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash;
            // The memory slot seeds value. When it is off, a fixed string from the lookup at 1678
            // starts the fingerprint instead, so every later slot still has text to build on.
            if (useMemory)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eZBAAnkCgg()));
                // Of the sixteen MD5 bytes, only two from each hash reach the fingerprint. Each is
                // formatted with a format string taken from the PayloadCodec lookup.
                value = hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1656));
                value = (value 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1664)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1672)));
            }
            else
            {
                value = PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1678);
            }
            // Each slot follows one pattern. Enabled, it hashes its hardware reading and takes
            // bytes 3 and 11. Disabled, it hashes the fingerprint built so far and takes a
            // slot-specific byte pair. A disabled slot therefore still adds text, and that text
            // depends on every earlier slot.
            if (useDiskId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(e7x5gvMyXt()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1692)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1700)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1708))));
            }
            else
            {
                // Example with memory and disk both off: value is the string from lookup 1678. Its
                // UTF-16 bytes are hashed, hash bytes 6 and 7 are formatted and appended, and then
                // the 1708 string follows. The next disabled slot hashes this longer value, so
                // changing one early flag changes all later self-hashed pairs.
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[6].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1714)) 
                            + (hash[7].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1722)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1730))));
            }
            // The CPU slot reads eyy50dOL9V here and in ComputeFingerprintPrimary. When disabled,
            // it appends self-hash bytes 15 and 7.
            if (useCpuId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eyy50dOL9V()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1736)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1744)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1752))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[15].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1758)) 
                            + (hash[7].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1766)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1774))));
            }
            // The BIOS slot reads the same reader in all three fingerprint methods. When disabled,
            // it appends bytes 2 and 14 of the self-hash.
            if (useBiosId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(e4O5u88HdP()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1780)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1788)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1796))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[2].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1802)) 
                            + (hash[14].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1810)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1818))));
            }
            // Here the board-maker slot reads etxAjBr55k. ComputeFingerprintPrimary reads
            // em2AWaNjTY and ComputeFingerprintSecondary reads euhA3KJAmd, so the same flags can
            // give different fingerprints across the three methods.
            if (useBoardMaker)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(etxAjBr55k()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1824)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1832)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1840))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[1].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1846)) 
                            + (hash[9].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1854)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1862))));
            }
            // The board-model slot is the last one. Unlike the others, it appends no trailing
            // lookup string after its byte pair.
            if (useBoardModel)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eMDAvtTOMo()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1868)) 
                            + hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1876))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[6].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1884)) 
                            + hash[8].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1892))));
            }
            // Six slots are always processed in a fixed order: memory, disk, CPU, BIOS, board
            // maker, board model. Reordering them changes every fingerprint. An exception thrown
            // while hashing propagates to the caller after the finally block releases the lock.
            functionReturnValue = value;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(ConfigLock);
            }
        }
        return functionReturnValue;
    }
    
    /// <summary>
    /// Gets the variant tag that selects the fingerprint method.
    /// </summary>
    /// <returns>Variant tag.</returns>
    internal static string GetVariantTag()
    {
        // The tag comes from a fixed lookup index, so ComputeFingerprintDispatch takes the same
        // branch on every call.
        return PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1900);
    }
    
    /// <summary>
    /// Chooses the fingerprint method for the current variant.
    /// </summary>
    /// <returns>MD5 Hash code based on system specific parameters.</returns>
    internal static string ComputeFingerprintDispatch(bool useDiskId, bool useCpuId, bool useBiosId, bool useBoardMaker, bool useMemory, bool useBoardModel)
    {
        // ComputeFingerprintPrimary is used when the tag equals the string at lookup 1908, and
        // ComputeFingerprintSecondary otherwise. ComputeFingerprint itself is not reached from
        // this dispatch.
        if ((GetVariantTag() == PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1908)))
        {
            return ComputeFingerprintPrimary(useDiskId, useCpuId, useBiosId, useBoardMaker, useMemory, useBoardModel);
        }
        else
        {
            return ComputeFingerprintSecondary(useDiskId, useCpuId, useBiosId, useBoardMaker, useMemory, useBoardModel);
        }
    }
    
    /// <summary>
    /// Builds the executable's hash code with the primary method.
    /// </summary>
    /// <returns>MD5 Hash code based on system specific parameters.</returns>
    internal static string ComputeFingerprintPrimary(bool useDiskId, bool useCpuId, bool useBiosId, bool useBoardMaker, bool useMemory, bool useBoardModel)
    {
        // This method repeats ComputeFingerprint step for step with the same lock and byte
        // indices. The board-maker slot reads em2AWaNjTY instead, and all format and separator
        // strings come from lookup indices 1916 to 2152.
        bool lockTaken = false;
        string functionReturnValue = "";
        try
        {
            System.Threading.Monitor.Enter(ConfigLock, ref lockTaken);
            string value = "";
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash;
            if (useMemory)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eZBAAnkCgg()));
                value = hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1916));
                value = (value 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1924)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1932)));
            }
            else
            {
                value = PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1938);
            }
            if (useDiskId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(e7x5gvMyXt()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1952)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1960)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1968))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[6].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1974)) 
                            + (hash[7].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1982)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1990))));
            }
            if (useCpuId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eyy50dOL9V()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(1996)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2004)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2012))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[15].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2018)) 
                            + (hash[7].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2026)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2034))));
            }
            if (useBiosId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(e4O5u88HdP()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2040)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2048)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2056))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[2].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2062)) 
                            + (hash[14].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2070)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2078))));
            }
            if (useBoardMaker)
            {
                // Only ComputeFingerprintPrimary reads em2AWaNjTY, the Win32_ComputerSystem
                // manufacturer, for the board-maker slot.
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(em2AWaNjTY()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2084)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2092)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2100))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[1].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2106)) 
                            + (hash[9].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2114)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2122))));
            }
            if (useBoardModel)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eMDAvtTOMo()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2128)) 
                            + hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2136))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[6].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2144)) 
                            + hash[8].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2152))));
            }
            functionReturnValue = value;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(ConfigLock);
            }
        }
        return functionReturnValue;
    }
    
    /// <summary>
    /// Builds the executable's hash code with the secondary method.
    /// </summary>
    /// <returns>MD5 Hash code based on system specific parameters.</returns>
    internal static string ComputeFingerprintSecondary(bool useDiskId, bool useCpuId, bool useBiosId, bool useBoardMaker, bool useMemory, bool useBoardModel)
    {
        // Relative to ComputeFingerprintPrimary, two readings differ here. The CPU slot reads the
        // processor name (eLc5zdj3bR) and the board-maker slot reads the BIOS manufacturer
        // (euhA3KJAmd). Its strings come from lookup indices 2160 to 2396.
        bool lockTaken = false;
        string functionReturnValue = "";
        try
        {
            System.Threading.Monitor.Enter(ConfigLock, ref lockTaken);
            string value = "";
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash;
            if (useMemory)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eZBAAnkCgg()));
                value = hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2160));
                value = (value 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2168)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2176)));
            }
            else
            {
                value = PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2182);
            }
            if (useDiskId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(e7x5gvMyXt()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2196)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2204)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2212))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[6].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2218)) 
                            + (hash[7].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2226)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2234))));
            }
            if (useCpuId)
            {
                // Only ComputeFingerprintSecondary reads eLc5zdj3bR for the CPU slot, so its
                // fingerprint follows the processor name rather than ProcessorId.
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eLc5zdj3bR()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2240)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2248)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2256))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[15].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2262)) 
                            + (hash[7].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2270)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2278))));
            }
            if (useBiosId)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(e4O5u88HdP()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2284)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2292)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2300))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[2].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2306)) 
                            + (hash[14].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2314)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2322))));
            }
            if (useBoardMaker)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(euhA3KJAmd()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2328)) 
                            + (hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2336)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2344))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[1].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2350)) 
                            + (hash[9].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2358)) + PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2366))));
            }
            if (useBoardModel)
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eMDAvtTOMo()));
                value = (value 
                            + (hash[3].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2372)) 
                            + hash[11].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2380))));
            }
            else
            {
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(value));
                value = (value 
                            + (hash[6].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2388)) 
                            + hash[8].ToString(PayloadCodec.eNGooCAuec9iKKSEPH.eNHqxBxQor(2396))));
            }
            functionReturnValue = value;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(ConfigLock);
            }
        }
        return functionReturnValue;
    }
    
    /// <summary>
    /// A licence that an earlier check stored as valid in the runtime's current licence is the
    /// process's licence. Without one, this provider looks where it keeps its own, the key saved in
    /// the licence context, and accepts it only when LicenseSettings verifies its signature with the
    /// public key and loads its settings. The result is stored as the current licence; without a
    /// valid licence this returns null, so LicenseManager.Validate refuses the type.
    /// </summary>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
        // Locking on ResourceLicenseProvider.SyncRoot keeps the read of CurrentLicense at the
        // start and its overwrite at the end from interleaving with other code that takes the same
        // lock.
        lock (global::Licensing.ResourceLicenseProvider.SyncRoot)
        {
            // The CurrentLicense status is consulted only after licensechecked is true. The early
            // return hands back a ResourceLicense with an empty key and leaves CurrentLicense
            // unchanged.
            if (IntelliLock.Licensing.EvaluationMonitor.licensechecked && IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus == IntelliLock.Licensing.LicenseStatus.Licensed)
            {
                return new global::Licensing.ResourceLicenseProvider.ResourceLicense("");
            }
            IntelliLock.Licensing.License license = new IntelliLock.Licensing.License();
            // The status only ever moves forward. It starts at LicenseFileNotFound when no key is
            // found, moves to InvalidSignature once a key exists but is not yet proven, and
            // reaches Licensed only after both checks pass.
            license.LicenseStatus = IntelliLock.Licensing.LicenseStatus.LicenseFileNotFound;
            License result = null;
            object key = GetSavedKey(context, type, type.Assembly);
            if (key != null)
            {
                license.LicenseStatus = IntelliLock.Licensing.LicenseStatus.InvalidSignature;
                try
                {
                    // A FormatException from malformed key text is swallowed below, leaving
                    // InvalidSignature and a null result. Any other exception leaves the method
                    // before CurrentLicense is assigned, and the lock statement still releases
                    // SyncRoot.
                    byte[] blob = (byte[])FromBase64Text(key);
                    LicenseSettings settings = new LicenseSettings();
                    // Because && short-circuits, IsKnownBlob runs only after ValidateKeyBlob has
                    // returned true. Both calls use the same settings instance and blob.
                    if (ValidateKeyBlob(settings, blob) && IsKnownBlob(settings, blob))
                    {
                        license.LicenseStatus = IntelliLock.Licensing.LicenseStatus.Licensed;
                        // The licence object carries the saved key text itself, not the decoded
                        // bytes.
                        result = new global::Licensing.ResourceLicenseProvider.ResourceLicense((string)key);
                    }
                }
                catch (FormatException)
                {
                }
            }
            // CurrentLicense is overwritten on every path that reaches this point, failures
            // included. Later readers therefore see why the last check failed, for example
            // LicenseFileNotFound versus InvalidSignature.
            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense = license;
            return result;
        }
    }
    
    /// <summary>
    /// Executable path, worked out once by GetExecutablePath.
    /// </summary>
    private static string ProductName;
    
    /// <summary>
    /// Serializes the fingerprint methods.
    /// </summary>
    internal static readonly object ConfigLock = new object();
    
    /// <summary>
    /// SetLastError = true lets Marshal.GetLastWin32Error report the cause when the call fails.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
    private static extern uint GetModuleFileName(System.IntPtr module, System.Text.StringBuilder fileName, int size);
    
    /// <summary>
    /// First non-empty value of a WMI class property; empty when WMI gives none or is not available.
    /// </summary>
    private static string ReadWmiValue(string className, string propertyName)
    {
        try
        {
            // All instances of the WMI class are enumerated in the order WMI returns them. With
            // several disks, for example, only the first one reporting a non-empty serial counts.
            foreach (System.Management.ManagementObject item in new System.Management.ManagementClass(className).GetInstances())
            {
                object value = item[propertyName];
                // Null and empty property values are both skipped, so an instance without the
                // property never ends the search.
                if (value != null && value.ToString().Length > 0)
                {
                    return value.ToString();
                }
            }
        }
        catch
        {
        }
        // The same empty string is returned both when no instance has a value and when WMI throws,
        // so callers cannot tell the two apart.
        return "";
    }
    
    // The identifier readers of the fingerprint slots.
    private static string eZBAAnkCgg() { return ReadWmiValue("Win32_PhysicalMemory", "Capacity"); }
    /// <summary>
    /// The disk slot of all three fingerprint methods uses this reader. The memory slot's reader
    /// above reads only the first non-empty capacity, not a total.
    /// </summary>
    private static string e7x5gvMyXt() { return ReadWmiValue("Win32_DiskDrive", "SerialNumber"); }
    /// <summary>
    /// ProcessorId feeds the CPU slot in ComputeFingerprint and ComputeFingerprintPrimary.
    /// </summary>
    private static string eyy50dOL9V() { return ReadWmiValue("Win32_Processor", "ProcessorId"); }
    /// <summary>
    /// The BIOS serial feeds the BIOS slot in all three fingerprint methods.
    /// </summary>
    private static string e4O5u88HdP() { return ReadWmiValue("Win32_BIOS", "SerialNumber"); }
    /// <summary>
    /// The base-board manufacturer is read only by ComputeFingerprint's board-maker slot.
    /// </summary>
    private static string etxAjBr55k() { return ReadWmiValue("Win32_BaseBoard", "Manufacturer"); }
    /// <summary>
    /// The base-board product feeds the board-model slot in all three fingerprint methods.
    /// </summary>
    private static string eMDAvtTOMo() { return ReadWmiValue("Win32_BaseBoard", "Product"); }
    /// <summary>
    /// The computer-system manufacturer is read only by ComputeFingerprintPrimary's board-maker
    /// slot.
    /// </summary>
    private static string em2AWaNjTY() { return ReadWmiValue("Win32_ComputerSystem", "Manufacturer"); }
    /// <summary>
    /// The processor name is read only by ComputeFingerprintSecondary's CPU slot.
    /// </summary>
    private static string eLc5zdj3bR() { return ReadWmiValue("Win32_Processor", "Name"); }
    /// <summary>
    /// The BIOS manufacturer is read only by ComputeFingerprintSecondary's board-maker slot.
    /// </summary>
    private static string euhA3KJAmd() { return ReadWmiValue("Win32_BIOS", "Manufacturer"); }
}
}
