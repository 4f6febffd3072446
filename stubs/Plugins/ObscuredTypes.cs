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

    /// <summary>
    /// Keeps only the XOR-ed value and its key. Unlike the Anti-Cheat Toolkit's ObscuredInt, it
    /// keeps no plain fake copy, and reading it never checks for tampering or reports cheating to a
    /// running ObscuredCheatingDetector.
    /// </summary>
    [Serializable]
    public struct ObscuredInt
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

        public override string ToString() => ((int)this).ToString();
    }

    [Serializable]
    public struct ObscuredFloat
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
    }

    [Serializable]
    public struct ObscuredBool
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
    }

    /// <summary>Each char is XOR-ed with the key; the default value is a null string.</summary>
    [Serializable]
    public struct ObscuredString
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
    }
}
