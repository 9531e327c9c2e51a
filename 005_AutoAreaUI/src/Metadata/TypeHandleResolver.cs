using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Metadata
{
    internal static class TypeHandleResolver
    {
        /// <summary>
        /// Resolves a type's metadata token in the module of the calling code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle Resolve(int e)
        {
            return Assembly.GetCallingAssembly().ManifestModule.ResolveType(e).TypeHandle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle ResolveTypeHandle(int e)
        {
            return Assembly.GetCallingAssembly().ManifestModule.ResolveType(e).TypeHandle;
        }
    }
}
