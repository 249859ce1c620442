/*
 * Holds one column's validation rule and checks that column in each data row. The rule's settings
 * sit in public fields, and the XmlIgnore-marked properties wrap them with change notices and
 * Visibility values for editing. A run calls Initialize first, then Validate once per row with the
 * row's cells. Validate checks uniqueness, then the rule type, and for numbers, dates and times
 * passes on to ValidateSubType and CompareValues for bound checks. Each outcome line goes through
 * AddToReport, either into the caller's StringBuilder or into the shared project's html table, in
 * the format the static project reports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows;

namespace fauditor
{
	public class AuditRule: INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by every rule; it must be set before any report output, since that output reads
		/// the report format, column names and the html builder from it.
		/// </summary>
		public static FAUproject proj;

		private static string _DateFormat;		
		/// <summary>
		/// Turns the project's mask into a .NET pattern, e.g. "DD/MM/YYYY" becomes "dd/MM/yyyy"; MM
		/// is left alone because it already means month in .NET.
		/// </summary>
		public static string DateFormat		// Date mask for .NET
		{
			get { return _DateFormat; }
			set { ODateFormat = value; _DateFormat = value.Replace("DD", "dd").Replace("YYYY", "yyyy").Replace("YY", "yy"); }			
		}

		private static string _TimeFormat;		
		/// <summary>
		/// Example: "HH:MM:SS PM" has PM after the start, so HH becomes hh, giving "hh:mm:ss tt";
		/// without PM, HH stays 24-hour. "timezone" is replaced by "zzzzzz".
		/// </summary>
		public static string TimeFormat			// Time mask for .NET
		{
			get { return _TimeFormat; }
			set {
				OTimeFormat = value;
				if (value.IndexOf("PM") > 0) value = value.Replace("HH", "hh");
				_TimeFormat = value.Replace("MM", "mm").Replace("SS", "ss").Replace("PM", "tt").Replace("timezone", "zzzzzz"); }		
		}
		/// <summary>
		/// The masks as the user typed them, kept only for error messages.
		/// </summary>
		private static string ODateFormat;		// Original FAU date mask
		private static string OTimeFormat;		// Original FAU time mask

		/// <summary>
		/// ex, exK and listP are built on first use in Validate and cleared by Initialize, so edits
		/// to the pattern or list take effect on the next run.
		/// </summary>
		private Regex ex;
		private Regex exK;
		private string[] listP;
		/// <summary>
		/// Maps a value's CRC32 to the first row it was seen in; it exists only after Initialize
		/// runs with bUnique set.
		/// </summary>
		private Dictionary<uint, long> isUnique;
		private bool UseColors = true;

		public AuditRule()
		{
			type = AuditRuleType.ART_NONE;
			subtype = AuditRuleSubtype.ARS_NONE;
		}

		/// <summary>
		/// Guesses a rule from the column name; the first match in the chain wins.
		/// </summary>
		public AuditRule(string ColName)			// for automatic creation of rules for a new project
		{
			Name = ColName;
			type = AuditRuleType.ART_NONE;
			subtype = AuditRuleSubtype.ARS_NONE;

			// Matching is on the lower-cased name. For example, "Home Phone" holds "phone" and
			// gets the Phone rule. Zip and "ip" must match the whole name, while the other checks
			// only need the text to appear somewhere in it.
			string ncol = Name.ToLower();
			if (ncol.IndexOf("e-mail") >= 0 || ncol.IndexOf("email") >= 0 || ncol.IndexOf("e_mail") >= 0)
			{
				type = AuditRuleType.ART_USEFUL;
				sValue1 = AuditRuleTypeList.typelist[2].Name;			// E-Mail
			}
			else
				if (ncol.IndexOf("firstname") >= 0 || ncol.IndexOf("first name") >= 0 || ncol.IndexOf("first_name") >= 0 || ncol.IndexOf("first-name") >= 0)
				{
					type = AuditRuleType.ART_USEFUL;
					sValue1 = AuditRuleTypeList.typelist[3].Name;			// First Name
				}
				else
					if (ncol.IndexOf("lastname") >= 0 || ncol.IndexOf("last name") >= 0 || ncol.IndexOf("last_name") >= 0 || ncol.IndexOf("last-name") >= 0)
					{
						type = AuditRuleType.ART_USEFUL;
						sValue1 = AuditRuleTypeList.typelist[6].Name;			// Last Name
					}
					else
						if (ncol.IndexOf("phone") >= 0)
						{
							type = AuditRuleType.ART_USEFUL;
							sValue1 = AuditRuleTypeList.typelist[7].Name;			// Phone
						}
						else
							if (ncol == "zip" || ncol == "zipcode" || ncol == "zip code" || ncol == "zip-code" || ncol == "zip_code" )
							{
								type = AuditRuleType.ART_USEFUL;
								sValue1 = AuditRuleTypeList.typelist[9].Name;			// Zip code
							}
							else
								if (ncol == "ip" || ncol.IndexOf("ip address") >= 0 || ncol.IndexOf("ip-address") >= 0 || ncol.IndexOf("ip_address") >= 0)
								{
									type = AuditRuleType.ART_USEFUL;
									sValue1 = AuditRuleTypeList.typelist[5].Name;			// IP
								}
								else
									if (ncol.IndexOf("url") >= 0 || ncol.IndexOf("website") >= 0 || ncol.IndexOf("web site") >= 0 || ncol.IndexOf("web-site") >= 0 || ncol.IndexOf("web_site") >= 0)
									{
										type = AuditRuleType.ART_USEFUL;
										sValue1 = AuditRuleTypeList.typelist[8].Name;			// URL
									}

		}

		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged!=null)
				PropertyChanged(this, e);
		}

		/// <summary>
		/// Gives the bound part of Description. For column subtypes it shows linked + 1, so column
		/// 0 reads as "column #1".
		/// </summary>
		private string SubTypeDescription()
		{
			switch (subtype)
			{
				case AuditRuleSubtype.ART_IS_IN_RANGE: return String.Format(" between {0} and {1}", Value1, Value2);
				case AuditRuleSubtype.ART_IS_VALUE_GE: return String.Format(" greater or equal than {0}", Value1);
				case AuditRuleSubtype.ART_IS_VALUE_LE: return String.Format(" less or equal  than {0}", Value1);
				case AuditRuleSubtype.ART_IS_COL_GE: return String.Format(" greater or equal than column #{0}", linked + 1);
				case AuditRuleSubtype.ART_IS_COL_LE: return String.Format(" less or equal than column #{0}", linked + 1);
			}
			return "";
		}

		/// <summary>
		/// Builds the sentence the editor shows. For example, a unique number with a 1 to 5 range
		/// reads "Value must be unique number between 1 and 5".
		/// </summary>
		public string Description()
		{
			string body = "";
			string asUnique = bUnique ? " unique value" : "";

			switch (type)
			{
				case AuditRuleType.ART_FROM_LIST: body = String.Format("be{1} from the list '{0}'", sList, asUnique); break;
				case AuditRuleType.ART_NOT_EMPTY: body = "be not empty" + asUnique; break;
				case AuditRuleType.ART_IS_NUMBER: body = String.Format("be {1} number{0}", SubTypeDescription(), bUnique ? "unique" : "a"); break;
				case AuditRuleType.ART_IS_DATE: body = String.Format("be {1} date{0}", SubTypeDescription(), bUnique ? "unique" : "a"); break;
				case AuditRuleType.ART_IS_TIME: body = String.Format("be {1} time{0}", SubTypeDescription(), bUnique ? "unique" : "a"); break;
				case AuditRuleType.ART_REGEXP: body = String.Format("{1}match with regilar expression '{0}'", sValue1, bUnique ? "be unique value that " : ""); break;
				case AuditRuleType.ART_USEFUL: body = String.Format(" be {1}{0}", sValue1, bUnique ? "unique " : ""); break;
				default: return "Do not check this column";
			}
			return "Value must " + body;
		}

		/// <summary>
		/// When set, AddToReport and RowErrorToReport write nothing, but Validate still returns
		/// false on errors.
		/// </summary>
		public static bool bNoDetails = false;	// no details in report in particular case

		/// <summary>
		/// Must run before each pass over the data, and after Unique changes. Otherwise Validate
		/// can run with bUnique set and no dictionary.
		/// </summary>
		public void Initialize(bool AllData)									// all Data in report?
		{
			ex = exK = null;
			listP = null;
			ShowAllData = AllData;

			if (bUnique)
			{
				if (isUnique != null)
					isUnique.Clear();
				else
					isUnique = new Dictionary<uint, long>();
			}
		}

		/// <summary>
		/// Validate data value according the rule
		/// </summary>
		/// <param name="values">array of values, which contains values of particular rows</param>
		/// <param name="row">row number from begining of the file (first row is 1)</param>
		/// <param name="col">column number, which this rule must be interprited to</param>
		/// <param name="rep">returned text of error description</param>
		/// <returns>true - if value OK, false - if error</returns>
		public bool Validate(string[] values, long row, int col, ref StringBuilder rep)
		{
			// The report builder, row and column are kept in fields so that AddToReport and
			// ValidateSubType can reach them without passing them on.
			report= rep;
			iRow = row;
			iCol = col;

			string value = values[iCol];
			// Uniqueness is checked before the type. A repeat fails at once. A first occurrence is
			// recorded even if the type check below then fails it. Values are keyed by checksum,
			// so values with the same checksum count as repeats.
			if (bUnique)
			{
				uint crc_value = common3.C3Globals.TextCRC32(value);
				if (!isUnique.ContainsKey(crc_value))
					isUnique.Add(crc_value, row);
				else
				{
					return AddErrorToReport(String.Format("'{0}' is not unique. Same value found in row #{1}", value, isUnique[crc_value]));
				}
			}

			switch (type)
			{
				case AuditRuleType.ART_IS_NUMBER:
					// The parsed number is kept in dVal, which CompareValues reads for the bound
					// checks.
					if (double.TryParse(value, out dVal))
						return ValidateSubType(values);
                    return AddErrorToReport(String.Format("'{0}' is not a number", value));
				case AuditRuleType.ART_NOT_EMPTY:
					if (value.Length>0)
					{
						if (ShowAllData)
							AddInfoToReport(String.Format("'{0}' is not empty", value));
						return true;
					}
					return AddErrorToReport("Value is empty");
				case AuditRuleType.ART_IS_DATE:
					DateTime dt;
					// Exact parse against the converted mask in the invariant culture. For
					// example, with "dd/MM/yyyy", "5/01/2020" fails because dd needs two digits.
					if (DateTime.TryParseExact(value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
						return ValidateSubType(values);
					return AddErrorToReport(String.Format("'{0}' is not a date, '{1}' format expected", value, ODateFormat));
				case AuditRuleType.ART_IS_TIME:
					if (DateTime.TryParseExact(value, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
						return ValidateSubType(values);
					return AddErrorToReport(String.Format("'{0}' is not a time, '{1}' format expected", value, OTimeFormat));

				case AuditRuleType.ART_FROM_LIST:
					// The list is split on commas with no trimming and compared case-sensitively.
					// So in "A, B" the second entry is " B", and the value "B" fails.
					if (listP == null)
                        listP = sList.Split(',');
					foreach(string sval in listP)
					{
						if (sval == value)
						{
							if (ShowAllData)
								AddInfoToReport(String.Format("'{0}' is in list '{1}'", value, sList));
							return true;
						}
					}
					return AddErrorToReport(String.Format("'{0}' not in list '{1}'", value, sList));

				case AuditRuleType.ART_REGEXP:
					// IsMatch succeeds on a match anywhere in the value unless the pattern is
					// anchored.
					if (ex == null)
						ex = new Regex(sValue1);
					if (ex.IsMatch(value))
					{
						if (ShowAllData)
							AddInfoToReport(String.Format("'{0}' matched with '{1}'", value, sValue1));
						return true;
					}
					return AddErrorToReport(String.Format("'{0}' does not match expression '{1}'", value, sValue1));

				case AuditRuleType.ART_USEFUL:
					// Looks up the known pattern by its name in sValue1. If no name matches, the
					// switch breaks and the value passes.
					foreach(KnownValue known in AuditRuleTypeList.typelist)
					{
						if(sValue1 == known.Name)
						{
							if (exK == null)
								exK = new Regex(known.Pattern);
							if (exK.IsMatch(value))
							{
								if (ShowAllData)
									AddInfoToReport(String.Format("'{0}' is {1}", value, sValue1));
								return true;
							}
							return AddErrorToReport(String.Format("'{0}' is not a {1} [{2}]", value, sValue1, known.Pattern));
						}
					}
					break;
			}
			// ART_NONE, and any type not handled above, accepts every value.
			return true;
		}

		/// <summary>
		/// Both helpers return false from AddToReport. Error paths return that as Validate's
		/// result, and info paths ignore it.
		/// </summary>
		private bool AddInfoToReport(string info) { return AddToReport(info, false); }
		private bool AddErrorToReport(string err) { return AddToReport(err, true); }

		/// <summary>
		/// Writes a row-level message with an empty column cell. The text format simply leaves the
		/// column out.
		/// </summary>
		public void RowErrorToReport(long iRow, string text, ref StringBuilder rep)
		{
			report = rep;
			if (bNoDetails)
				return;

			// The HTML colour depends on ShowAllData from the last Initialize, and this message is
			// always red.
			switch (proj.GetReportFormat())
			{
				case FAUproject.ReportFormats.RF_TEXT: report.AppendFormat("Data Error, Row={0} : {2}\r\n",
					iRow, "", text); break;
				case FAUproject.ReportFormats.RF_EXCEL: report.AppendFormat("{0}\t{1}\t{2}\r\n",
					iRow, "", text); break;
				case FAUproject.ReportFormats.RF_HTML:
					proj.html.TableRowBegin(false, "");
					proj.html.TableElem(iRow.ToString());
					proj.html.TableElem("&nbsp;");
					if (ShowAllData && UseColors)
						proj.html.TableElem(String.Format("<font color=\"red\">{0}</font>", WebUtility.HtmlEncode(text)));
					else
						proj.html.TableElem(WebUtility.HtmlEncode(text));
					proj.html.TableRowEnd();
					break;
			}
		}

		/// <summary>
		/// Always returns false, so error paths can end with "return AddErrorToReport(...)".
		/// </summary>
		private bool AddToReport(string errorText, bool isError)
		{
			if (bNoDetails)
				return false;

			// Takes the column from iCol, which Validate set on this rule's latest call.
			string iCName = proj.ColumnName(iCol);
			switch (proj.GetReportFormat())
			{
				case FAUproject.ReportFormats.RF_TEXT: report.AppendFormat("Data Error, Row={0}, Column='{1}': {2}\r\n", 
					iRow, iCName, errorText); break;
				case FAUproject.ReportFormats.RF_EXCEL: report.AppendFormat("{0}\t{1}\t{2}\r\n",
					iRow, iCName, errorText); break;
				case FAUproject.ReportFormats.RF_HTML:
					proj.html.TableRowBegin(false, "");
					proj.html.TableElem(iRow.ToString());
					proj.html.TableElem(WebUtility.HtmlEncode(iCName));
					// Red marks errors and green marks info lines, but only when all data is
					// shown.
					if (ShowAllData && UseColors)
						proj.html.TableElem(String.Format("<font color={1}>{0}</font>", WebUtility.HtmlEncode(errorText), isError? "red":"green"));
					else
						proj.html.TableElem(WebUtility.HtmlEncode(errorText));
					proj.html.TableRowEnd();
					break;
			}

			return false;
		}

		/// <summary>
		/// Returns true when the value lies strictly beyond the bound in the given direction, so a
		/// value equal to the bound passes. second selects the Value2 bound, and a given bound (the
		/// linked cell) takes the place of both. Numbers compare dVal with the bound as Value1 and
		/// Value2 show it.
		/// </summary>
		private bool CompareValues(string value, bool greater, bool second, string bound = null)
		{
			// Picks the stored bound in the same way Value1 and Value2 show it. A nonzero double
			// wins; otherwise the whole-number field is used. For example, Value1 "10" is stored
			// as longValue 10 with dValue 0.
			double svalue = second ? (dValue2 != 0 ? dValue2 : longValue2) : (dValue != 0 ? dValue : longValue);
			// If the bound text is not a number, TryParse sets svalue to 0, so a non-numeric
			// linked cell compares as 0.
			if (bound != null)
				double.TryParse(bound, out svalue);

			switch (type)
			{
				case AuditRuleType.ART_IS_NUMBER:
					if (greater)
						return dVal > svalue;
					return dVal < svalue;
				case AuditRuleType.ART_IS_DATE:
					DateTime dt0, dt;
					// A failed parse leaves the bound or value at DateTime.MinValue, and the
					// comparison still runs.
					DateTime.TryParseExact(bound ?? (second?sValue2:sValue1), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt0);
					DateTime.TryParseExact(value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);

					if (greater)
						return dt > dt0;
					return dt < dt0;

				case AuditRuleType.ART_IS_TIME:
					DateTime dt1, tm;
					DateTime.TryParseExact(bound ?? (second?sValue2:sValue1), TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt1);
					DateTime.TryParseExact(value, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out tm);

					if (greater)
						return tm > dt1;
					return tm < dt1;
				default:
					return false;
			}
		}

		/// <summary>
		/// Each case asks CompareValues whether the value lies past its bound. For example, GE with
		/// Value1 10 and a value of 9.5 gives 9.5 &lt; 10, which is an error, while exactly 10
		/// passes.
		/// </summary>
		private bool ValidateSubType(string[] values)
		{
			string value = values[iCol];

			switch(subtype)
			{
				case AuditRuleSubtype.ART_IS_VALUE_GE:
					if (CompareValues(values[iCol], false, false))
						return AddErrorToReport(String.Format("'{0}' is less than '{1}'", value, Value1));
					if (ShowAllData)
						AddInfoToReport(String.Format("'{0}' >= '{1}'", value, Value1));
					break;

				case AuditRuleSubtype.ART_IS_VALUE_LE:
					if (CompareValues(value, true, false))
						return AddErrorToReport(String.Format("'{0}' is greater than '{1}'", value, Value1));
					if (ShowAllData)
						AddInfoToReport(String.Format("'{0}' <= '{1}'", value, Value1));
					break;

				case AuditRuleSubtype.ART_IS_COL_GE:
					// The linked cell of the current row is the bound; the saved Value1 is left as
					// it is. For numbers, a cell that is not a number gives 0.
					if (CompareValues(value, false, false, values[linked]))
						return AddErrorToReport(String.Format("'{0}' is less than column '{1}': '{2}'", value, proj.ColumnName(linked), values[linked]));
					if (ShowAllData)
						AddInfoToReport(String.Format("'{0}' >= '{1}'[{2}]", value, values[linked], proj.ColumnName(linked)));
					break;

				case AuditRuleSubtype.ART_IS_COL_LE:
					if (CompareValues(value, true, false, values[linked]))
						return AddErrorToReport(String.Format("'{0}' is greater than column '{1}': '{2}'", value, proj.ColumnName(linked), values[linked]));
					if (ShowAllData)
						AddInfoToReport(String.Format("'{0}' <= '{1}'[{2}]", value, values[linked], proj.ColumnName(linked)));
					break;

				case AuditRuleSubtype.ART_IS_IN_RANGE:
					// Fails if the value is below Value1 or above Value2. For example, with 1 to
					// 5, the value 5 passes and 6 fails on the second check.
					if (CompareValues(value, false, false) || CompareValues(value, true, true))
						return AddErrorToReport(String.Format("'{0}' is not in range '{1} - {2}'", value, Value1, Value2));
					if (ShowAllData)
						AddInfoToReport(String.Format("'{0}' in range [{1} - {2}]", value, Value1, Value2));
					break;
			}

			return true;
		}

		public override string ToString()
		{
			return Name;
		}

		private bool ComparableType()
		{
			return (type == AuditRuleType.ART_IS_NUMBER ||
					type == AuditRuleType.ART_IS_DATE ||
					type == AuditRuleType.ART_IS_TIME);
		}

		/// <summary>
		/// Only the fixed-value subtypes count here; column subtypes need a linked column instead
		/// of Value1.
		/// </summary>
		private bool ComparableSubtype()
		{
			return (ComparableType() && (subtype == AuditRuleSubtype.ART_IS_IN_RANGE ||
										 subtype == AuditRuleSubtype.ART_IS_VALUE_GE ||
										 subtype == AuditRuleSubtype.ART_IS_VALUE_LE)
					);
		}

		[XmlIgnore]
		public string Name
		{
			get { return ColumnName; }
			set
			{
				ColumnName = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Name"));
			}
		}

		[XmlIgnore]
		public int RuleType
		{
			get { return (int)type; }
			set
			{
				// Switching to list, none or not-empty drops the subtype, because those types have
				// no bounds.
				if((int)type != value)
				{
					type = (AuditRuleType)value;
					if(type == AuditRuleType.ART_FROM_LIST || type == AuditRuleType.ART_NONE || type == AuditRuleType.ART_NOT_EMPTY)
						subtype = AuditRuleSubtype.ARS_NONE;

					// An empty property name tells WPF bindings that every property may have
					// changed, so all the Need* visibilities refresh.
					OnPropertyChanged(new PropertyChangedEventArgs(""));
				}
			}
		}
		[XmlIgnore]
		public string Value1
		{
			get
			{
				switch(type)
				{
					case AuditRuleType.ART_IS_NUMBER:
						if (dValue != 0)
							return dValue.ToString();
						return longValue.ToString();
					case AuditRuleType.ART_FROM_LIST: return sList;
					default: return sValue1;
				}
			}
			set
			{
				long lv;
				double dv;

				switch(type)
				{
					case AuditRuleType.ART_IS_NUMBER:
						// Whole numbers go to longValue and clear dValue; others go to dValue. Text
						// that is not a number throws. An unchanged value returns without a change
						// notice.
						if(long.TryParse(value, out lv))
						{
							if(longValue != lv || dValue != 0)
							{
								longValue = lv;
								dValue = 0;
							}
							else
								return;
						}
						else
						{
							if (double.TryParse(value, out dv))
							{
								if (dValue != dv)
									dValue = dv;
								else
									return;
							}
							else
								throw new ArgumentException("Value must be a number");
						}
						break;

					case AuditRuleType.ART_FROM_LIST:
						if(value != sList)
							sList = value;
						else
							return;
						break;

					default:
						if(value != sValue1)
							sValue1 = value;
						else
							return;
						break;
				}
				OnPropertyChanged(new PropertyChangedEventArgs("Value1"));
			}
		}
		/// <summary>
		/// Mirrors Value1, but has no list case, so a list rule's second value goes to sValue2.
		/// Number text that does not parse throws ArgumentException.
		/// </summary>
		[XmlIgnore]
		public string Value2
		{
			get
			{
				switch(type)
				{
					case AuditRuleType.ART_IS_NUMBER: if (dValue2 != 0) return dValue2.ToString(); return longValue2.ToString();
					default: return sValue2;
				}
			}
			set
			{
				long lv;
				double dv;
				switch (type)
				{
					case AuditRuleType.ART_IS_NUMBER:
						if(long.TryParse(value, out lv))
						{
							if(longValue2 != lv || dValue2 != 0)
							{
								longValue2 = lv;
								dValue2 = 0;
							}
							else return;
						}
						else
						{
							if (double.TryParse(value, out dv))
							{
								if (dValue2 != dv)
									dValue2 = dv;
								else
									return;
							}
							else
								throw new ArgumentException("Value must be a number");
						}
						break;
					default:
						if(value != sValue2)
							sValue2 = value;
						else
							return;
						break;
				}
				OnPropertyChanged(new PropertyChangedEventArgs("Value2"));
			}
		}
		/// <summary>
		/// Index into the row's cells used as the bound for the column subtypes. It is not checked
		/// against the row length.
		/// </summary>
		[XmlIgnore]
		public short LinkedColumn
		{
			get { return linked; }
			set
			{
				if(linked != value)
				{
					linked = value;
					OnPropertyChanged(new PropertyChangedEventArgs("LinkedColumn"));
				}
			}
		}
		/// <summary>
		/// The underscore marks the WPF access key in the label text.
		/// </summary>
		[XmlIgnore]
		public string Value1Label
		{
			get
			{
				switch(type)
				{
					case AuditRuleType.ART_FROM_LIST: return "_List :";
					case AuditRuleType.ART_REGEXP: return "_Expression :";
				}
				if(subtype == AuditRuleSubtype.ART_IS_IN_RANGE)
					return "Fro_m :";
				return "_Value :";
			}
		}
		[XmlIgnore]
		public string Value2Label
		{
			get
			{
				if(subtype != AuditRuleSubtype.ART_IS_IN_RANGE)
					return "_Value :";
				return "T_o :";
			}
		}
		[XmlIgnore]
		public Visibility NeedValType
		{
			get
			{
				if(type != AuditRuleType.ART_USEFUL)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}
		/// <summary>
		/// Shown for list and regexp rules, and for number, date or time rules with a range or
		/// fixed-value subtype.
		/// </summary>
		[XmlIgnore]
		public Visibility NeedValue1
		{
			get
			{
				if(!ComparableSubtype() && type != AuditRuleType.ART_FROM_LIST && type != AuditRuleType.ART_REGEXP)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}
		[XmlIgnore]
		public Visibility NeedValue2
		{
			// Shown only for a range on a number, date or time rule.
			get
			{
				if(subtype != AuditRuleSubtype.ART_IS_IN_RANGE || !ComparableType())
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}
		[XmlIgnore]
		public Visibility NeedSubtype
		{
			get
			{
				if(!ComparableType())
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}
		/// <summary>
		/// Depends on the subtype alone, not on the rule type.
		/// </summary>
		[XmlIgnore]
		public Visibility NeedColumn
		{
			get
			{
				if(subtype != AuditRuleSubtype.ART_IS_COL_GE && subtype != AuditRuleSubtype.ART_IS_COL_LE)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}

		[XmlIgnore]
		public Visibility NeedUnique
		{
			get
			{
				if(type == AuditRuleType.ART_NONE)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}
		/// <summary>
		/// Raises a change notice even if the value is unchanged. The uniqueness dictionary is only
		/// set up by the next Initialize.
		/// </summary>
		[XmlIgnore]
		public bool Unique
		{
			get
			{
				return bUnique;
			}
			set
			{
				bUnique = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Unique"));
			}
		}
		/// <summary>
		/// Stores the cast value without checking it or comparing it to the old one, then refreshes
		/// all bindings.
		/// </summary>
		[XmlIgnore]
		public int RuleSubType
		{
			get { return (int)subtype; }
			set
			{
				subtype = (AuditRuleSubtype)value;
				OnPropertyChanged(new PropertyChangedEventArgs(""));
			}
		}
		/// <summary>
		/// The getter returns -1 when sValue1 names no known type. The setter ignores indexes
		/// outside the list, so -1 from an empty selection leaves sValue1 as it is.
		/// </summary>
		[XmlIgnore]
		public int KnownValueIndex
		{
			get
			{
				for(int i = 0; i < AuditRuleTypeList.typelist.Count; ++i)
				{
					if(sValue1 == AuditRuleTypeList.typelist[i].Name)
						return i;
				}
				return -1;
			}
			set
			{
				if(value >= 0 && value < AuditRuleTypeList.typelist.Count)
				{
					if(sValue1 != AuditRuleTypeList.typelist[value].Name)
					{
						sValue1 = AuditRuleTypeList.typelist[value].Name;
						OnPropertyChanged(new PropertyChangedEventArgs("KnownValueIndex"));
					}
				}
			}
		}

		/// <summary>
		/// These public fields carry the rule's saved state; the properties above are marked
		/// XmlIgnore, so XmlSerializer writes only these fields.
		/// </summary>
		public string ColumnName;
		public AuditRuleType type;
		public AuditRuleSubtype subtype;
		/// <summary>
		/// A number bound lives in either longValue or dValue. The setters keep dValue at 0
		/// whenever a whole number is stored.
		/// </summary>
		public long longValue;
		public long longValue2;
		public double dValue;
		public double dValue2;
		public string sList;
		public string sValue1;				// regex/valtype/value
		public string sValue2;
		public short linked;
		public bool bUnique;

		/// <summary>
		/// Per-call state set by Validate and read by ValidateSubType, CompareValues and
		/// AddToReport, so a rule object serves one row at a time.
		/// </summary>
		private double		dVal;
		private long		iRow;
		private int			iCol;
		private bool		ShowAllData;
		private StringBuilder report;
	}
}
