/*
 * Names three mapping layouts; MULTI_LINE is 0 and therefore the default value.
 */
namespace Dalteren.Mapping {
	public enum MappingType {
		MULTI_LINE,
		MULTI_LINE_MULTI_COLUMN,
		CUSTOM
	}
}
