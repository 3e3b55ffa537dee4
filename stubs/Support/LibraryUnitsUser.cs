// Stand-in for the host application's framework: Syrofen.Support.Library, .Units and .User (helpers, units and number formats, progress). Plain in-memory replacement, not the real host.
using System;
using System.Diagnostics;
using System.Globalization;

namespace Syrofen.Support.Library
{
	public static class ArrayLibrary
	{
		public static double[] Reverse(double[] array)
		{
			if (array == null) return null;
			double[] result = (double[])array.Clone();
			Array.Reverse(result);
			return result;
		}
	}

	public static class DisposeLibrary
	{
		public static void SafeDispose<T>(ref T obj) where T : class, IDisposable
		{
			if (obj != null)
			{
				obj.Dispose();
				obj = null;
			}
		}
	}

	public enum HmTraceLevel
	{
		Error,
	}

	public static class TraceLibrary
	{
		public static void WriteLine(HmTraceLevel level, object source, string method, string message)
		{
			string origin = source == null ? string.Empty : source.GetType().Name;
			Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0}] {1}.{2}: {3}", level, origin, method, message));
		}
	}
}

namespace Syrofen.Support.Units
{
	/// <summary>Units of the stand-in: storage and display units are the same (conversion factor 1).</summary>
	public static class UnitConversionManager
	{
		public enum UnitIndex
		{
			Unassigned = 0,
			NoUnit = 1,
			DateTime_DateTimeValue = 2,
			BreakRatePerThousandFeet = 3,
			Diameter = 4,
			Length = 5,
			Velocity = 6,
			HeadlossGradient = 7,
			Percent = 8,
			UserUndefined252 = 252,
		}
	}

	public class NumericFormatter
	{
		public NumericFormatter(string unitLabel, int decimals)
		{
			UnitLabel = unitLabel ?? string.Empty;
			Decimals = decimals;
		}

		public string UnitLabel { get; set; }
		public int Decimals { get; set; }

		public virtual string Format(object value)
		{
			if (value == null || value is DBNull) return string.Empty;
			if (value is double || value is float || value is decimal)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d)) return string.Empty;
				return d.ToString("F" + Math.Max(0, Decimals).ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
			}
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		public virtual object Parse(string text, Type targetType)
		{
			string t = (text ?? string.Empty).Trim();
			if (UnitLabel.Length > 0 && t.EndsWith(UnitLabel, StringComparison.Ordinal)) t = t.Substring(0, t.Length - UnitLabel.Length).Trim();
			if (targetType == null || targetType == typeof(object)) targetType = typeof(string);
			if (targetType == typeof(string)) return text ?? string.Empty;
			if (t.Length == 0) return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
			if (targetType.IsEnum) return Enum.Parse(targetType, t, true);
			if (targetType == typeof(bool)) return bool.Parse(t);
			if (targetType == typeof(DateTime)) return DateTime.Parse(t, CultureInfo.CurrentCulture);
			if (targetType == typeof(int)) return (int)Math.Round(double.Parse(t, NumberStyles.Any, CultureInfo.CurrentCulture));
			if (targetType == typeof(long)) return (long)Math.Round(double.Parse(t, NumberStyles.Any, CultureInfo.CurrentCulture));
			if (targetType == typeof(double)) return double.Parse(t, NumberStyles.Any, CultureInfo.CurrentCulture);
			if (targetType == typeof(float)) return float.Parse(t, NumberStyles.Any, CultureInfo.CurrentCulture);
			return Convert.ChangeType(t, targetType, CultureInfo.CurrentCulture);
		}
	}

	/// <summary>Shows OLE-automation doubles and DateTimes as dates.</summary>
	public class DateTimeNumericFormatter : NumericFormatter
	{
		public DateTimeNumericFormatter() : base(string.Empty, 0) { }

		public override string Format(object value)
		{
			if (value is DateTime) return ((DateTime)value).ToShortDateString();
			if (value is double || value is float || value is int)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return double.IsNaN(d) ? string.Empty : DateTime.FromOADate(d).ToShortDateString();
			}
			return base.Format(value);
		}

		public override object Parse(string text, Type targetType)
		{
			string t = (text ?? string.Empty).Trim();
			if (targetType == typeof(double) || targetType == typeof(float))
			{
				if (t.Length == 0) return 0.0;
				DateTime date;
				if (DateTime.TryParse(t, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)) return date.ToOADate();
				return double.Parse(t, NumberStyles.Float, CultureInfo.CurrentCulture);
			}
			if (targetType == typeof(DateTime) || targetType == null || targetType == typeof(object))
			{
				if (t.Length == 0) return null;
				return DateTime.Parse(t, CultureInfo.CurrentCulture);
			}
			return base.Parse(text, targetType);
		}
	}
}

namespace Syrofen.Support.User
{
	public interface IMessageHandler
	{
	}

	public interface IProgressIndicator
	{
		void Start(string text, int max);
		void Step(string text);
		void Done();
	}

	public delegate IProgressIndicator ProgressIndicatorDelegate();
}
