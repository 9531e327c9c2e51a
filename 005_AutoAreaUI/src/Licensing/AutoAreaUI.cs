using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing {
    internal partial class EmbeddedLicenseProvider : LicenseProvider {
        internal partial class KeyPart {
            private sealed partial class ModularArithmetic {
                public static KeyPart Gcd(KeyPart first, KeyPart second) {
                    KeyPart x = first;
                    KeyPart y = second;
                    KeyPart g = y;
                    while (x.WLCEr53G3s > 1u) {
                        g = x;
                        x = y % x;
                        y = g;
                    }
                    if (x == 0u) {
                        return g;
                    }
                    uint u = x.d4AE7L6NuB[0];
                    uint v = y % u;
                    int shift = 0;
                    while (((v | u) & 1u) == 0u) {
                        v >>= 1;
                        u >>= 1;
                        shift++;
                    }
                    while (v != 0u) {
                        while ((v & 1u) == 0u) {
                            v >>= 1;
                        }
                        while ((u & 1u) == 0u) {
                            u >>= 1;
                        }
                        if (v < u) {
                            u = u - v >> 1;
                        } else {
                            v = v - u >> 1;
                        }
                    }
                    return (KeyPart)(u << shift);
                }

                public static uint ModularMultiplyUnsigned(KeyPart value, uint modulus) {
                    uint a = modulus;
                    uint b = value % modulus;
                    uint x0 = 0u;
                    uint x1 = 1u;
                    while (b != 0u) {
                        if (b == 1u) {
                            return x1;
                        }
                        x0 += a / b * x1;
                        a %= b;
                        if (a == 0u) {
                            return 0u;
                        }
                        if (a == 1u) {
                            return modulus - x0;
                        }
                        x1 += b / a * x0;
                        b %= a;
                    }
                    return 0u;
                }

                public static KeyPart ModularInverse(KeyPart value, KeyPart modulus) {
                    if (modulus.WLCEr53G3s == 1u) {
                        return (KeyPart)ModularMultiplyUnsigned(value, modulus.d4AE7L6NuB[0]);
                    }
                    KeyPart[] coefficients = new KeyPart[2];
                    coefficients[0] = (KeyPart)0;
                    coefficients[1] = (KeyPart)1;
                    KeyPart[] quotients = new KeyPart[2];
                    KeyPart[] remainders = new KeyPart[2];
                    remainders[0] = (KeyPart)0;
                    remainders[1] = (KeyPart)0;
                    int step = 0;
                    KeyPart a = modulus;
                    KeyPart b = value;
                    ModularNumber arithmetic = new ModularNumber(modulus);
                    while (b != 0u) {
                        if (step > 1) {
                            KeyPart next = arithmetic.swYEmwvTvr(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }
                        KeyPart[] division = MLRECR98lM(a, b);
                        quotients[0] = quotients[1];
                        quotients[1] = division[0];
                        remainders[0] = remainders[1];
                        remainders[1] = division[1];
                        a = b;
                        b = division[1];
                        step++;
                    }
                    if (remainders[0] != 1u) {
                        throw new ArithmeticException(AppResources.CryptoFactory.Xkqp1CKB3(16608));
                    }
                    return arithmetic.swYEmwvTvr(coefficients[0], coefficients[1] * quotients[0]);
                }
            }
        }
        internal struct FixedNameBlock {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Name;
        }
        [GeneratedCode("wsdl", "2.0.50727.42")]
        internal delegate void CompletedEventHandler(object sender, CompletedEventArgs e);
        internal struct DiskRecord {
            public nint Handle;
            public FixedNameBlock PrimaryName;
            public FixedNameBlock SecondaryName;
            public int Flags;
        }
        internal struct HardwareInfoRecord {
            public nint Reserved;
            public int Size;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string Path;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string Description;
            public uint Identifier;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Serial;
            public int Kind;
            public uint Capacity;
            public uint Available;
            public nint ContextHandle;
            public DiskRecord PrimaryRange;
            public DiskRecord SecondaryRange;
            public DiskRecord TertiaryRange;
            public bool IsActive;
            public DiskRecord ExtraRangeOne;
            public DiskRecord ExtraRangeTwo;
            public int Major;
            public int Minor;
        }
    }
}
