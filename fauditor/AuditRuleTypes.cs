using System.Xml.Serialization;

namespace fauditor
{
	/// <summary>
	/// The rule types used when checking column values.
	/// </summary>
	public enum	AuditRuleType { ART_NONE, ART_IS_NUMBER, ART_NOT_EMPTY, ART_IS_DATE, ART_IS_TIME, ART_FROM_LIST, ART_REGEXP, ART_USEFUL };
	/// <summary>
	/// The rule subtypes that add comparisons to a rule.
	/// </summary>
	public enum AuditRuleSubtype {  ARS_NONE, ART_IS_VALUE_GE, ART_IS_VALUE_LE, ART_IS_IN_RANGE, ART_IS_COL_GE, ART_IS_COL_LE };


	}
