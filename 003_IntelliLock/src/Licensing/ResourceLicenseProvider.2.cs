/*
 * Holds an RSA key as large unsigned integers and uses it for raw modular exponentiation and
 * PKCS#1 v1.5 style signature checks. LicenseKeyTable gets its eight key fields from XML or from
 * RSAParameters, and both public-key operations and verification read those fields, so a key has
 * to be loaded before any of them run. VerifySignature hashes the data, then VerifyPkcs1Signature
 * runs the signature through the public-key operation and checks the padding, DigestInfoPrefix and
 * a 16-byte digest. KeyBlockReader is the multi-word unsigned integer behind every key field, with
 * arithmetic operators that reject results that would go negative.
 */
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.ComponentModel;

namespace Licensing
{
    internal partial class ResourceLicenseProvider : LicenseProvider
    {
        internal partial class LicenseKeyTable : RSA
        {
            public override void FromXmlString(string e)
            {
                // Clearing every field first means any part missing from the XML ends up null
                // instead of keeping a value from an earlier key.
                StringReader stringReader = new StringReader(e);
                XmlTextReader xmlTextReader = new XmlTextReader(stringReader);
                // With a null resolver, the reader does not fetch external entities or DTDs that
                // the XML refers to.
                xmlTextReader.XmlResolver = null;
                PrivateExponent = null;
                Modulus = Exponent = PrimeP = PrimeQ = ExponentP = ExponentQ = Coefficient = null;
                while (true)
                {
                    // MoveToContent skips whitespace, comments and declarations, so the switch
                    // only sees elements, end tags, the end of input or unexpected content.
                    XmlNodeType xmlNodeType = xmlTextReader.MoveToContent();
                    switch (xmlNodeType)
                    {
                        case XmlNodeType.None:
                            return;
                        case XmlNodeType.Element:
                            {
                                string text = xmlTextReader.Name;
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(10440), ref Modulus))
                                {
                                    break;
                                }
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(10458), ref Exponent))
                                {
                                    break;
                                }
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(10478), ref PrimeP))
                                {
                                    break;
                                }
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(10484), ref PrimeQ))
                                {
                                    break;
                                }
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(10490), ref ExponentP))
                                {
                                    break;
                                }
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(10498), ref ExponentQ))
                                {
                                    break;
                                }
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(10506), ref Coefficient))
                                {
                                    break;
                                }
                                if (ReadBigNumberElement(xmlTextReader, text, Utilities.LicenseCrypto.GetString(5354), ref PrivateExponent))
                                {
                                    break;
                                }
                                // An element that matches none of the key names has its text read
                                // and thrown away, so the loop can go on past it.
                                xmlTextReader.ReadString();
                                break;
                            }
                        case XmlNodeType.EndElement:
                            xmlTextReader.ReadEndElement();
                            break;
                        // Anything else left at a content position, such as bare text, throws
                        // ArgumentException and stops the whole import.
                        default:
                            throw new ArgumentException();
                    }
                }
            }

            public override void ImportParameters(RSAParameters e)
            {
                // Modulus and Exponent are always built from the arrays, while the six private
                // parts become null when their arrays are null, which leaves a public-only key.
                Modulus = new KeyBlockReader(e.Modulus);
                Exponent = new KeyBlockReader(e.Exponent);
                PrimeP = !object.ReferenceEquals(e.P, null) ? new KeyBlockReader(e.P) : null;
                PrimeQ = !object.ReferenceEquals(e.Q, null) ? new KeyBlockReader(e.Q) : null;
                ExponentP = !object.ReferenceEquals(e.DP, null) ? new KeyBlockReader(e.DP) : null;
                ExponentQ = !object.ReferenceEquals(e.DQ, null) ? new KeyBlockReader(e.DQ) : null;
                Coefficient = !object.ReferenceEquals(e.InverseQ, null) ? new KeyBlockReader(e.InverseQ) : null;
                PrivateExponent = !object.ReferenceEquals(e.D, null) ? new KeyBlockReader(e.D) : null;
            }

            public override RSAParameters ExportParameters(bool e)
            {
                RSAParameters result = default(RSAParameters);
                result.Modulus = Modulus.ToByteArray();
                result.Exponent = Exponent.ToByteArray();
                // The private export calls ToByteArray on all six private fields, so it needs a
                // full private key to have been loaded.
                if (e)
                {
                    result.P = PrimeP.ToByteArray();
                    result.Q = PrimeQ.ToByteArray();
                    result.DP = ExponentP.ToByteArray();
                    result.DQ = ExponentQ.ToByteArray();
                    result.InverseQ = Coefficient.ToByteArray();
                    result.D = PrivateExponent.ToByteArray();
                }
                return result;
            }

            /// <summary>
            /// This is the raw public operation with no padding step: the input must be exactly
            /// eJfE2ngby7 bytes long and, read as a big-endian number, smaller than Modulus.
            /// </summary>
            public byte[] EncryptWithPublicKey(byte[] e)
            {
                if (e.Length != eJfE2ngby7)
                {
                    throw new ArgumentException(Utilities.LicenseCrypto.GetString(10526));
                }
                if (object.ReferenceEquals(Modulus, null))
                {
                    throw new ArgumentException(Utilities.LicenseCrypto.GetString(10598));
                }
                KeyBlockReader y = new KeyBlockReader(e);
                if (y >= Modulus)
                {
                    throw new ArgumentException(Utilities.LicenseCrypto.GetString(10624));
                }
                y = y.ModPow(Exponent, Modulus);
                byte[] data = y.ToByteArray();
                // ToByteArray can give fewer bytes than the key length when the result has leading
                // zero bytes. For example, with eJfE2ngby7 = 128 and a 127-byte result, one zero
                // byte is put at the front.
                return PadToLength(data, eJfE2ngby7);
            }

            /// <summary>
            /// This mirrors EncryptWithPublicKey but raises the input to PrivateExponent, so it
            /// works only when the loaded key has D.
            /// </summary>
            public byte[] DecryptWithPrivateKey(byte[] e)
            {
                if (e.Length != eJfE2ngby7)
                {
                    throw new ArgumentException(Utilities.LicenseCrypto.GetString(10526));
                }
                if (object.ReferenceEquals(PrivateExponent, null))
                {
                    throw new ArgumentException(Utilities.LicenseCrypto.GetString(10670));
                }
                KeyBlockReader y = new KeyBlockReader(e);
                if (y >= Modulus)
                {
                    throw new ArgumentException(Utilities.LicenseCrypto.GetString(10624));
                }
                y = y.ModPow(PrivateExponent, Modulus);
                byte[] data = y.ToByteArray();
                return PadToLength(data, eJfE2ngby7);
            }

            /// <summary>
            /// e is the expected 16-byte digest and o is the signature. A signature of the wrong
            /// length returns false here instead of reaching the throw in EncryptWithPublicKey.
            /// </summary>
            public bool VerifyPkcs1Signature(byte[] e, byte[] o)
            {
                int num = o.Length;
                if (num != eJfE2ngby7)
                {
                    return false;
                }
                byte[] array = EncryptWithPublicKey(o);
                // The recovered block must start with 0x00 0x01, then a run of 0xFF bytes, then a
                // 0x00 separator.
                if (array[0] != 0 || array[1] != 1)
                {
                    return false;
                }
                int num2 = array.Length;
                // Each byte is either 0xFF padding or the separator. Any other byte, or a block
                // with no separator before its last byte, means the check fails.
                for (int i = 2; i < num2 - 1; i++)
                {
                    byte b = array[i];
                    switch (b)
                    {
                        case 0:
                            {
                                i++;
                                int num3 = num2 - i;
                                // After the separator exactly 34 bytes must be left: 18 prefix
                                // bytes and then the 16 digest bytes.
                                if (num3 != 34)
                                {
                                    return false;
                                }
                                // The byte 13 places after the separator must be 5. It is then set
                                // to 0 because DigestInfoPrefix has 0 at that position, so the
                                // 18-byte comparison below can succeed.
                                if (array[i + 13] != 5)
                                {
                                    return false;
                                }
                                array[i + 13] = 0;
                                if (!BytesEqual(array, i, DigestInfoPrefix, 0, 18))
                                {
                                    return false;
                                }
                                return BytesEqual(array, i + 18, e, 0, 16);
                            }
                        case byte.MaxValue:
                            break;
                        default:
                            return false;
                    }
                }
                return false;
            }

            public bool VerifySignature(byte[] e, byte[] o)
            {
                // The data is hashed with Utilities.LicenseCrypto.ComputeHash. Only its first 16
                // bytes are compared with the signature block, so the hash must be at least 16
                // bytes long.
                byte[] e2 = Utilities.LicenseCrypto.ComputeHash(e);
                return VerifyPkcs1Signature(e2, o);
            }

            /// <summary>
            /// Calls coming through the RSA base class go straight to the raw operations, and they
            /// have the same length and range checks.
            /// </summary>
            public override byte[] EncryptValue(byte[] e)
            {
                return EncryptWithPublicKey(e);
            }

            public override byte[] DecryptValue(byte[] e)
            {
                return DecryptWithPrivateKey(e);
            }

            public override string KeyExchangeAlgorithm
            {
                get
                {
                    return Utilities.LicenseCrypto.GetString(10712);
                }
            }

            public override string SignatureAlgorithm
            {
                get
                {
                    return Utilities.LicenseCrypto.GetString(10746);
                }
            }

            public override int KeySize
            {
                get
                {
                    // The key size comes from eJfE2ngby7, so for example 128 gives 1024 bits. The
                    // setter throws because the size is fixed by the loaded key.
                    return eJfE2ngby7 * 8;
                }
                set
                {
                    throw new ArgumentException();
                }
            }

            protected override void Dispose(bool e)
            {
                // Dispose only drops the references to every key number, private parts included.
                // After that the key cannot be used until it is loaded again.
                KeyBlockReader keyBlockReader = null;
                PrivateExponent = null;
                Modulus = Exponent = PrimeP = PrimeQ = ExponentP = ExponentQ = Coefficient = keyBlockReader;
            }

            private bool BytesEqual(byte[] e, int o, byte[] s, int x, int am)
            {
                for (int i = 0; i < am; i++)
                {
                    if (e[i + o] != s[i + x])
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Left-pads with zero bytes up to length o so that big-endian values keep their
            /// numeric value. An array that is already o bytes or longer is returned as it is.
            /// </summary>
            internal byte[] PadToLength(byte[] e, int o)
            {
                int num = e.Length;
                if (num >= o)
                {
                    return e;
                }
                byte[] array = new byte[o];
                int num2 = o - num;
                for (int i = 0; i < num2; i++)
                {
                    array[i] = 0;
                }
                Array.Copy(e, 0, array, num2, num);
                return array;
            }

            /// <summary>
            /// Names are compared without regard to case, for example "modulus" against "Modulus".
            /// When they differ the reader is not moved. On a match the element text is
            /// Base64-decoded into x, and bad Base64 makes FromXmlString throw.
            /// </summary>
            private bool ReadBigNumberElement(XmlReader e, string o, string s, ref KeyBlockReader x)
            {
                if (string.Compare(o, s, true) != 0)
                {
                    return false;
                }
                string s2 = e.ReadString();
                byte[] data = Convert.FromBase64String(s2);
                KeyBlockReader keyBlockReader = new KeyBlockReader(data);
                x = keyBlockReader;
                return true;
            }

            /// <summary>
            /// DigestInfoPrefix is the 18-byte header that VerifyPkcs1Signature expects between the
            /// padding separator and the digest.
            /// </summary>
            static LicenseKeyTable()
            {
                DigestInfoPrefix = new byte[18]
                {
                48, 32, 48, 12, 6, 8, 42, 134, 72, 134,
                247, 13, 2, 0, 5, 0, 4, 16
                };
            }
        }

        internal partial class KeyBlockReader
        {
            /// <summary>
            /// WordCount is how many entries of Words are in use and can be smaller than
            /// Words.Length. The multiply operator checks this before reading the arrays.
            /// </summary>
            private uint WordCount;
            /// <summary>
            /// Words[0] holds the least significant 32 bits, as the byte-array constructor fills
            /// them.
            /// </summary>
            private uint[] Words;

            /// <summary>
            /// Allocates o zeroed words and sets WordCount to o, ignoring the Sign argument. The
            /// multiply operator uses it as an output buffer and then calls Normalize.
            /// </summary>
            public KeyBlockReader(Sign e, uint o)
            {
                WordCount = 1u;
                Words = new uint[o];
                WordCount = o;
            }

            public KeyBlockReader(KeyBlockReader e)
            {
                WordCount = 1u;
                Words = (uint[])e.Words.Clone();
                WordCount = e.WordCount;
            }

            /// <summary>
            /// Copies e into a buffer of o words so that there is room to grow. o must be at least
            /// e.WordCount or the copy loop goes out of range.
            /// </summary>
            public KeyBlockReader(KeyBlockReader e, uint o)
            {
                WordCount = 1u;
                Words = new uint[o];
                for (uint num = 0u; num < e.WordCount; num++)
                {
                    Words[num] = e.Words[num];
                }
                WordCount = e.WordCount;
            }

            /// <summary>
            /// Reads big-endian bytes into little-endian words. For example, {1,2,3,4,5} gives
            /// WordCount 2: the loop builds Words[0] = 0x02030405 from the last four bytes, and the
            /// single leftover byte e[0] = 1 goes into Words[1].
            /// </summary>
            public KeyBlockReader(byte[] e)
            {
                WordCount = 1u;
                WordCount = (uint)(e.Length >> 2);
                int num = e.Length & 3;
                if (num != 0)
                {
                    WordCount++;
                }
                Words = new uint[WordCount];
                int num2 = e.Length - 1;
                int num3 = 0;
                while (num2 >= 3)
                {
                    Words[num3] = (uint)(e[num2 - 3] << 24 | e[num2 - 2] << 16 | e[num2 - 1] << 8 | e[num2]);
                    num2 -= 4;
                    num3++;
                }
                switch (num)
                {
                    case 1:
                        Words[WordCount - 1] = e[0];
                        break;
                    case 2:
                        Words[WordCount - 1] = (uint)(e[0] << 8 | e[1]);
                        break;
                    case 3:
                        Words[WordCount - 1] = (uint)(e[0] << 16 | e[1] << 8 | e[2]);
                        break;
                }
                Normalize();
            }

            public KeyBlockReader(uint e)
            {
                WordCount = 1u;
                uint[] array = new uint[1];
                array[0] = e;
                Words = array;
            }

            /// <summary>
            /// The low 32 bits go in Words[0] and the high bits in Words[1]. Normalize then runs,
            /// which matters for values such as 5UL whose high word is 0.
            /// </summary>
            public KeyBlockReader(ulong e)
            {
                WordCount = 1u;
                uint[] array = new uint[2];
                array[0] = (uint)e;
                array[1] = (uint)(e >> 32);
                Words = array;
                WordCount = 2u;
                Normalize();
            }

            public static implicit operator KeyBlockReader(uint e)
            {
                return new KeyBlockReader(e);
            }

            /// <summary>
            /// Negative ints throw ArgumentOutOfRangeException because the type only holds
            /// non-negative values.
            /// </summary>
            public static implicit operator KeyBlockReader(int e)
            {
                if (e < 0)
                {
                    throw new ArgumentOutOfRangeException(Utilities.LicenseCrypto.GetString(10834));
                }
                return new KeyBlockReader((uint)e);
            }

            public static implicit operator KeyBlockReader(ulong e)
            {
                return new KeyBlockReader(e);
            }

            public static KeyBlockReader operator +(KeyBlockReader e, KeyBlockReader o)
            {
                // When one side is zero, a copy of the other side is returned, so the caller never
                // gets back the operand object itself.
                if (e == 0u)
                {
                    return new KeyBlockReader(o);
                }
                if (o == 0u)
                {
                    return new KeyBlockReader(e);
                }
                return Arithmetic.Add(e, o);
            }

            /// <summary>
            /// Subtraction only works when the result is not negative. A zero left side with a
            /// non-zero right side, or a smaller left side, throws ArithmeticException, and equal
            /// values give 0.
            /// </summary>
            public static KeyBlockReader operator -(KeyBlockReader e, KeyBlockReader o)
            {
                if (o == 0u)
                {
                    return new KeyBlockReader(e);
                }
                if (e == 0u)
                {
                    throw new ArithmeticException();
                }
                switch (Arithmetic.Compare(e, o))
                {
                    case Sign.Zero:
                        return 0u;
                    case Sign.Positive:
                        return Arithmetic.Subtract(e, o);
                    case Sign.Negative:
                        throw new ArithmeticException();
                    default:
                        throw new Exception();
                }
            }

            /// <summary>
            /// The remainder takes its sign from the divisor. For example, 7 % -3 uses ModWord(7,
            /// 3) = 1 and returns -1.
            /// </summary>
            public static int operator %(KeyBlockReader e, int o)
            {
                if (o > 0)
                {
                    return (int)Arithmetic.ModWord(e, (uint)o);
                }
                return -(int)Arithmetic.ModWord(e, (uint)(-o));
            }

            public static uint operator %(KeyBlockReader e, uint o)
            {
                return Arithmetic.ModWord(e, o);
            }

            public static KeyBlockReader operator %(KeyBlockReader e, KeyBlockReader o)
            {
                return Arithmetic.DivRem(e, o)[1];
            }

            /// <summary>
            /// Divisors of zero or less throw before DivideWord is called.
            /// </summary>
            public static KeyBlockReader operator /(KeyBlockReader e, int o)
            {
                if (o > 0)
                {
                    return Arithmetic.DivideWord(e, (uint)o);
                }
                throw new ArithmeticException();
            }

            public static KeyBlockReader operator /(KeyBlockReader e, KeyBlockReader o)
            {
                return Arithmetic.DivRem(e, o)[0];
            }

            public static KeyBlockReader operator *(KeyBlockReader e, KeyBlockReader o)
            {
                if (e == 0u || o == 0u)
                {
                    return 0u;
                }
                if (e.Words.Length < (long)(ulong)e.WordCount)
                {
                    throw new IndexOutOfRangeException(Utilities.LicenseCrypto.GetString(10848));
                }
                if (o.Words.Length < (long)(ulong)o.WordCount)
                {
                    throw new IndexOutOfRangeException(Utilities.LicenseCrypto.GetString(10884));
                }
                // A product of an n-word and an m-word number fits in n + m words. For example, 2
                // words times 3 words needs at most 5.
                KeyBlockReader keyBlockReader = new KeyBlockReader(Sign.Positive, e.WordCount + o.WordCount);
                Arithmetic.Multiply(e.Words, 0u, e.WordCount, o.Words, 0u, o.WordCount, keyBlockReader.Words, 0u);
                keyBlockReader.Normalize();
                return keyBlockReader;
            }

            /// <summary>
            /// Negative multipliers throw. 0 and 1 are handled directly, and other values go to
            /// MultiplyWord.
            /// </summary>
            public static KeyBlockReader operator *(KeyBlockReader e, int o)
            {
                if (o < 0)
                {
                    throw new ArithmeticException();
                }
                if (o == 0)
                {
                    return 0u;
                }
                if (o == 1)
                {
                    return new KeyBlockReader(e);
                }
                return Arithmetic.MultiplyWord(e, (uint)o);
            }

            public static KeyBlockReader operator <<(KeyBlockReader e, int o)
            {
                return Arithmetic.ShiftLeft(e, o);
            }

            public static KeyBlockReader operator >>(KeyBlockReader e, int o)
            {
                return Arithmetic.ShiftRight(e, o);
            }

            /// <summary>
            /// Normalize runs first so that the top word in use is the most significant one. The
            /// loop then counts down from 32 while the bit tested by the shifting mask is clear.
            /// </summary>
            public int BitLength()
            {
                Normalize();
                uint num = Words[WordCount - 1];
                uint num2 = HighBitMask;
                uint num3 = 32u;
                while (num3 > 0 && (num & num2) == 0)
                {
                    num3--;
                    num2 >>= 1;
                }
                // Each lower word adds 32 bits, since (WordCount - 1) << 5 is (WordCount - 1) *
                // 32. For example, a 3-word value whose top word has 3 significant bits gives 3 +
                // 64 = 67.
                num3 += (WordCount - 1 << 5);
                return (int)num3;
            }
        }
    }
}
