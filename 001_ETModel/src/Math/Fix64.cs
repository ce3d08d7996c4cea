/*
 * Q32.32 arithmetic on a long: a value is stored as value × 2^32, so adding and comparing work
 * directly on the raw longs. Multiplication and division widen to Int128, so the intermediate
 * product or shifted dividend fits before scaling back. Floats and doubles round to the nearest
 * 2^-32 step, and conversion to int truncates toward zero.
 */
using System;

namespace ETModel
{
	/// <summary>
	/// Deterministic fixed-point number: a 64-bit raw value with 32 fraction bits, so every
	/// server computes the same results.
	/// </summary>
	public readonly struct Fix64 : IEquatable<Fix64>, IComparable<Fix64>
	{
		private const int FractionBits = 32;
		/// <summary>
		/// One is 2^32, the raw value of 1.0; for example, 1.5 is stored as 6442450944.
		/// </summary>
		private const long One = 1L << FractionBits;

		public readonly long raw_value;

		private Fix64(long raw)
		{
			raw_value = raw;
		}

		public static Fix64 New(int value) => new Fix64((long)value << FractionBits);

		/// <summary>
		/// The float is widened to double before scaling, then rounded to the nearest raw step.
		/// </summary>
		public static Fix64 New(float value) => new Fix64((long)Math.Round((double)value * One));

		public static Fix64 New(double value) => new Fix64((long)Math.Round(value * One));

		public static Fix64 Abs(Fix64 value) => value.raw_value < 0 ? new Fix64(-value.raw_value) : value;

		/// <summary>The integer part, truncated toward zero.</summary>
		public int int_value => (int)(raw_value / One);

		public float flt_value => (float)((double)raw_value / One);

		internal double dbl_value => (double)raw_value / One;

		public static implicit operator Fix64(int value) => New(value);

		/// <summary>
		/// Truncates toward zero, so -1.5 gives -1.
		/// </summary>
		public static explicit operator int(Fix64 value) => value.int_value;

		public static Fix64 operator -(Fix64 a) => new Fix64(-a.raw_value);

		public static Fix64 operator +(Fix64 a, Fix64 b) => new Fix64(a.raw_value + b.raw_value);

		public static Fix64 operator -(Fix64 a, Fix64 b) => new Fix64(a.raw_value - b.raw_value);

		/// <summary>
		/// The 128-bit product carries 64 fraction bits, and shifting right by 32 restores the
		/// scale: 1.5 × 2 gives 3·2^64 raw, which becomes 3·2^32.
		/// </summary>
		public static Fix64 operator *(Fix64 a, Fix64 b) => new Fix64((long)(((Int128)a.raw_value * b.raw_value) >> FractionBits));

		/// <summary>
		/// The dividend is shifted left first so the quotient keeps its 32 fraction bits; a zero
		/// divisor throws DivideByZeroException.
		/// </summary>
		public static Fix64 operator /(Fix64 a, Fix64 b) => new Fix64((long)(((Int128)a.raw_value << FractionBits) / b.raw_value));

		/// <summary>
		/// An int has no fraction bits, so the raw value is multiplied directly with no rescaling.
		/// </summary>
		public static Fix64 operator *(Fix64 a, int b) => new Fix64(a.raw_value * b);

		public static Fix64 operator /(Fix64 a, int b) => new Fix64(a.raw_value / b);

		public static Fix64 operator *(int a, Fix64 b) => b * a;

		public static Fix64 operator *(Fix64 a, float b) => a * New(b);

		public static Fix64 operator /(Fix64 a, float b) => a / New(b);

		public static bool operator ==(Fix64 a, Fix64 b) => a.raw_value == b.raw_value;

		public static bool operator !=(Fix64 a, Fix64 b) => a.raw_value != b.raw_value;

		public static bool operator <(Fix64 a, Fix64 b) => a.raw_value < b.raw_value;

		public static bool operator >(Fix64 a, Fix64 b) => a.raw_value > b.raw_value;

		public static bool operator <=(Fix64 a, Fix64 b) => a.raw_value <= b.raw_value;

		public static bool operator >=(Fix64 a, Fix64 b) => a.raw_value >= b.raw_value;

		public bool Equals(Fix64 other) => raw_value == other.raw_value;

		public override bool Equals(object obj) => obj is Fix64 other && Equals(other);

		public override int GetHashCode() => raw_value.GetHashCode();

		public int CompareTo(Fix64 other) => raw_value.CompareTo(other.raw_value);

		/// <summary>
		/// Prints at most four decimals in the invariant culture.
		/// </summary>
		public override string ToString() => dbl_value.ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);
	}
}
