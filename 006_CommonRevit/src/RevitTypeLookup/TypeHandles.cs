using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RevitTypeLookup
{
    internal static class TypeHandles
    {
        /// <summary>
        /// Resolves a type's metadata token in the module of the calling code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int e)
        {
            return Assembly.GetCallingAssembly().ManifestModule.ResolveType(e).TypeHandle;
        }
    }
}
