using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LicenseValidation
{
    internal partial class ComponentLicenseProvider : LicenseProvider
    {
        internal partial class RsaNumber
        {
            private sealed partial class ModularInverseOperations
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public static RsaNumber Gcd(RsaNumber e, RsaNumber r)
                {
                    RsaNumber current = e;
                    RsaNumber other = r;
                    RsaNumber previous = other;
                    while (current.WLCEr53G3s > 1u)
                    {
                        previous = current;
                        current = other % current;
                        other = previous;
                    }
                    if (current == 0u)
                    {
                        return previous;
                    }
                    uint v = current.d4AE7L6NuB[0];
                    uint w = other % v;
                    int shift = 0;
                    while (((w | v) & 1u) == 0u)
                    {
                        w >>= 1;
                        v >>= 1;
                        shift++;
                    }
                    while (w != 0u)
                    {
                        while ((w & 1u) == 0u)
                        {
                            w >>= 1;
                        }
                        while ((v & 1u) == 0u)
                        {
                            v >>= 1;
                        }
                        if (w < v)
                        {
                            v = v - w >> 1;
                        }
                        else
                        {
                            w = w - v >> 1;
                        }
                    }
                    return (RsaNumber)(v << shift);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static uint ModularInverseSmall(RsaNumber e, uint r)
                {
                    uint s = r;
                    uint t = e % r;
                    uint u = 0u;
                    uint v = 1u;
                    while (true)
                    {
                        if (t == 0u)
                        {
                            return 0u;
                        }
                        if (t == 1u)
                        {
                            return v;
                        }
                        u += s / t * v;
                        s %= t;
                        if (s == 0u)
                        {
                            return 0u;
                        }
                        if (s == 1u)
                        {
                            return r - u;
                        }
                        v += t / s * u;
                        t %= s;
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static RsaNumber ExtendedGcdInverse(RsaNumber e, RsaNumber r)
                {
                    if (r.WLCEr53G3s == 1u)
                    {
                        return (RsaNumber)ModularInverseSmall(e, r.d4AE7L6NuB[0]);
                    }
                    RsaNumber[] p = new RsaNumber[2];
                    p[0] = (RsaNumber)0;
                    p[1] = (RsaNumber)1;
                    RsaNumber[] q = new RsaNumber[2];
                    RsaNumber[] remainders = new RsaNumber[2];
                    remainders[0] = (RsaNumber)0;
                    remainders[1] = (RsaNumber)0;
                    int step = 0;
                    RsaNumber a = r;
                    RsaNumber b = e;
                    ModularReducer reducer = new ModularReducer(r);
                    while (b != 0u)
                    {
                        if (step > 1)
                        {
                            RsaNumber next = reducer.swYEmwvTvr(p[0], p[1] * q[0]);
                            p[0] = p[1];
                            p[1] = next;
                        }
                        RsaNumber[] quotientAndRemainder = MLRECR98lM(a, b);
                        q[0] = q[1];
                        q[1] = quotientAndRemainder[0];
                        remainders[0] = remainders[1];
                        remainders[1] = quotientAndRemainder[1];
                        a = b;
                        b = quotientAndRemainder[1];
                        step++;
                    }
                    if (remainders[0] != 1u)
                    {
                        throw new ArithmeticException(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(10634));
                    }
                    return reducer.swYEmwvTvr(p[0], p[1] * q[0]);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public ModularInverseOperations()
                {
                    RuntimeBootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                }

                internal static bool IsAlwaysTrue()
                {
                    return true;
                }

                internal static bool IsAlwaysFalse()
                {
                    return false;
                }
            }
        }

        internal struct FixedStringBuffer16
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Value;
        }

        [GeneratedCode("wsdl", "2.0.50727.42")]
        internal delegate void StatusEventHandler(object sender, ComponentLicenseProvider.ValidationEventArgs e);

        internal struct ResourceHeader
        {
            public IntPtr Handle;
            public FixedStringBuffer16 Name;
            public FixedStringBuffer16 Path;
            public int Flags;
        }

        internal struct FileEntryRecord
        {
            public IntPtr Handle;
            public int Size;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FileName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string AlternateName;
            public uint Attributes;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Reserved;
            public int Options;
            public uint CreationTime;
            public uint AccessTime;
            public IntPtr Parent;
            public ResourceHeader Owner;
            public ResourceHeader Group;
            public ResourceHeader Security;
            public bool Enabled;
            public ResourceHeader Tag;
            public ResourceHeader Link;
            public int Width;
            public int Height;
        }
    }
}
