/*
 * Holds one parameter definition, built either from a split text record (name, id, class, type,
 * min, max, optional description and enum list) or as a default 16-bit entry for a bare id;
 * instances sort by name and print raw values as signed when the range allows negatives.
 */
using System;
namespace DMCSnapi
{
	/// <summary>
	/// This class defines the valid values for a number of parameters.
	/// </summary>
	public class ParamDefs : IComparable
	{
		public string Name { get; }
		public int Id { get; }
		public paramClasses Class { get; }
		public paramTypes Type { get; }
		public string Descr { get; }
		public string Enums { get; }
		public int MinValue { get; }
		public int MaxValue { get; }

        public ParamDefs(string[] items)
		{
			if (items == null)
				return;
			// A leading PARAM_ prefix is dropped case-insensitively, so PARAM_Foo is stored as
			// Foo; this also rewrites the caller's array.
			if (items[0].StartsWith("PARAM_", StringComparison.OrdinalIgnoreCase))
				items[0] = items[0].Substring(6);
			Name = items[0].Trim();
			Id = short.Parse(items[1]);
			Class = (paramClasses)Enum.Parse(typeof(paramClasses), items[2]);
			Type = (paramTypes)Enum.Parse(typeof(paramTypes), items[3]);
			MinValue = int.Parse(items[4]);
			MaxValue = int.Parse(items[5]);
			Descr = string.Empty;
			Enums = string.Empty;
			if (items.Length > 6)
				Descr = items[6].Trim();
			if (items.Length > 7)
				Enums = items[7].Trim();
		}

		/// <summary>
		/// Stands in for an id with no parsed record, covering the full 0..0xFFFF word range.
		/// </summary>
		public ParamDefs(int id)
		{
			Name = id.ToString();
			Id = id;
			Class = paramClasses.PCT_CODETYPE;
			Type = paramTypes.PVT_WORD;
			MinValue = 0;
			MaxValue = 0xFFFF;
			Descr = string.Empty;
			Enums = string.Empty;
		}

		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;
			ParamDefs param = obj as ParamDefs;
			return string.Compare(Name, param.Name);
		}

		public string ToString(int val)
		{
			// A negative minimum makes the raw value signed: for PVT_BYTE, 255 prints as -1;
			// otherwise 65535 prints as -1.
			if (MinValue < 0 && Type != paramTypes.PVT_BIT)
			{
				if (Type == paramTypes.PVT_BYTE)
					return Convert.ToString((sbyte)val);
				else
					return Convert.ToString((short)val);
			}
			return Convert.ToString(val);
		}

		public enum paramClasses : int
		{
			PCT_CODETYPE = 0,
			PCT_CODELEN,
			PCT_CODEOPT,
			PCT_IMAGING,
			PCT_MISC,
			PCT_DCSYMBOL
		}

		public enum paramTypes : int
		{
			PVT_BIT = 0,
			PVT_BYTE,
			PVT_WORD,
			PVT_STRING
		}
	}
}
