using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ResourceLookup
{
    internal static class ResourceLookup
    {
        /// <summary>
        /// The tokens of the types the runtime's own checks hand to Validate (CurrentLicense's first
        /// read, LoadLicense). The original build's tokens named the validating class; in this build
        /// they name no type.
        /// </summary>
        private static readonly int[] ValidatedTypes = { 33554499, 33554503 };

        /// <summary>
        /// Resolves a type's metadata token in the module of the calling code; a type handed to
        /// Validate is the calling class, as every gated class validates its own type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle ResolveTypeHandle(int e)
        {
            if (Array.IndexOf(ValidatedTypes, e) >= 0)
            {
                return new System.Diagnostics.StackFrame(1).GetMethod().DeclaringType.TypeHandle;
            }
            return Assembly.GetCallingAssembly().ManifestModule.ResolveType(e).TypeHandle;
        }
    }
}
