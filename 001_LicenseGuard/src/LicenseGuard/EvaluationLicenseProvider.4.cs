using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using LicenseGuard;

namespace LicenseGuard
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		internal partial class Arithmetic
		{
			private sealed partial class ModularMath
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				public static Arithmetic Gcd(Arithmetic first, Arithmetic second)
				{
					Arithmetic current = first;
					Arithmetic previous = second;
					Arithmetic saved = previous;
					while (current.WLCEr53G3s > 1u)
					{
						saved = current;
						current = previous % current;
						previous = saved;
					}
					if (current == 0u)
					{
						return saved;
					}
					uint a = current.d4AE7L6NuB[0];
					uint b = previous % a;
					int shift = 0;
					while (((b | a) & 1u) == 0u)
					{
						b >>= 1;
						a >>= 1;
						shift++;
					}
					while (b != 0u)
					{
						while ((b & 1u) == 0u)
						{
							b >>= 1;
						}
						while ((a & 1u) == 0u)
						{
							a >>= 1;
						}
						if (b < a)
						{
							a = a - b >> 1;
						}
						else
						{
							b = b - a >> 1;
						}
					}
					return (Arithmetic)(a << shift);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public static uint BinaryGcd(Arithmetic value, uint modulus)
				{
					uint a = modulus;
					uint b = value % modulus;
					uint x = 0u;
					uint y = 1u;
					while (b != 0u)
					{
						if (b == 1u)
						{
							return y;
						}
						x += a / b * y;
						a %= b;
						if (a == 0u)
						{
							break;
						}
						if (a == 1u)
						{
							return modulus - x;
						}
						y += b / a * x;
						b %= a;
					}
					return 0u;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public static Arithmetic ModularDivide(Arithmetic value, Arithmetic modulus)
				{
					if (modulus.WLCEr53G3s == 1u)
					{
						return (Arithmetic)BinaryGcd(value, modulus.d4AE7L6NuB[0]);
					}
					Arithmetic[] coefficients = new Arithmetic[2];
					coefficients[0] = (Arithmetic)0;
					coefficients[1] = (Arithmetic)1;
					Arithmetic[] quotients = new Arithmetic[2];
					Arithmetic[] remainders = new Arithmetic[2];
					remainders[0] = (Arithmetic)0;
					remainders[1] = (Arithmetic)0;
					int step = 0;
					Arithmetic dividend = modulus;
					Arithmetic divisor = value;
					Reducer reducer = new Reducer(modulus);
					while (divisor != 0u)
					{
						if (step > 1)
						{
							Arithmetic next = reducer.swYEmwvTvr(coefficients[0], coefficients[1] * quotients[0]);
							coefficients[0] = coefficients[1];
							coefficients[1] = next;
						}
						Arithmetic[] divided = MLRECR98lM(dividend, divisor);
						quotients[0] = quotients[1];
						quotients[1] = divided[0];
						remainders[0] = remainders[1];
						remainders[1] = divided[1];
						dividend = divisor;
						divisor = divided[1];
						step++;
					}
					if (remainders[0] != 1u)
					{
						throw new ArithmeticException(LicenseHelpers.StringTable.Xkqp1CKB3(12504));
					}
					return reducer.swYEmwvTvr(coefficients[0], coefficients[1] * quotients[0]);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public ModularMath()
				{
					BootstrapHost.RuntimeBootstrap.SLV0fFIsptsZtjvFft17();
				}

				internal static bool AlwaysTrue()
				{
					return true;
				}

				internal static bool AlwaysFalse()
				{
					return false;
				}
			}
		}

		internal struct FixedNameBuffer
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string ShortName;
		}

		[GeneratedCode("wsdl", "2.0.50727.42")]
		internal delegate void StatusChangedHandler(object sender, ResultEventArgs e);

		internal struct NativeRecordHeader
		{
			public IntPtr Handle;

			public FixedNameBuffer FirstName;

			public FixedNameBuffer SecondName;

			public int Flags;
		}

		internal struct SystemDeviceDetail
		{
			public IntPtr ParentHandle;

			public int ClassCode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string DeviceName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string DeviceDescription;

			public uint DeviceFlags;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Reserved;

			public int Status;

			public uint ProblemCode;

			public uint LegacyFlags;

			public IntPtr Context;

			public NativeRecordHeader ClassDriver;

			public NativeRecordHeader CompatDriver;

			public NativeRecordHeader HardwareDriver;

			public bool IsEnabled;

			public NativeRecordHeader InstallDriver;

			public NativeRecordHeader FilterDriver;

			public int ErrorCode;

			public int ConfigFlags;
		}
	}
}
