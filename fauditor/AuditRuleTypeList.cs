/*
 * Three static lookup tables are filled once by the static constructor when AuditRuleTypeList is
 * first used: column-check rule types, their comparison subtypes, and named regular-expression
 * patterns for known value formats. Entries are added in a fixed order, so the lists keep that
 * order. Both item classes return their display text from ToString, so anything that shows the
 * object as text shows the description.
 */
using System.Collections.Generic;

namespace fauditor
{
	/// <summary>
	/// Each constructor sets only one of type or subtype. The other field keeps its enum default,
	/// so which field is meaningful depends on the list the item came from.
	/// </summary>
	public class AuditRuleTypeItem {
		public	string		Description;
		public	AuditRuleType	type;
		public	AuditRuleSubtype	subtype;

		public AuditRuleTypeItem(string descr, AuditRuleType type) {
			this.type = type;
			Description = descr;
		}

		public AuditRuleTypeItem(string descr, AuditRuleSubtype subtype) {
			this.subtype = subtype;
			Description = descr;
		}

		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// Name has no storage of its own and reads and writes the public Description field.
		/// Setting either one changes what ToString returns.
		/// </summary>
		public string Name {
			get {
				return Description;
			}
			set {
				Description = value;
			}
		}
	}
	/// <summary>
	/// The pattern is kept as plain text and is not compiled or checked here, so a bad pattern only
	/// fails when some caller builds a Regex from it.
	/// </summary>
	public class KnownValue {
		public KnownValue(string name, string pattern) {
			Name = name;
			Pattern = pattern;
		}
		public override string ToString() {
			return Name;
		}

		public string	Name {
			get;
			set;
		}
		public string Pattern {
			get;
			set;
		}
	}

	public class AuditRuleTypeList {
		/// <summary>
		/// These fields are public, static and writable, so every user shares the same instances,
		/// and any change made to them is visible everywhere.
		/// </summary>
		public static List<AuditRuleTypeItem>	list;
		public static List<AuditRuleTypeItem>	sublist;
		public static List<KnownValue>	typelist;

		static AuditRuleTypeList() {
			list = new List<AuditRuleTypeItem>();
			sublist = new List<AuditRuleTypeItem>();
			typelist = new List<KnownValue>();
			
			list.Add(new AuditRuleTypeItem("Do not check column values", AuditRuleType.ART_NONE));
			list.Add(new AuditRuleTypeItem("Value must be a number", AuditRuleType.ART_IS_NUMBER));
			list.Add(new AuditRuleTypeItem("Value must be not empty", AuditRuleType.ART_NOT_EMPTY));
			list.Add(new AuditRuleTypeItem("Value must be a date", AuditRuleType.ART_IS_DATE));
			list.Add(new AuditRuleTypeItem("Value must be a time", AuditRuleType.ART_IS_TIME));
			list.Add(new AuditRuleTypeItem("Value must be from the list", AuditRuleType.ART_FROM_LIST));
			list.Add(new AuditRuleTypeItem("Value must match with regular expression", AuditRuleType.ART_REGEXP));
			list.Add(new AuditRuleTypeItem("Check for known format: URL, ZIP, SSN, etc", AuditRuleType.ART_USEFUL));

			// These entries use the subtype constructor, so their type field stays at the enum
			// default.
			sublist.Add(new AuditRuleTypeItem("Any value", AuditRuleSubtype.ARS_NONE));
			sublist.Add(new AuditRuleTypeItem("Must be >= specified value", AuditRuleSubtype.ART_IS_VALUE_GE));
			sublist.Add(new AuditRuleTypeItem("Must be <= specified value", AuditRuleSubtype.ART_IS_VALUE_LE));
			sublist.Add(new AuditRuleTypeItem("Must be in range", AuditRuleSubtype.ART_IS_IN_RANGE));
			sublist.Add(new AuditRuleTypeItem("Must be >= another column", AuditRuleSubtype.ART_IS_COL_GE));
			sublist.Add(new AuditRuleTypeItem("Must be <= another column", AuditRuleSubtype.ART_IS_COL_LE));

			// The address pattern lacks ^ and $ anchors, so it can match a substring inside a
			// longer value.
			typelist.Add(new KnownValue("Addrress (street and home)", @"\d{1,3}.?\d{0,3}\s[a-zA-Z]{2,30}\s[a-zA-Z]{2,15}"));
			typelist.Add(new KnownValue("HEX number", @"^[0-9A-Fa-f]+$"));
			typelist.Add(new KnownValue("E-mail", @"^[0-9a-zA-Z_\.]+@([0-9a-zA-Z_\-]+?\.){1,2}[a-zA-Z]{2,4}$"));
			typelist.Add(new KnownValue("First Name", @"^[A-Z][a-z]+$"));
			typelist.Add(new KnownValue("Full Name", @"^^[A-Z][a-z]+ [A-Z][A-Za-z']+$"));
			typelist.Add(new KnownValue("IP address", @"^(?:(?:25[0-5]|2[0-4]\d|[01]\d\d|\d?\d)(?(?=\.?\d)\.)){4}$"));
			typelist.Add(new KnownValue("Last Name", @"^[A-Z][A-Za-z']+$"));
			// The optional area code is either "(555)" with an optional space or "555" with an
			// optional hyphen. It is followed by three digits, an optional hyphen and four digits,
			// so both "(555) 123-4567" and "5551234567" match.
			typelist.Add(new KnownValue("Phone (3+7 format)", @"^((\(\d{3}\) ?)|(\d{3}(-)?))?\d{3}(-)?\d{4}$"));
			typelist.Add(new KnownValue("URL (http only)", @"^http\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(/\S*)?$"));
			// Each branch of the alternation is anchored on its own. "12345" matches the first
			// branch and "12345-6789" matches the second.
			typelist.Add(new KnownValue("ZIP code (USA)", @"^\d{5}$|^\d{5}-\d{4}$"));
			typelist.Add(new KnownValue("ZIP code (Canada)", @"^[a-zA-Z][0-9][a-zA-Z]\s?[0-9][a-zA-Z][0-9]$"));
		}
	}
}
