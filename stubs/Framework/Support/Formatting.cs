// Stand-in for the host application's framework: numeric-format plumbing (format-change events, standard
// formatter names and factories). Plain in-memory replacement, not the real host.
using System;
using Syrofen.Support.Units;

namespace Syrofen.Framework.Support
{
	public delegate void FormatChangeHandler(object sender, FormatChangeEventArgs e);

	public class FormatChangeEventArgs : EventArgs
	{
		public FormatChangeEventArgs(NumericFormatter formatter)
		{
		}
	}

	public enum StandardNumericFormatters
	{
		Text,
		FieldTableGeneralRatio9
	}

	public static class NumericFormatterLibrary
	{
		// The presentation-manager key of a standard formatter.
		public static string GetNumericFormatterName(StandardNumericFormatters formatter)
		{
			return formatter.ToString();
		}
	}

	public static class StandardFormatters
	{
		private const int NumberDecimals = 2;

		// A plain number formatter (no unit).
		public static NumericFormatter Number()
		{
			return new NumericFormatter(string.Empty, NumberDecimals);
		}
	}
}
