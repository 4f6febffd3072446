// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): value types that keep
// their value XOR-ed with a random per-instance key in memory. Not the toolkit's code; written
// from the game's callers.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        private static readonly Random random = new Random();

        internal static int Next()
        {
            lock (random)
            {
                return random.Next(1, int.MaxValue);
            }
        }
    }

    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int key;
        private int hidden;

        private ObscuredInt(int value)
        {
            key = ObscuredKey.Next();
            hidden = value ^ key;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.hidden ^ value.key;
        public static ObscuredInt operator ++(ObscuredInt value) => (int)value + 1;
        public static ObscuredInt operator --(ObscuredInt value) => (int)value - 1;

        public bool Equals(ObscuredInt other) => (int)this == (int)other;
        public override bool Equals(object obj) => obj is ObscuredInt && Equals((ObscuredInt)obj);
        public override int GetHashCode() => ((int)this).GetHashCode();
        public override string ToString() => ((int)this).ToString();
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private int key;
        private int hidden;

        private ObscuredFloat(float value)
        {
            key = ObscuredKey.Next();
            hidden = BitConverter.SingleToInt32Bits(value) ^ key;
        }

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => BitConverter.Int32BitsToSingle(value.hidden ^ value.key);

        public bool Equals(ObscuredFloat other) => ((float)this).Equals((float)other);
        public override bool Equals(object obj) => obj is ObscuredFloat && Equals((ObscuredFloat)obj);
        public override int GetHashCode() => ((float)this).GetHashCode();
        public override string ToString() => ((float)this).ToString();
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private int key;
        private int hidden;

        private ObscuredBool(bool value)
        {
            key = ObscuredKey.Next();
            hidden = (value ? 1 : 0) ^ key;
        }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => (value.hidden ^ value.key) != 0;

        public bool Equals(ObscuredBool other) => (bool)this == (bool)other;
        public override bool Equals(object obj) => obj is ObscuredBool && Equals((ObscuredBool)obj);
        public override int GetHashCode() => ((bool)this).GetHashCode();
        public override string ToString() => ((bool)this).ToString();
    }

    /// <summary>Each char is XOR-ed with the key; the default value is a null string.</summary>
    [Serializable]
    public struct ObscuredString : IEquatable<ObscuredString>
    {
        private char key;
        private char[] hidden;

        private ObscuredString(string value)
        {
            key = (char)(ObscuredKey.Next() % char.MaxValue + 1);
            hidden = value == null ? null : Xor(value.ToCharArray(), key);
        }

        private static char[] Xor(char[] chars, char key)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] ^= key;
            }
            return chars;
        }

        public static implicit operator ObscuredString(string value) => new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value.hidden == null ? null : new string(Xor((char[])value.hidden.Clone(), value.key));

        public bool Equals(ObscuredString other) => (string)this == (string)other;
        public override bool Equals(object obj) => obj is ObscuredString && Equals((ObscuredString)obj);
        public override int GetHashCode() => ((string)this ?? string.Empty).GetHashCode();
        public override string ToString() => (string)this ?? string.Empty;
    }
}
