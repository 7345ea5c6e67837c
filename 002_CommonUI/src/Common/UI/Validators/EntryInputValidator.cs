/*
 * Abstract base for entry validators, with static helpers that swap a '.' or ',' decimal mark for
 * the given separator; for example, "1.5" with "," becomes "1,5".
 */
namespace Common.UI.Validators
{
	public abstract class EntryInputValidator
	{
		public abstract bool Validate(string inputString);

		public static bool NeedReplaceDecimalSeparator(string value, string separator)
		{
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

			return value.Contains(".") && separator != "." || value.Contains(",") && separator != ",";
		}

		public static string ReplaceSeparator(string value, string separator)
		{
			if (NeedReplaceDecimalSeparator(value, separator))
			{
				// When the value holds both marks, only the dots are replaced.
				if (value.Contains("."))
				{
					return value.Replace(".", separator);
				}

				if (value.Contains(","))
				{
					return value.Replace(",", separator);
				}
			}

			return value;
		}
	}
}
