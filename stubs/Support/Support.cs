// Stand-in for the host application's framework: Syrofen.Support.Support (fields, id collections, text and art managers, small helpers). Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Syrofen.Support
{
	internal static class NamespacePlaceholder { }
}

namespace Syrofen.Support.Extensions
{
	internal static class NamespacePlaceholder { }
}

namespace Syrofen.Support.Support
{
	public interface IField
	{
		object GetValue(int id);
		IDictionary GetValues(HmIDCollection ids);
		IDictionary GetValues();
		int Id { get; }
		string Label { get; set; }
		string Name { get; }
		string Notes { get; set; }
		string Category { get; set; }
		FieldDataType FieldDataType { get; }
	}

	public interface IEditField : IField
	{
		object DefaultValue { get; }
		void SetValue(int id, object value);
		void SetValues(SetValuesOperation operation, object value);
	}

	public enum FieldDataType
	{
		NOT_SUPPORTED = 0,
		Boolean,
		Date,
		DateTime,
		Double,
		Float,
		General,
		Int32,
		Int64,
		String,
		Collection,
		dataDouble = Double,
		dataDateTime = DateTime,
		TXT = String,
		IsText = String,
		IsNumeric = Double,
	}

	/// <summary>How IEditField.SetValues applies its value (the stand-in writes it to every element).</summary>
	public enum SetValuesOperation
	{
	}

	public class HmIDCollection : List<int>, IDisposable
	{
		public HmIDCollection() { }
		public HmIDCollection(int capacity) : base(capacity) { }
		public HmIDCollection(IEnumerable<int> ids) : base(ids) { }

		public void Dispose()
		{
			Clear();
		}
	}

	public class HmIDToObjectHashtable : Hashtable
	{
	}

	public class TextManager
	{
		private static readonly TextManager s_current = new TextManager();
		private readonly List<ResourceManager> m_tables = new List<ResourceManager>();

		public static TextManager Current
		{
			get { return s_current; }
		}

		public void Register(ResourceManager table)
		{
			if (table != null && !m_tables.Contains(table)) m_tables.Insert(0, table);
		}

		public string this[string key]
		{
			get { return Lookup(key) ?? key; }
		}

		public string this[string key, params object[] args]
		{
			get
			{
				string text = Lookup(key);
				if (text == null) return key;
				return (args == null || args.Length == 0) ? text : string.Format(CultureInfo.CurrentCulture, text, args);
			}
		}

		private string Lookup(string key)
		{
			if (key == null) return null;
			foreach (ResourceManager rm in m_tables)
			{
				string text = null;
				try { text = rm.GetString(key, CultureInfo.CurrentUICulture); }
				catch (MissingManifestResourceException) { text = null; }
				if (text != null) return text;
			}
			return null;
		}
	}

	public enum DictionaryEntryExStringType
	{
		NameValuePair,
		LiteralValue,
	}

	public class DictionaryEntryEx
	{
		public DictionaryEntryEx(object key, object value) : this(key, value, DictionaryEntryExStringType.LiteralValue) { }

		public DictionaryEntryEx(object key, object value, DictionaryEntryExStringType type)
		{
			Key = key;
			Value = value;
		}

		public object Key { get; set; }
		public object Value { get; set; }

		public override string ToString()
		{
			return Key == null ? string.Empty : Key.ToString();
		}
	}

	public class StringKeyDictionaryEntryExComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			string a = x == null ? string.Empty : x.ToString();
			string b = y == null ? string.Empty : y.ToString();
			return string.Compare(a, b, StringComparison.CurrentCulture);
		}
	}

	public interface INamable
	{
		string Name { get; }
	}

	public class GraphicResourceManager
	{
		private static readonly GraphicResourceManager s_current = new GraphicResourceManager();
		private readonly Dictionary<string, Icon> m_icons = new Dictionary<string, Icon>(StringComparer.OrdinalIgnoreCase);

		public static GraphicResourceManager Current
		{
			get { return s_current; }
		}

		/// <summary>The art of the host is not available: every key gets a placeholder icon showing its first two letters, 32x32 for keys ending in "32", else 16x16.</summary>
		public Icon this[string key]
		{
			get
			{
				string name = key ?? string.Empty;
				Icon icon;
				if (!m_icons.TryGetValue(name, out icon))
				{
					icon = PlaceholderIcon(name.EndsWith("32", StringComparison.Ordinal) ? 32 : 16, name);
					m_icons[name] = icon;
				}
				return icon;
			}
		}

		private static Icon PlaceholderIcon(int size, string name)
		{
			Bitmap glyph = new Bitmap(size, size);
			using (Graphics g = Graphics.FromImage(glyph))
			using (Font font = new Font(FontFamily.GenericSansSerif, size * 0.6f, FontStyle.Regular, GraphicsUnit.Pixel))
			{
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
				string text = name.Length == 0 ? string.Empty : char.ToUpperInvariant(name[0]) + name.Substring(1, Math.Min(1, name.Length - 1));
				StringFormat centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
				g.DrawString(text, font, Brushes.Black, new RectangleF(-2, 0, size + 4, size), centered);
			}
			int maskRow = ((size + 31) / 32) * 4;
			int imageBytes = 40 + size * size * 4 + maskRow * size;
			MemoryStream stream = new MemoryStream();
			BinaryWriter w = new BinaryWriter(stream);
			w.Write((short)0); w.Write((short)1); w.Write((short)1);              // ICONDIR
			w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
			w.Write((short)1); w.Write((short)32); w.Write(imageBytes); w.Write(22); // ICONDIRENTRY
			w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)32);
			w.Write(0); w.Write(size * size * 4 + maskRow * size); w.Write(0); w.Write(0); w.Write(0); w.Write(0); // BITMAPINFOHEADER
			byte[] mask = new byte[maskRow * size];
			for (int y = size - 1, row = 0; y >= 0; y--, row++)                  // bottom-up BGRA pixels, AND mask
				for (int x = 0; x < size; x++)
				{
					Color c = glyph.GetPixel(x, y);
					w.Write(c.B); w.Write(c.G); w.Write(c.R); w.Write(c.A);
					if (c.A == 0) mask[row * maskRow + x / 8] |= (byte)(0x80 >> (x % 8));
				}
			w.Write(mask);
			w.Flush();
			glyph.Dispose();
			stream.Position = 0;
			return new Icon(stream);
		}
	}

	public static class TestUnitPermission
	{
		private static bool s_running;

		public static bool IsTestUnitRunning()
		{
			return s_running;
		}

		/// <summary>Only tests call this.</summary>
		public static void SetTestUnitRunning(bool running)
		{
			s_running = running;
		}
	}

	public static class ProjectProperties
	{
		public static string DefaultAppFilesDir
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
	}
}
