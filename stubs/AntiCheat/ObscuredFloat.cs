// Stand-in for the anti-cheat library's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes).
// The value is kept encrypted: the float's bits XOR a random key of this instance. A plain copy
// is kept beside it; when a read decrypts to something other than that copy, the stored value
// was changed from outside the setters and the running ObscuredCheatingDetector is told.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat
    {
        private int key;
        private int hiddenValue;
        private float copy;

        private ObscuredFloat(float value)
        {
            key = Random.Shared.Next(1, int.MaxValue);
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ key;
            copy = value;
        }

        private float Decrypt()
        {
            float decrypted = BitConverter.Int32BitsToSingle(hiddenValue ^ key);
            if (ObscuredCheatingDetector.IsRunning && !decrypted.Equals(copy))
            {
                ObscuredCheatingDetector.OnCheatingDetected();
            }
            return decrypted;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Decrypt();
        }

        public override string ToString()
        {
            return Decrypt().ToString();
        }

        public string ToString(string format)
        {
            return Decrypt().ToString(format);
        }
    }
}
