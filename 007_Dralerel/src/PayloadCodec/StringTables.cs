using System.Runtime.CompilerServices;

// The provider's string tables and its packed payloads. Each reads a table resource of the original
// build; this source does not hold those resources, so every lookup finds nothing.
namespace PayloadCodec
{
    /// <summary>
    /// String table of the root piece of DecryptingLicenseProvider.
    /// </summary>
    internal static class eNGooCAuec9iKKSEPH
    {
        /// <summary>
        /// The table resource is not part of this source: returns null for every index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string eNHqxBxQor(int index) { return null; }
    }

    /// <summary>
    /// String table of the lanviTec piece.
    /// </summary>
    internal static class StringStore
    {
        /// <summary>
        /// The table resource is not part of this source: returns null for every index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetString(int index) { return null; }
    }

    /// <summary>
    /// String table of the Licensing piece.
    /// </summary>
    internal static class StringDecoder
    {
        /// <summary>
        /// The table resource is not part of this source: returns null for every index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string Decode(int index) { return null; }
    }

    /// <summary>
    /// Unpacks a payload packed by the original build.
    /// </summary>
    internal static class PayloadReader
    {
        /// <summary>
        /// The packing is not part of this source: nothing is unpacked, and the result is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Unwrap(object payload) { return null; }
    }
}
