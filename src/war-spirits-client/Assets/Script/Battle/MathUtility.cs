/*
 * Approximates 1/sqrt(x) by reading a float's bits as an integer to get a first guess, then
 * refining that guess with one Newton step; IntFloat does the bit reinterpretation.
 */
using System.Runtime.InteropServices;

namespace Battle
{
    public static class MathUtility
    {
        public static float InvSqrt(float x)
        {
            var xhalf = 0.5f * x;

            var i = (IntFloat)x;
            i.int_ = 0x5F3759DF - (i.int_ >> 1);
            x = i.float_;
            // This is the Newton step y * (1.5 - x/2 * y * y); for x = 4 the result is near 0.5
            // but not exactly 0.5.
            x *= (1.5f - xhalf * x * x);
            return x;
        }

        /// <summary>
        /// Both fields share offset 0, so writing one field and reading the other reinterprets the
        /// same four bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 4)]
        private struct IntFloat
        {
            [FieldOffset(0)]
            public float float_;
            [FieldOffset(0)]
            public int int_;

            private IntFloat(int x)
            {
                float_ = 0f;
                int_ = x;
            }

            private IntFloat(float x)
            {
                int_ = 0;
                float_ = x;
            }

            public static explicit operator float(IntFloat x)
            {
                return x.float_;
            }

            public static explicit operator int(IntFloat x)
            {
                return x.int_;
            }

            public static explicit operator IntFloat(int i)
            {
                return new IntFloat(i);
            }

            public static explicit operator IntFloat(float f)
            {
                return new IntFloat(f);
            }
        }
    }
}
