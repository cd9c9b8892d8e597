/*
 * Answers whether a field is mandatory, using a lookup loaded lazily from the FILE_MANDATORY file
 * and kept in a static field.
 */
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
	public class MandatoryMappingService
	{
		static IDictionary<string, string> dictionary = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Init()
		{
			if (dictionary == null)
			{
				dictionary = PropertyUtil.ReadDictionaryFile(PropertyUtil.FILE_MANDATORY);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsMandatory(string entity, string fld)
		{
			if (dictionary == null)
			{
				Init();
			}

			if (dictionary.ContainsKey(entity))
			{
				return dictionary[entity].IndexOf("|" + fld + "|") > -1;
			}

			// An entity missing from the file has no mandatory fields. A listed field must appear
			// in the entry as "|fld|".
			return false;
		}
	}
}
