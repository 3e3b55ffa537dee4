// Stand-in for the host application's framework: the project's numeric presentation (formatter per name).
// Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;
using Syrofen.Support.Units;

namespace Syrofen.Framework.Manager
{
	public class NumericPresentationManager
	{
		private const int DefaultDecimals = 2;

		private readonly Dictionary<string, NumericFormatter> m_formatters =
			new Dictionary<string, NumericFormatter>(StringComparer.OrdinalIgnoreCase);

		// The host's standard formatters of the results the product scales (unit label, decimals).
		public NumericPresentationManager()
		{
			Register("breakrate", new NumericFormatter("breaks/1000 ft/year", 3));
			Register("percent", new NumericFormatter("%", 1));
			Register("velocity", new NumericFormatter("m/s", 2));
			Register("headlossgradient", new NumericFormatter("m/m", 4));
			Register("diameter", new NumericFormatter("mm", 1));
			Register("length", new NumericFormatter("m", 2));
		}

		// The formatter registered under the name; an unknown name gets a default formatter (2 decimals, no unit)
		// that is kept for later look-ups.
		public NumericFormatter this[string formatterName]
		{
			get
			{
				string key = formatterName ?? string.Empty;
				NumericFormatter formatter;
				if (!m_formatters.TryGetValue(key, out formatter))
				{
					formatter = new NumericFormatter(string.Empty, DefaultDecimals);
					m_formatters.Add(key, formatter);
				}
				return formatter;
			}
		}

		public void Register(string name, NumericFormatter formatter)
		{
			m_formatters[name ?? string.Empty] = formatter;
		}
	}
}
