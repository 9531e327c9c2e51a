using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TypeTokenResolver
{
    internal static class ResourceHandleProvider
    {
        /// <summary>
        /// Resolves a type's metadata token in the module of the calling code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle e53w34m968awCm9P85taUZe(int e)
        {
            return Assembly.GetCallingAssembly().ManifestModule.ResolveType(e).TypeHandle;
        }
    }
}
