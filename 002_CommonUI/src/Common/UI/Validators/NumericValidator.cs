/*
 * Checks typed text as a number. It allows at most IntegerPart digits before a '.' or ',' and at
 * most FractionPart digits after it, plus a leading minus when IsSigned.
 */
using System.Text.RegularExpressions;

namespace Common.UI.Validators
{
	public class NumericValidator : EntryInputValidator
	{
		public uint IntegerPart { get; }

		public uint FractionPart { get; }

		public bool AllowFractionalNumber => FractionPart != 0;

		public bool IsSigned { get; }

		public NumericValidator(
			uint integerPart = 3,
			uint fractionPart = 2,
			bool isSigned = false)
		{
			IntegerPart = integerPart;
			FractionPart = fractionPart;
			IsSigned = isSigned;
		}

		/// <summary>
		/// Validates string value
		/// </summary>
		/// <param name="inputString">Input value</param>
		/// <returns>true means valid, otherwise false</returns>
		public override bool Validate(string inputString)
		{
			// Null or empty input counts as valid.
			if (string.IsNullOrEmpty(inputString))
			{
				return true;
			}

			// Splits on either mark, so "12.5" gives ["12","5"]. "1.2,3" gives three parts and is
			// rejected below.
			var whole = inputString.Split('.', ',');

			// return false when check buy fractional number
			if ((whole.Length == 2 && !AllowFractionalNumber) || whole.Length > 2)
			{
				return false;
			}

			// With the defaults (3, 2, unsigned) the patterns are ^\d{0,3}$ and ^\d{0,2}$, so
			// "123.45" passes and "1234" fails. Zero digits are allowed on either side, so ".5"
			// and "5." both pass.
			var regexIntegerString = "^" + (IsSigned ? "\\-?" : string.Empty) + "\\d{0," + IntegerPart.ToString() + "}$";
			var regexFractionString = "^\\d{0," + FractionPart.ToString() + "}$";

			var isValidIntegerPart = Regex.Match(whole[0], regexIntegerString).Success;
			var isValidFractionPart = whole.Length != 2 || Regex.Match(whole[1], regexFractionString).Success;

			return isValidIntegerPart && isValidFractionPart;
		}
	}
}
