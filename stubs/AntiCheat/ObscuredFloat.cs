// Stand-in for the anti-cheat library's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes).
// The value is kept encrypted: the float's bits XOR a random key of this instance. A plain
// "fake" copy is kept beside it as a decoy; when a read decrypts to something other than that
// copy, the stored value was changed from outside the setters and the running
// ObscuredCheatingDetector is told.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
    {
        private int currentCryptoKey;
        private int hiddenValue;
        private float fakeValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
            fakeValue = value;
        }

        private float InternalDecrypt()
        {
            float decrypted = BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
            if (ObscuredCheatingDetector.IsRunning && !decrypted.Equals(fakeValue))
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
            return value.InternalDecrypt();
        }

        public override string ToString()
        {
            return InternalDecrypt().ToString();
        }

        public string ToString(string format)
        {
            return InternalDecrypt().ToString(format);
        }
    }
}
