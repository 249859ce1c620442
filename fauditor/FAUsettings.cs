/*
 * These are user-scoped settings built on C3Settings. Each property reads and writes an entry
 * named after itself through the base indexer and casts the stored object back to its declared
 * type. Defaults come from the attributes: ShowAllData is false, RepShowDetails, RepShowTotals and
 * UseKnownNames are true, and both format strings are empty.
 */
using common3;

namespace fauditor
{
    public class FAUsettings : C3Settings
    {
        /// <summary>
        /// The indexer key is the same text as the property name. If the property is renamed, the
        /// key has to change with it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool ShowAllData {
            get {
                // An explicit cast from the stored object is used, so a stored value that is not a
                // bool throws on read instead of being converted.
                return ((bool)(this["ShowAllData"]));
            }
            set {
                this["ShowAllData"] = value;
            }
        }

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool RepShowDetails {
			get {
				return ((bool)(this["RepShowDetails"]));
			}
			set {
				this["RepShowDetails"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool RepShowTotals {
			get {
				return ((bool)(this["RepShowTotals"]));
			}
			set {
				this["RepShowTotals"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool UseKnownNames {
			get {
				return ((bool)(this["UseKnownNames"]));
			}
			set {
				this["UseKnownNames"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string defDateFormat {
			get {
				return ((string)(this["defDateFormat"]));
			}
			set {
				this["defDateFormat"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string defTimeFormat {
			get {
				return ((string)(this["defTimeFormat"]));
			}
			set {
				this["defTimeFormat"] = value;
			}
		}
    }
}
