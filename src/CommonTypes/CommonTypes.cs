/*
 * Defines a three-part version value parsed from dotted strings, a header that parses a saved and
 * a current version name and exposes both, and `BinaryReader` extension methods that read
 * primitives and Unity vectors into `ref` variables. `FileHeader` builds two `APK_VERSION` values
 * from its strings, so version comparison works on parsed bytes while its change check works on
 * the raw strings. The reader extensions use the type of the target variable to pick the matching
 * `BinaryReader` call.
 */
using System;
using System.IO;
using UnityEngine;

namespace CommonTypes
{
    /// <summary>
    /// Holds a version as three bytes, so each part is limited to 0–255, and orders versions by
    /// Major, then Minor, then Micro.
    /// </summary>
    public struct APK_VERSION
    {
        private byte _Major;

        private byte _Minor;

        private byte _Micro;

        public APK_VERSION(byte _major, byte _minor, byte _micro)
        {
            this._Major = _major;
            this._Minor = _minor;
            this._Micro = _micro;
        }

        public APK_VERSION(string strVersion)
        {
            string[] parts = strVersion.Split(new char[]
            {
                '.'
            });
            this._Major = byte.Parse(parts[0]);
            this._Minor = byte.Parse(parts[1]);
            this._Micro = byte.Parse(parts[2]);
        }

        public byte Major
        {
            get
            {
                return this._Major;
            }
        }

        public byte Minor
        {
            get
            {
                return this._Minor;
            }
        }

        public byte Micro
        {
            get
            {
                return this._Micro;
            }
        }

        /// <summary>
        /// Writes the parsed numbers, not the input text, so a version built from "01.2.3" prints
        /// as "1.2.3".
        /// </summary>
        public override string ToString()
        {
            return string.Concat(new object[]
            {
                this._Major,
                ".",
                this._Minor,
                ".",
                this._Micro
            });
        }

        /// <summary>
        /// The first differing part decides the result. For 1.4.9 &lt; 1.5.0, Major is equal and
        /// Minor 4 &lt; 5 gives true, whatever the Micro values are.
        /// </summary>
        public static bool operator <(CommonTypes.APK_VERSION left, CommonTypes.APK_VERSION right)
        {
            if (left._Major < right._Major)
            {
                return true;
            }
            if (left._Major == right._Major)
            {
                if (left._Minor < right._Minor)
                {
                    return true;
                }
                else if (left._Minor == right._Minor && left._Micro < right._Micro)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool operator >(CommonTypes.APK_VERSION left, CommonTypes.APK_VERSION right)
        {
            if (left._Major > right._Major)
            {
                return true;
            }
            if (left._Major == right._Major)
            {
                if (left._Minor > right._Minor)
                {
                    return true;
                }
                else if (left._Minor == right._Minor && left._Micro > right._Micro)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Defined as the negation of the strict opposite, which holds because the three-part order
        /// is total.
        /// </summary>
        public static bool operator <=(CommonTypes.APK_VERSION left, CommonTypes.APK_VERSION right)
        {
            return !(left > right);
        }

        public static bool operator >=(CommonTypes.APK_VERSION left, CommonTypes.APK_VERSION right)
        {
            return !(left < right);
        }

        /// <summary>
        /// Compares all three parts. Two versions from "1.02.3" and "1.2.3" are equal here.
        /// </summary>
        public static bool operator ==(CommonTypes.APK_VERSION left, CommonTypes.APK_VERSION right)
        {
            return left._Major == right._Major && left._Minor == right._Minor && left._Micro == right._Micro;
        }

        public static bool operator !=(CommonTypes.APK_VERSION left, CommonTypes.APK_VERSION right)
        {
            return left._Major != right._Major || left._Minor != right._Minor || left._Micro != right._Micro;
        }
    }

    /// <summary>
    /// Pairs the version a save was written with and the version now running.
    /// </summary>
    public class FileHeader
    {
        private string _savedVersionName;

        private string _currentVersionName;

        private CommonTypes.APK_VERSION _savedVersion;

        private CommonTypes.APK_VERSION _currentVersion;

        /// <summary>
        /// Both names are parsed here, so a malformed or null name throws during construction
        /// rather than on later access.
        /// </summary>
        public FileHeader(string savedVersionName, string currentVersionName)
        {
            this._savedVersionName = savedVersionName;
            this._currentVersionName = currentVersionName;
            this._savedVersion = new CommonTypes.APK_VERSION(savedVersionName);
            this._currentVersion = new CommonTypes.APK_VERSION(this._currentVersionName);
        }

        public string SavedVersionName
        {
            get
            {
                return this._savedVersionName;
            }
        }

        public string CurrentVersionName
        {
            get
            {
                return this._currentVersionName;
            }
        }

        /// <summary>
        /// Compares the raw strings, not the parsed versions. "1.02.3" against "1.2.3" counts as
        /// changed even though the two `APK_VERSION` values compare equal.
        /// </summary>
        public bool isChangedAppVersion
        {
            get
            {
                return !this._savedVersionName.Equals(this._currentVersionName);
            }
        }

        public CommonTypes.APK_VERSION SavedVersion
        {
            get
            {
                return this._savedVersion;
            }
        }

        public CommonTypes.APK_VERSION CurrentVersion
        {
            get
            {
                return this._currentVersion;
            }
        }
    }

    /// <summary>
    /// Each overload assigns through `ref`, so a caller can fill an existing field in place.
    /// Reading past the end of the stream throws `EndOfStreamException` from `BinaryReader`.
    /// </summary>
    public static class BinaryReaderExtention
    {
        public static void Read(this BinaryReader br, ref bool value)
        {
            value = br.ReadBoolean();
        }

        public static void Read(this BinaryReader br, ref byte value)
        {
            value = br.ReadByte();
        }

        public static void Read(this BinaryReader br, ref short value)
        {
            value = br.ReadInt16();
        }

        public static void Read(this BinaryReader br, ref int value)
        {
            value = br.ReadInt32();
        }

        public static void Read(this BinaryReader br, ref long value)
        {
            value = br.ReadInt64();
        }

        public static void Read(this BinaryReader br, ref float value)
        {
            value = br.ReadSingle();
        }

        public static void Read(this BinaryReader br, ref double value)
        {
            value = br.ReadDouble();
        }

        public static void Read(this BinaryReader br, ref ushort value)
        {
            value = br.ReadUInt16();
        }

        public static void Read(this BinaryReader br, ref uint value)
        {
            value = br.ReadUInt32();
        }

        public static void Read(this BinaryReader br, ref ulong value)
        {
            value = br.ReadUInt64();
        }

        /// <summary>
        /// C# evaluates arguments left to right, so x is read before y, matching the order in which
        /// the values were written.
        /// </summary>
        public static void Read(this BinaryReader br, ref Vector2 value)
        {
            value.Set(br.ReadSingle(), br.ReadSingle());
        }

        public static void Read(this BinaryReader br, ref Vector3 value)
        {
            value.Set(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
        }
    }
}
