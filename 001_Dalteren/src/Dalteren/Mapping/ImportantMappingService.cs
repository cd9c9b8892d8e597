/*
 * Answers whether a field of an entity is important, using a dictionary read once from the
 * FILE_IMPORTANT file and kept in a static field.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
	public class ImportantMappingService
	{
		static IDictionary<string, string> dictionary = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Init()
		{
			if (dictionary == null)
			{
				dictionary = PropertyUtil.ReadDictionaryFile(PropertyUtil.FILE_IMPORTANT);
			}
		}

		/// <summary>
		/// For importance
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsImportant(string entity, string fld)
		{
			if (dictionary == null)
			{
				Init();
			}

			// Field names in each entry must be wrapped in pipes, as in "|Name|Memo|". An entity
			// absent from the file treats every field as important.
			if (dictionary.ContainsKey(entity))
			{
				return dictionary[entity].IndexOf("|" + fld + "|") > -1;
			}

			return true;
		}
	}
}
