/*
 * Plain data classes carrying a mandatory-fields string and dependent-field entries, each with
 * dependent, source and message text.
 */
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace Dalteren.Mapping
{
	public class MappingValidation
	{
		public string MandtoryFields { get; set; }
		public List<DependentField> DependentFields { get; set; }
	}

	public class DependentField
	{
		public string Dependent { get; set; }
		public string Source { get; set; }
		public string Message { get; set; }
	}
}
