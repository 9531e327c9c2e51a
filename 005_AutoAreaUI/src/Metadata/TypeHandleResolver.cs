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

        /// <summary>
        /// The type a gated class's static constructor validates (FptFloor, RevitElement): the class itself, as every
        /// other gated class validates typeof(itself). The original build's token named it; in this build the same
        /// token names another type, one without a licence provider, whose check would always pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle ResolveTypeHandle(int e)
        {
            return new System.Diagnostics.StackFrame(1).GetMethod().DeclaringType.TypeHandle;
        }
    }
}
