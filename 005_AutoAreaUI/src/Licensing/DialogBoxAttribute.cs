// copy built in 003_IntelliLock
using System;

namespace IntelliLock {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class DialogBoxAttribute : Attribute {
        public DialogBoxAttribute() { }
    }
}
