/*
 * Provides a QWhale CodeEditor for a JavaScript-like form script, with member lists and parameter
 * tooltips. The constructor loads a syntax scheme. It also fills one dictionary with fixed member
 * lists for built-in objects, plus a combined list stored under the empty key.
 * CreateDictionaryFromDBFormData and CreateDictonaryFromPartsList then read a form definition,
 * record each part's name and type, and add one member list per part type the first time that type
 * appears. When the user types '.' or '(', the completion handler reads the word or words before
 * the caret and resolves them to a member list, which it shows either as a list or as filtered
 * method signatures. The On*Parts methods keep the name-to-type map in step with parts added,
 * removed or renamed elsewhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EvreMex.Component;
using EvreMex.DBForm;
using QWhale.Syntax;
using QWhale.Syntax.CodeCompletion;
using QWhale.Syntax.Lexer;
using EvreMex.Plugin;

namespace EvreMex.FormEditor {
	public class ScriptEditor : CodeEditor {

        /// <summary>
        /// Pairs a parameter's displayed data type with its description. AddListMember copies both
        /// into an IParameterMember, and the '(' tooltip prints them as "datatype [description]".
        /// Descriptions are often built by joining resource strings, for example str_js_optional
        /// followed by a field name.
        /// </summary>
        protected class ParamDefine {
            public string description;
            public string datatype;
            
            public ParamDefine(string datatype, string description) {
                this.description = description;
                this.datatype = datatype;
            }
        }

        /// <summary>
        /// Type names shown as the DataType of members and parameters; they are display text only
        /// and appear as written in the '(' tooltip. Some calls pass other strings directly, such
        /// as type_xmlnode + "[]" and the literal "Field".
        /// </summary>
        public static readonly string type_bool = "Boolean";
        public static readonly string type_number = "Number";
        public static readonly string type_string = "String";
        public static readonly string type_date = "Date";
        public static readonly string type_void = "void";
        public static readonly string type_method = "Function";
        public static readonly string type_array = "Array";
        public static readonly string type_object = "Object";
        public static readonly string type_image = "Image";
        public static readonly string type_xmlnode = "XmlNode";

        /// <summary>
        /// Shared by every instance and assigned to each member list's Images. AddListMember relies
        /// on index 0 being the property icon and index 1 the method icon, and the '(' handler uses
        /// index 1 to tell methods from properties.
        /// </summary>
        private static ImageList icons;

        /// <summary>
        /// Image order matters: the property image is added first and the method image second, so
        /// the ImageIndex values 0 and 1 set in AddListMember point at them.
        /// </summary>
        static ScriptEditor() {
            icons = new ImageList();
            icons.Images.Add((Image)EvreMex.Plugin.Properties.Resources.img_Property);
            icons.Images.Add((Image)Properties.ScriptRes.img_Method);
        }
        

        /// <summary>
        /// Maps a lookup key to the members offered after that key and a '.'. Keys are built-in
        /// object names such as "Math", PartsType names such as "Button", and string.Empty for the
        /// combined fallback list. Entries are only ever added in this class, so a type's list
        /// built for one form remains for later forms.
        /// </summary>
        private Dictionary<string, IListMembers> listmembers;
        /// <summary>
        /// Maps each part name on the current form to its PartsType; the completion handler turns a
        /// name into PartsType.ToString() and uses that as a listmembers key. It is cleared and
        /// refilled by the dictionary-building methods and adjusted by the On*Parts methods.
        /// </summary>
        private Dictionary<string, PartsType> partsdic;

		/// <summary>
		/// Sets up highlighting, the completion event, display options and the fixed member lists;
		/// part-specific lists do not exist until one of the dictionary-building methods runs.
		/// </summary>
		public ScriptEditor() {
            // 字句解析器
            SyntaxParser lex;
            // Any exception while creating the parser or loading the scheme is swallowed. Because
            // Lexer is assigned last, a failure at any earlier step means Lexer is not set here,
            // while the rest of the constructor still runs.
            try {
                lex = new SyntaxParser();
                lex.UseScheme = true;
                // The scheme path is built from FileUtility.SchemeDir, the fixed name java_script
                // and the EXT_VVSCM extension; UseScheme is turned on before the scheme is loaded
                // into lex.Scheme.
                lex.Scheme.LoadFile(Tool.FileUtility.SchemeDir + "java_script" + Tool.FileUtility.EXT_VVSCM);
                // ')' and ';', the characters that close a call or a statement in the script, are
                // given to the parser as its code-completion stop characters.
                lex.CodeCompletionStopChars = new char[] { ')', ';' };
                this.Lexer = lex;
            }
            catch (Exception) {}

            // イベント登録
            this.NeedCodeCompletion += OnNeedCodeCompletion;

            // 基本のプロパティ設定
            this.Dock = DockStyle.Fill;
            this.BorderStyle = QWhale.Common.EditBorderStyle.FixedBlack;
            this.Scrolling.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            this.Scrolling.Options |= QWhale.Editor.ScrollingOptions.ExcludeVScrollBarWidth;

            // コメント行スタイルをつける
            QWhale.Editor.EditLineStyle setl = new QWhale.Editor.EditLineStyle();
            setl.ForeColor = Color.Maroon;
            this.LineStyles.Add(setl);
            
            // コード補完リストのための変数初期化

            // 部品名でもほかの変数に使われているかもしれないので 更新した時変更するようにする
            partsdic = new Dictionary<string, PartsType>();

            // 部品でできる辞書
            listmembers = new Dictionary<string, IListMembers>();
            // 共通
            listmembers.Add(string.Empty, GetCommonMembers());
            // 組み込みライブラリ
            listmembers.Add("Math", GetMathMembers());
            // The completion handler looks up built-in keys before part names. A part whose name
            // equals one of these keys, such as Math or Date, therefore gets the built-in list
            // instead of its own type's list.
            listmembers.Add("Date", GetDateMembers());
            listmembers.Add("Image", GetImageMembers());
			listmembers.Add("Database", GetDatabaseMembers());
            listmembers.Add("StrConv", GetStringConverterMembers());
            listmembers.Add("Dialog", GetDialogMembers());
            listmembers.Add("File", GetFileMembers());
            listmembers.Add("Window", GetWindowMembers());
            listmembers.Add("Network", GetNetworkMembers());
		}

        /// <summary>
        /// Static Date functions offered after typing "Date.". Members of a Date value, such as
        /// getFullYear, live in the common list instead, because the editor does not track a
        /// variable's type.
        /// </summary>
        private IListMembers GetDateMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "parse", Properties.ScriptRes.str_js_Date_parse, type_number, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Date_parse_pm),
            });
            // Only year and month are unprefixed. The tooltip shows seven "Number [...]" entries,
            // the last five with the str_js_optional text in front of their names.
            AddListMember(members, "UTC", Properties.ScriptRes.str_js_Date_UTC, type_number, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_year),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_month),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_date),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_hours),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_minutes),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_seconds),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_ms),
            });

            return members;
        }

        /// <summary>
        /// Constants are added with the four-argument overload, so they get the property icon and
        /// never appear in '(' tooltips. Functions use the five-argument overload and get the
        /// method icon.
        /// </summary>
        private IListMembers GetMathMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "E", Properties.ScriptRes.str_js_Math_E, type_number);
            AddListMember(members, "LN10", Properties.ScriptRes.str_js_Math_LN10, type_number);
            AddListMember(members, "LN2", Properties.ScriptRes.str_js_Math_LN2, type_number);
            AddListMember(members, "LOG2E", Properties.ScriptRes.str_js_Math_LOG2E, type_number);
            AddListMember(members, "LOG10E", Properties.ScriptRes.str_js_Math_LOG10E, type_number);
            AddListMember(members, "PI", Properties.ScriptRes.str_js_Math_PI, type_number);
            AddListMember(members, "SQRT1_2", Properties.ScriptRes.str_js_Math_SQRT1_2, type_number);
            AddListMember(members, "SQRT2", Properties.ScriptRes.str_js_Math_SQRT2, type_number);
            // Passing null instead of a parameter array still selects the method overload, giving
            // random the method icon. With no Parameters set, its '(' tooltip reads "()".
            AddListMember(members, "random", Properties.ScriptRes.str_js_Math_random, type_number, null);
            AddListMember(members, "ceil", Properties.ScriptRes.str_js_Math_ceil, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum)
            });
            AddListMember(members, "floor", Properties.ScriptRes.str_js_Math_floor, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum)
            });
            AddListMember(members, "round", Properties.ScriptRes.str_js_Math_round, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum)
            });
            AddListMember(members, "abs", Properties.ScriptRes.str_js_Math_abs, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum)
            });
            // The third entry uses str_js_dots as its description. Typing "Math.max(" gives the
            // tooltip "(Number [d1], Number [d1], Number [d2])", where d1 is the
            // str_js_Math_targetnum text and d2 the str_js_dots text.
            AddListMember(members, "max", Properties.ScriptRes.str_js_Math_max, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_dots),
            });
            AddListMember(members, "min", Properties.ScriptRes.str_js_Math_min, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_dots),
            });
            AddListMember(members, "exp", Properties.ScriptRes.str_js_Math_exp, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "log", Properties.ScriptRes.str_js_Math_log, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            // Two separate descriptions, str_js_value1 and str_js_value2, label the two operands;
            // atan2 reuses the same pair.
            AddListMember(members, "pow", Properties.ScriptRes.str_js_Math_pow, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_value1), new ParamDefine(type_number, Properties.ScriptRes.str_js_value2),
            });
            AddListMember(members, "sqrt", Properties.ScriptRes.str_js_Math_sqrt, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "cos", Properties.ScriptRes.str_js_Math_cos, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "sin", Properties.ScriptRes.str_js_Math_sin, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "tan", Properties.ScriptRes.str_js_Math_tan, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "acos", Properties.ScriptRes.str_js_Math_acos, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "asin", Properties.ScriptRes.str_js_Math_asin, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "atan", Properties.ScriptRes.str_js_Math_atan, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Math_targetnum),
            });
            AddListMember(members, "atan2", Properties.ScriptRes.str_js_Math_atan2, type_number, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_value1), new ParamDefine(type_number, Properties.ScriptRes.str_js_value2),
            });

            return members;
        }

        /// <summary>
        /// Fallback list under the empty key, shown whenever the text before '.' is neither a
        /// built-in key nor a known part name, for example after a local variable. It merges
        /// members of strings, dates, arrays, images, XML nodes and fields into one list. Most
        /// descriptions begin with a type label (str_js_string, str_js_date, str_js_array,
        /// str_js_image, str_js_xmlnode or the literal "[Field] ") so the user can tell which kind
        /// of value a member belongs to.
        /// </summary>
        private IListMembers GetCommonMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;
            
            // length is a property (four-argument overload), while toString passes null parameters
            // and so becomes a method with an empty "()" tooltip.
            AddListMember(members, "length", Properties.ScriptRes.str_js_length, type_number);
            AddListMember(members, "toString", Properties.ScriptRes.str_js_tostring, type_string, null);

            AddListMember(members, "charAt", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_charat, type_string, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_charat_pm),
            });
            AddListMember(members, "charCodeAt", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_charcodeat, type_number, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_charat_pm),
            });
            // concat is added here for strings and again later for arrays. Both entries keep the
            // name concat, so typing "x.concat(" lists both signatures, because the '(' handler
            // collects every method whose name matches.
            AddListMember(members, "concat", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_concat, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Str_concatpm),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_dots),
            });
            AddListMember(members, "fromCharCode", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_fromcharcode, type_string, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_fromcharcode_pm),
            });
            AddListMember(members, "indexOf", Properties.ScriptRes.str_js_Str_indexof, type_number, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_indexof_pm),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_indexof_pm2)
            });
            AddListMember(members, "lastIndexOf", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_lastindexof, type_number, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_indexof_pm),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_indexof_pm2)
            });
            AddListMember(members, "localeCompare", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_localocompare, type_number, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_localocompare_pm),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_localocompare_pm),
            });
            AddListMember(members, "match", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_match, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_match_pm),
            });
            AddListMember(members, "replace", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_replace, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_replace_pm1),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_replace_pm2),
            });
            AddListMember(members, "search", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_search, type_number, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_search_pm),
            });
            // slice also appears twice, once here for strings and once for arrays, with the same
            // two Number parameters but different result types.
            AddListMember(members, "slice", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_slice, type_string, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_slice_pm1),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_slice_pm2),
            });
            AddListMember(members, "split", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_split, type_array, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_split_pm1),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_split_pm2),
            });
            AddListMember(members, "substring", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_substring, type_string, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_substring_pm1),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_substring_pm2),
            });
            AddListMember(members, "toLowerCase", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_tolowercase, type_string, null);
            AddListMember(members, "toLocaleLowerCase", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_tolocalelowercase, type_string, null);
            AddListMember(members, "toUpperCase", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_touppercase, type_string, null);
            AddListMember(members, "toLocaleUpperCase", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_Str_tolocaleuppercase, type_string, null);

            // The Date getters take no arguments and are registered as methods with null
            // parameters, so each shows "()" in its tooltip.
            AddListMember(members, "getFullYear", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getfullyear, type_number, null);
            AddListMember(members, "getMonth", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getmonth, type_number, null);
            AddListMember(members, "getDate", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getdate, type_number, null);
            AddListMember(members, "getDay", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getday, type_number, null);
            AddListMember(members, "getHours", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_gethours, type_number, null);
            AddListMember(members, "getSeconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getseconds, type_number, null);
            AddListMember(members, "getMinutes", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getminutes, type_number, null);
            AddListMember(members, "getMilliseconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getmilliseconds, type_number, null);
            // In the setters with more than one parameter, every parameter after the first carries
            // the str_js_optional prefix, and every setter reports type_void as its result.
            AddListMember(members, "setFullYear", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setfullyear, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_year),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_month),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_date),
            });
            AddListMember(members, "setMonth", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setmonth, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_month),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_date),
            });
            AddListMember(members, "setDate", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setdate, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Date_date),
            });
            AddListMember(members, "setHours", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_sethours, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_hours),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_minutes),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_seconds),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "setMinutes", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setminutes, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_minutes),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_seconds),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "setSeconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setseconds, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_seconds),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "setMilliseconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setms, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "getUTCFullYear", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getutcfullyear, type_number, null);
            AddListMember(members, "getUTCMonth", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getutcmonth, type_number, null);
            AddListMember(members, "getUTCDate", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getutcdate, type_number, null);
            AddListMember(members, "getUTCDay", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getutcday, type_number, null);
            AddListMember(members, "getUTCMinutes", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getutcminutes, type_number, null);
            AddListMember(members, "getUTCSeconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getutcseconds, type_number, null);
            AddListMember(members, "getUTCMilliseconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_getutcms, type_number, null);
            AddListMember(members, "setUTCFullYear", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setutcfullyear, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_year),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_month),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_date),
            });
            AddListMember(members, "setUTCMonth", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setutcmonth, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_month),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_date),
            });
            AddListMember(members, "setUTCDate", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setutcdate, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Date_date),
            });
            AddListMember(members, "setUTCHours", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setutchours, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_hours),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_minutes),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_seconds),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "setUTCMinutes", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setutcminutes, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_minutes),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_seconds),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "setUTCSeconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setutcseconds, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_seconds),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "setUTCMilliseconds", Properties.ScriptRes.str_js_date + Properties.ScriptRes.str_js_Date_setutcms, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_ms),
            });
            AddListMember(members, "toDateString", Properties.ScriptRes.str_js_Date_todatestring, type_string, null);
            AddListMember(members, "toTimeString", Properties.ScriptRes.str_js_Date_totimestring, type_string, null);
            AddListMember(members, "toLocaleString", Properties.ScriptRes.str_js_Date_tolocalestring, type_string, null);
            AddListMember(members, "toLocaleDateString", Properties.ScriptRes.str_js_Date_tolocaledatestring, type_string, null);
            AddListMember(members, "toLocaleTimeString", Properties.ScriptRes.str_js_Date_tolocaletimestring, type_string, null);
            AddListMember(members, "toUTCString", Properties.ScriptRes.str_js_Date_toutcstring, type_string, null);
            AddListMember(members, "getTime", Properties.ScriptRes.str_js_Date_gettime, type_number, null);
            AddListMember(members, "setTime", Properties.ScriptRes.str_js_Date_settime, type_void, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Date_settime_pm),
            });
            AddListMember(members, "getTimezoneOffset", Properties.ScriptRes.str_js_Date_gettimezoneoffset, type_number, null);

            // Array members follow the string and date groups. Their item parameters use
            // type_object, and push, splice and unshift end with a str_js_dots entry.
            AddListMember(members, "concat", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_concat, type_array, new ParamDefine[] {
                new ParamDefine(type_object, Properties.ScriptRes.str_js_targetitem),
                new ParamDefine(type_object, Properties.ScriptRes.str_js_dots),
            });
            AddListMember(members, "join", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_join, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Ary_joinpm),
            });
            AddListMember(members, "pop", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_pop, type_object, null);
            AddListMember(members, "push", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_push, type_number, new ParamDefine[] {
                new ParamDefine(type_object, Properties.ScriptRes.str_js_targetitem),
                new ParamDefine(type_object, Properties.ScriptRes.str_js_dots),
            });
            AddListMember(members, "reverse", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_reverse, type_void, null);
            AddListMember(members, "shift", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_shift, type_object, null);
            AddListMember(members, "slice", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_slice, type_array, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_slice_pm1), new ParamDefine(type_number, Properties.ScriptRes.str_js_slice_pm2)
            });
            // sort's single parameter is typed type_method, so the tooltip shows "(Function
            // [...])".
            AddListMember(members, "sort", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_sort, type_void, new ParamDefine[] { 
                new ParamDefine(type_method, Properties.ScriptRes.str_js_Ary_soft_pm)
            });
            AddListMember(members, "splice", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_splice, type_number, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Ary_splice_pm1),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Ary_splice_pm2),
                new ParamDefine(type_object, Properties.ScriptRes.str_js_Ary_splice_pm3),
                new ParamDefine(type_object, Properties.ScriptRes.str_js_dots),
            });
            AddListMember(members, "unshift", Properties.ScriptRes.str_js_array + Properties.ScriptRes.str_js_Ary_unshift, type_number, new ParamDefine[] {
                new ParamDefine(type_object, Properties.ScriptRes.str_js_Ary_unshift_pm),
                new ParamDefine(type_object, Properties.ScriptRes.str_js_dots),
            });

            AddListMember(members, "save", Properties.ScriptRes.str_js_image + Properties.ScriptRes.str_js_Image_save, type_void, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Image_save_pm),
            });

            // getNodes reports its result as type_xmlnode + "[]", which displays as "XmlNode[]".
            AddListMember(members, "getNodes", Properties.ScriptRes.str_js_xmlnode + Properties.ScriptRes.str_js_XmlNode_getnodes, type_xmlnode + "[]", new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_XmlNode_getnode_pm),
            });
            AddListMember(members, "getSingleNode", Properties.ScriptRes.str_js_xmlnode + Properties.ScriptRes.str_js_XmlNode_getsinglenode, type_xmlnode, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_XmlNode_getnode_pm),
            });
            AddListMember(members, "getAttribute", Properties.ScriptRes.str_js_string + Properties.ScriptRes.str_js_XmlNode_getattribute, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_XmlNode_getattribute_pm),
            });
            AddListMember(members, "value", Properties.ScriptRes.str_js_Xml_value, type_string);

            // getValue's description begins with the literal "[Field] " instead of a resource
            // string; it is the only common member labelled that way.
            AddListMember(members, "getValue", "[Field] " + Properties.ScriptRes.str_js_Field_getvalue, type_object, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Field_getvalue_pm),
            });

            return members;
        }

        /// <summary>
        /// Static members offered after "Image."; each loader reports type_image as its result.
        /// </summary>
        private IListMembers GetImageMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "loadFromFile", Properties.ScriptRes.str_js_Image_loadfile, type_image, new ParamDefine[] {
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Image_loadfile_pm),
            });
            // loadFromDB and loadThumbnail share the str_js_Image_loaddb_pm2 and pm3 descriptions
            // for their number and string parameters.
            AddListMember(members, "loadFromDB", Properties.ScriptRes.str_js_Image_loaddb, type_image, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Image_loaddb_pm1),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Image_loaddb_pm2),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Image_loaddb_pm3),
            });
            AddListMember(members, "loadThumbnail", Properties.ScriptRes.str_js_Image_loadthumb, type_image, new ParamDefine[]{
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Image_loaddb_pm2),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Image_loaddb_pm3),
            });

            return members;
        }

        /// <summary>
        /// Window offers isPressModifierKey, which takes one Number parameter, plus SHIFT, CTRL and
        /// ALT registered as number properties.
        /// </summary>
        private IListMembers GetWindowMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "isPressModifierKey", Properties.ScriptRes.str_js_Win_modkey, type_bool, new ParamDefine[] { 
                new ParamDefine(type_number, Properties.ScriptRes.str_js_Win_modkey_pm),
            });
            AddListMember(members, "SHIFT", Properties.ScriptRes.str_js_Win_shift, type_number);
            AddListMember(members, "CTRL", Properties.ScriptRes.str_js_Win_ctrl, type_number);
            AddListMember(members, "ALT", Properties.ScriptRes.str_js_Win_alt, type_number);

            return members;
        }

        /// <summary>
        /// Both download functions take a plain string and a second string whose description
        /// carries the str_js_optional prefix. downloadAsText reports type_string and downloadAsXml
        /// reports type_xmlnode.
        /// </summary>
        private IListMembers GetNetworkMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "downloadAsText", Properties.ScriptRes.str_js_Net_downtext, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Net_down_pm1),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_Net_down_pm2),
            });
            AddListMember(members, "downloadAsXml", Properties.ScriptRes.str_js_Net_downxml, type_xmlnode, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Net_down_pm1),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_Net_down_pm2),
            });

            return members;
        }

        /// <summary>
        /// Each File function takes one string path parameter; toRelativePath uses the
        /// str_js_File_repath description instead of str_js_File_path.
        /// </summary>
        private IListMembers GetFileMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "exec", Properties.ScriptRes.str_js_File_exec, type_void, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "readAllText", Properties.ScriptRes.str_js_File_readalltext, type_void, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "writeAllText", Properties.ScriptRes.str_js_File_writealltext, type_void, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "getDrive", Properties.ScriptRes.str_js_File_getdrive, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "getDirectoryName", Properties.ScriptRes.str_js_File_getdirname, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "getFileName", Properties.ScriptRes.str_js_File_getfilename, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "getExtension", Properties.ScriptRes.str_js_File_getext, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "toAbsolutePath", Properties.ScriptRes.str_js_File_toabsolute, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_path),
            });
            AddListMember(members, "toRelativePath", Properties.ScriptRes.str_js_File_torelative, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_File_repath),
            });

            return members;
        }

        /// <summary>
        /// Each Database function takes one SQL string; execCommand reports the literal type name
        /// "Field" rather than one of the type_ constants.
        /// </summary>
        private IListMembers GetDatabaseMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "execNonQuery", Properties.ScriptRes.str_js_DB_execnonquery, type_void, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_DB_sql),
            });
            AddListMember(members, "execScalar", Properties.ScriptRes.str_js_DB_execscalar, type_object, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_DB_sql),
            });
            AddListMember(members, "execCommand", Properties.ScriptRes.str_js_DB_execcommand, "Field", new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_DB_sql),
            });

            return members;
        }

        /// <summary>
        /// Each StrConv function takes the string to convert, described by str_js_StrConv_pm;
        /// yomigana takes a second string described by str_js_StrConv_trim_pm.
        /// </summary>
        private IListMembers GetStringConverterMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;
            
            AddListMember(members, "hiragana", Properties.ScriptRes.str_js_StrConv_hiragana, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_pm),
            });
            AddListMember(members, "katanaka", Properties.ScriptRes.str_js_StrConv_katakana, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_pm),
            });
            AddListMember(members, "wide", Properties.ScriptRes.str_js_StrConv_wide, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_pm),
            });
            AddListMember(members, "narrow", Properties.ScriptRes.str_js_StrConv_narrow, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_pm),
            });
            AddListMember(members, "proper", Properties.ScriptRes.str_js_StrConv_proper, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_pm),
            });
            AddListMember(members, "trim", Properties.ScriptRes.str_js_StrConv_trim, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_pm),
            });
            AddListMember(members, "yomigana", Properties.ScriptRes.str_js_StrConv_yomigana, type_string, new ParamDefine[] { 
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_pm),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_StrConv_trim_pm),
            });

            return members;
        }

        /// <summary>
        /// Dialog functions come first, followed by style and result constants as number
        /// properties. message's parameters after the first carry the str_js_optional prefix, and
        /// open and save take no arguments.
        /// </summary>
        private IListMembers GetDialogMembers() {
            ListMembers members = new ListMembers();
            members.Images = icons;

            AddListMember(members, "message", Properties.ScriptRes.str_js_Dlg_message, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Dlg_message_pm1),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_Dlg_message_pm2),
                new ParamDefine(type_number, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_Dlg_message_pm3),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_Dlg_message_pm4)
            });
            AddListMember(members, "input", Properties.ScriptRes.str_js_Dlg_input, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Dlg_message_pm1),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_Dlg_message_pm4)
            });
            AddListMember(members, "select", Properties.ScriptRes.str_js_Dlg_select, type_object, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Dlg_message_pm1),
                new ParamDefine(type_array, Properties.ScriptRes.str_js_Dlg_select_pm2),
                new ParamDefine(type_string, Properties.ScriptRes.str_js_optional + Properties.ScriptRes.str_js_Dlg_message_pm4)
            });
            AddListMember(members, "color", Properties.ScriptRes.str_js_Dlg_color, type_string, new ParamDefine[] {
                new ParamDefine(type_string, Properties.ScriptRes.str_js_Dlg_color_pm),
            });
            AddListMember(members, "open", Properties.ScriptRes.str_js_Dlg_open, type_string, null);
            AddListMember(members, "save", Properties.ScriptRes.str_js_Dlg_save, type_string, null);

            // Constants use the four-argument overload, so they get the property icon and are
            // skipped by the '(' tooltip.
            AddListMember(members, "MESSAGE", Properties.ScriptRes.str_js_Dlg_pmessage, type_number);
            AddListMember(members, "INFORMATION", Properties.ScriptRes.str_js_Dlg_information, type_number);
            AddListMember(members, "QUESTION", Properties.ScriptRes.str_js_Dlg_question, type_number);
            AddListMember(members, "WARNING", Properties.ScriptRes.str_js_Dlg_warning, type_number);
            AddListMember(members, "ERROR", Properties.ScriptRes.str_js_Dlg_error, type_number);
            AddListMember(members, "OK", Properties.ScriptRes.str_js_Dlg_ok, type_number);
            AddListMember(members, "OKCANCEL", Properties.ScriptRes.str_js_Dlg_okcancel, type_number);
            AddListMember(members, "YESNO", Properties.ScriptRes.str_js_Dlg_yesno, type_number);
            AddListMember(members, "YESNOCANCEL", Properties.ScriptRes.str_js_Dlg_yesnocancel, type_number);
            AddListMember(members, "RETRYCANCEL", Properties.ScriptRes.str_js_Dlg_retrycancel, type_number);
            AddListMember(members, "ABORTRETRYIGNORE", Properties.ScriptRes.str_js_Dlg_abortretryignore, type_number);
            AddListMember(members, "RESOK", Properties.ScriptRes.str_js_Dlg_resok, type_number);
            AddListMember(members, "RESCANCEL", Properties.ScriptRes.str_js_Dlg_cancel, type_number);
            AddListMember(members, "RESABORT", Properties.ScriptRes.str_js_Dlg_abort, type_number);
            AddListMember(members, "RESRETRY", Properties.ScriptRes.str_js_Dlg_retry, type_number);
            AddListMember(members, "RESIGNORE", Properties.ScriptRes.str_js_Dlg_ignore, type_number);
            AddListMember(members, "RESYES", Properties.ScriptRes.str_js_Dlg_yes, type_number);
            AddListMember(members, "RESNO", Properties.ScriptRes.str_js_Dlg_no, type_number);

            return members;
        }

        /// <summary>
        /// Registers a property. ImageIndex 0 selects the property icon, and because the '('
        /// handler accepts only ImageIndex 1, it never matches a property.
        /// </summary>
        private void AddListMember(IListMembers ilms, string name, string description, string type) {
            IListMember item = ilms.AddListMember();
            item.ImageIndex = 0;
            // Name is what the '(' handler compares with the word before the parenthesis, and
            // DisplayText is what the list shows; both get the same text.
            item.Name = item.DisplayText = name;
            item.DataType = type;
            item.Description = description;
        }

        /// <summary>
        /// Registers a method. ImageIndex 1 is what the '(' handler requires, whether or not any
        /// parameters are given.
        /// </summary>
        private void AddListMember(IListMembers ilms, string name, string description, string type, ParamDefine[] prms) {
            IListMember item = ilms.AddListMember();
            item.ImageIndex = 1;
            item.Name = item.DisplayText = name;
            item.DataType = type;
            item.Description = description;

            // With null or an empty array, Parameters is left unset, which the '(' handler treats
            // as no parameters and renders as "()". Otherwise one IParameterMember is added per
            // ParamDefine in array order, the same order they take in the tooltip.
            if (prms != null && prms.Length > 0) {
                item.Parameters = new ParameterMembers();
                foreach (ParamDefine pdf in prms) {
                    IParameterMember pm = item.Parameters.AddParameterMember();
                    pm.Description = pdf.description;
                    pm.DataType = pdf.datatype;
                }
            }
        }

        /// <summary>
        /// Members shared by every part and the form: position, size, colors and attachevent. It is
        /// the only part-definition helper that sets Images, so each part list starts with this
        /// call for its icons to resolve.
        /// </summary>
        private void CreateBaseDefine(IListMembers im) {
            im.Images = icons;
            AddListMember(im, PartsScript.prop_left, Properties.ScriptRes.str_js_left, type_number);
            AddListMember(im, PartsScript.prop_top, Properties.ScriptRes.str_js_top, type_number);
            AddListMember(im, PartsScript.prop_width, Properties.ScriptRes.str_js_width, type_number);
            AddListMember(im, PartsScript.prop_height, Properties.ScriptRes.str_js_height, type_number);
            AddListMember(im, PartsScript.prop_bgcolor, Properties.ScriptRes.str_js_bgcolor, type_number);
            AddListMember(im, PartsScript.prop_fgcolor, Properties.ScriptRes.str_js_fgcolor, type_string);
            // attachevent takes an event name string and a Function, shown as "(String [...],
            // Function [...])" in the tooltip.
            AddListMember(im, PartsScript.func_attachevent, Properties.ScriptRes.str_js_attachevent, type_void, new ParamDefine[] { 
				new ParamDefine(type_string, Properties.ScriptRes.str_js_eventname), 
				new ParamDefine(type_method, Properties.ScriptRes.str_js_function) 
			});
        }

        /// <summary>
        /// Members that parts placed on a form add beyond the base set, such as font, alias,
        /// enabled, visible, tab index and the focus method. The form itself does not get them,
        /// because CreateFormDefine calls only CreateBaseDefine.
        /// </summary>
        private void CreatePartsOnFormDefine(IListMembers im) {
            AddListMember(im, PartsOnFormScript.prop_font, Properties.ScriptRes.str_js_POF_font, type_string);
            AddListMember(im, PartsOnFormScript.prop_fontsize, Properties.ScriptRes.str_js_POF_fontsize, type_number);
            AddListMember(im, PartsOnFormScript.prop_alias, Properties.ScriptRes.str_js_POF_alias, type_string);
            AddListMember(im, PartsOnFormScript.prop_enabled, Properties.ScriptRes.str_js_POF_enabled, type_bool);
            AddListMember(im, PartsOnFormScript.prop_visible, Properties.ScriptRes.str_js_POF_visible, type_bool);
            AddListMember(im, PartsOnFormScript.prop_tabindex, Properties.ScriptRes.str_js_POF_tabindex, type_number);
            AddListMember(im, PartsOnFormScript.func_focus, Properties.ScriptRes.str_js_POF_focus, type_void, null);
        }

        /// <summary>
        /// Registers the form under its own type name, so "Form" is both a partsdic key and a
        /// listmembers key, and typing "Form." matches listmembers directly.
        /// </summary>
        private void CreateFormDefine() {
            ListMembers members = new ListMembers();
            string key = PartsType.Form.ToString();

            // Dictionary.Add throws ArgumentException if "Form" is already in partsdic, so this
            // runs at most once between clears of partsdic.
            partsdic.Add(key, PartsType.Form);
            // The member list is filled before the key check, so on later calls a new list is
            // built and then discarded when "Form" is already present.
            CreateBaseDefine(members);

            if (!listmembers.ContainsKey(key)) {
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Shared by text and masked-text parts: the on-form members plus reset and the
        /// selected-text property. The caller runs CreateBaseDefine first so the icons are set.
        /// </summary>
        private void CreateTextBasePartsDefine(IListMembers mems) {
            CreatePartsOnFormDefine(mems);
            AddListMember(mems, TextBaseScript.func_reset, Properties.ScriptRes.str_js_TextBase_reset, type_void, null);
            AddListMember(mems, TextBaseScript.prop_seltext, Properties.ScriptRes.str_js_TextBase_seltext, type_string);
        }

        /// <summary>
        /// Each Create*PartsDefine follows the same two steps: record the part name with its type
        /// in partsdic, then build that type's member list only if listmembers lacks the type key.
        /// For two text boxes named a and b, partsdic gains a→SimpleText and b→SimpleText, while
        /// listmembers["SimpleText"] is built once and shared.
        /// </summary>
        private void CreateTextPartsDefine(string name) {
            string key = PartsType.SimpleText.ToString();

            // The name goes into partsdic before the type check; a second part with the same name
            // makes Add throw ArgumentException.
            partsdic.Add(name, PartsType.SimpleText);

            // Since nothing in this class removes listmembers entries, the list for a type is
            // built at most once per editor and reused for every later form.
            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreateTextBasePartsDefine(members);
                AddListMember(members, TextEditScript.prop_value, Properties.ScriptRes.str_js_Text_value, type_object);
                AddListMember(members, TextEditScript.prop_maxlen, Properties.ScriptRes.str_js_Text_maxlen, type_number);
                AddListMember(members, TextEditScript.prop_valuetype, Properties.ScriptRes.str_js_Text_valuetype, type_string);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Masked text parts differ from simple text by having text, max length and mask members
        /// instead of value, max length and value type.
        /// </summary>
        private void CreateMaskPartsDefine(string name) {
            string key = PartsType.MaskedText.ToString();

            partsdic.Add(name, PartsType.MaskedText);

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreateTextBasePartsDefine(members);
                AddListMember(members, MaskEditScript.prop_text, Properties.ScriptRes.str_js_text, type_string);
                AddListMember(members, MaskEditScript.prop_maxlen, Properties.ScriptRes.str_js_Text_maxlen, type_number);
                AddListMember(members, MaskEditScript.prop_mask, Properties.ScriptRes.str_js_Mask_mask, type_string);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Code editor parts skip the text-base helper and add text and selected-text members
        /// directly after the on-form members.
        /// </summary>
        private void CreateCodePartsDefine(string name) {
            partsdic.Add(name, PartsType.CodeEditor);
            
            string key = PartsType.CodeEditor.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, CodeEditorScript.prop_text, Properties.ScriptRes.str_js_text, type_string);
                AddListMember(members, CodeEditorScript.prop_seltext, Properties.ScriptRes.str_js_TextBase_seltext, type_number);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// calc is a method with null parameters, so typing "name.calc(" on a calculation part
        /// shows "()" with a Number result.
        /// </summary>
        private void CreateCalculatePartsDefine(string name) {
            partsdic.Add(name, PartsType.Calculation);
            
            string key = PartsType.Calculation.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, CalculationScript.prop_formula, Properties.ScriptRes.str_js_Calc_formula, type_string);
                AddListMember(members, CalculationScript.prop_calctype, Properties.ScriptRes.str_js_Calc_calctype, type_string);
                AddListMember(members, CalculationScript.func_calc, Properties.ScriptRes.str_js_Calc_calc, type_number, null);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Label lists add a text property and an image property on top of the base and on-form
        /// members.
        /// </summary>
        private void CreateLabelPartsDefine(string name) {
            partsdic.Add(name, PartsType.Label);

            string key = PartsType.Label.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, LabelScript.prop_text, Properties.ScriptRes.str_js_text, type_string);
                AddListMember(members, LabelScript.prop_image, Properties.ScriptRes.str_js_propimage, type_image);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// File viewer lists add path, full path and thumbnail; thumbnail reports type_image.
        /// </summary>
        private void CreateFileViewerPartsDefine(string name) {
            partsdic.Add(name, PartsType.FileViewer);

            string key = PartsType.FileViewer.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, FileViewerScript.prop_path, Properties.ScriptRes.str_js_FV_path, type_string);
                AddListMember(members, FileViewerScript.prop_fullpath, Properties.ScriptRes.str_js_FV_fullpath, type_string);
                AddListMember(members, FileViewerScript.prop_thumbnail, Properties.ScriptRes.str_js_FV_thumbnail, type_image);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// navigate is the only method this part type adds; it takes one string described by
        /// str_js_WB_navigate_pm.
        /// </summary>
        private void CreateWebBrowserPartsDefine(string name) {
            partsdic.Add(name, PartsType.WebBrowser);

            string key = PartsType.WebBrowser.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, WebBrowserScript.prop_url, Properties.ScriptRes.str_js_WB_url, type_string);
                AddListMember(members, WebBrowserScript.prop_html, Properties.ScriptRes.str_js_WB_html, type_string);
                AddListMember(members, WebBrowserScript.func_navigate, Properties.ScriptRes.str_js_WB_navigate, type_void, new ParamDefine[] { 
						new ParamDefine(type_string, Properties.ScriptRes.str_js_WB_navigate_pm)
					});
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Calendar lists add a single value property typed type_date.
        /// </summary>
        private void CreateCalendarPartsDefine(string name) {
            partsdic.Add(name, PartsType.Calendar);

            string key = PartsType.Calendar.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
				AddListMember(members, CalendarScript.prop_value, Properties.ScriptRes.str_js_Cld_value, type_date);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Buttons get the same pair of text and image properties as labels, under ButtonScript
        /// names.
        /// </summary>
        private void CreateButtonPartsDefine(string name) {
            partsdic.Add(name, PartsType.Button);

            string key = PartsType.Button.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
				AddListMember(members, ButtonScript.prop_text, Properties.ScriptRes.str_js_text, type_string);
                AddListMember(members, ButtonScript.prop_image, Properties.ScriptRes.str_js_propimage, type_image);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Checkbox lists add only the check property, typed type_bool.
        /// </summary>
        private void CreateCheckPartsDefine(string name) {
            partsdic.Add(name, PartsType.CheckBox);

            string key = PartsType.CheckBox.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, CheckScript.prop_check, Properties.ScriptRes.str_js_Chk_check, type_bool);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Combo box lists add three members after the shared ones, with number, string and image
        /// result types.
        /// </summary>
        private void CreateComboPartsDefine(string name) {
            partsdic.Add(name, PartsType.ComboBox);

            string key = PartsType.ComboBox.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, ComboScript.prop_value, Properties.ScriptRes.str_js_Cmb_value, type_number);
                AddListMember(members, ComboScript.prop_text, Properties.ScriptRes.str_js_Cmb_text, type_string);
                AddListMember(members, ComboScript.prop_text, Properties.ScriptRes.str_js_Cmb_image, type_image);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// Radio lists add a number value property and a string text property.
        /// </summary>
        private void CreateRadioPartsDefine(string name) {
            partsdic.Add(name, PartsType.RadioList);

            string key = PartsType.RadioList.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, RadioScript.prop_value, Properties.ScriptRes.str_js_Rdo_value, type_number);
                AddListMember(members, RadioScript.prop_text, Properties.ScriptRes.str_js_Rdo_text, type_string);
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// List parts add two count properties, plus getvalue and setvalue methods that take a
        /// Number and then a String; setvalue also takes a third Object.
        /// </summary>
        private void CreateListPartsDefine(string name) {
            partsdic.Add(name, PartsType.InternalList);

            string key = PartsType.InternalList.ToString();

            if (!listmembers.ContainsKey(key)) {
                ListMembers members = new ListMembers();
                CreateBaseDefine(members);
                CreatePartsOnFormDefine(members);
                AddListMember(members, ListScript.prop_count, Properties.ScriptRes.str_js_List_count, type_number);
                AddListMember(members, ListScript.prop_selcount, Properties.ScriptRes.str_js_List_selcount, type_string);
                AddListMember(members, ListScript.func_getvalue, Properties.ScriptRes.str_js_List_getvalue, type_object, new ParamDefine[] {
                    new ParamDefine(type_number, Properties.ScriptRes.str_js_List_value_pm1),
                    new ParamDefine(type_string, Properties.ScriptRes.str_js_List_value_pm2),
                });
                AddListMember(members, ListScript.func_setvalue, Properties.ScriptRes.str_js_List_setvalue, type_object, new ParamDefine[] {
                    new ParamDefine(type_number, Properties.ScriptRes.str_js_List_value_pm1),
                    new ParamDefine(type_string, Properties.ScriptRes.str_js_List_value_pm2),
                    new ParamDefine(type_object, Properties.ScriptRes.str_js_List_setvalue_pm3),
                });
                listmembers.Add(key, members);
            }
        }

        /// <summary>
        /// 定義ファイルからコード補完辞書を作る
        /// </summary>
        /// <param name="path"></param>
        public void CreateDictionaryFromDBFormData(string path) {
            // Loads a form definition file and rebuilds the maps from it. Any failure to open or
            // parse the file is swallowed and leaves dbdata null, in which case nothing is rebuilt
            // and partsdic keeps its previous contents.
            DBFormData dbdata = null;

            System.IO.FileStream stream = null;
            try {
                stream = System.IO.File.OpenRead(path);
                dbdata = new DBFormData(stream);
            }
            catch (Exception) {
                dbdata = null;
            }
            finally {
                // The stream is closed in finally, whether or not DBFormData construction
                // succeeded.
                if (stream != null) stream.Close();
            }

            if (dbdata != null) {
                CreateDictionaryFromDBFormData(dbdata);
            }
        }

        /// <summary>
        /// 部品定義データからコード補完辞書を作る
        /// </summary>
        /// <param name="data"></param>
        public void CreateDictionaryFromDBFormData(DBFormData data) {
            // partsdic is rebuilt from scratch, but listmembers keeps type lists from earlier
            // builds, so only the name-to-type map changes between forms.
            partsdic.Clear();
            
            // The form is always registered here, whether or not the part list contains it; the
            // PartsList path registers it only when a Form entry appears.
            CreateFormDefine();

            // Each part is tested against the DB part classes in this order and the first match
            // wins; a part that matches none is ignored and gets no completion entry.
            List<DBPartsOnForm> parts_list = data.EnumAllParts();
            foreach (DBPartsOnForm _p in parts_list) {
                if (_p is DBTextParts) {
                    CreateTextPartsDefine(_p.Name);
                }
                else if (_p is DBMaskParts) {
                    CreateMaskPartsDefine(_p.Name);
                }
                else if (_p is DBCodeEditorParts) {
                    CreateCodePartsDefine(_p.Name);
                }
                else if (_p is DBLabelParts) {
                    CreateLabelPartsDefine(_p.Name);
                }
                else if (_p is DBFileViewerParts) {
                    CreateFileViewerPartsDefine(_p.Name);
                }
                else if (_p is DBWebBrowserParts) {
                    CreateWebBrowserPartsDefine(_p.Name);
                }
                else if (_p is DBCalculateParts) {
                    CreateCalculatePartsDefine(_p.Name);
                }
                else if (_p is DBCalendarParts) {
                    CreateCalendarPartsDefine(_p.Name);
                }
                else if (_p is DBButtonParts) {
                    CreateButtonPartsDefine(_p.Name);
                }
                else if (_p is DBCheckParts) {
                    CreateCheckPartsDefine(_p.Name);
                }
                else if (_p is DBComboParts) {
                    CreateComboPartsDefine(_p.Name);
                }
                else if (_p is DBRadioParts) {
                    CreateRadioPartsDefine(_p.Name);
                }
                else if (_p is DBInternalListParts) {
                    CreateListPartsDefine(_p.Name);
                }
            }
        }

        /// <summary>
        /// 部品定義データからコード補完辞書を作る
        /// </summary>
        /// <param name="path"></param>
        public void CreateDictonaryFromPartsList(string path) {
            // PartsList.Load receives the hosting form from FindForm(); a null result leaves
            // partsdic unchanged.
            PartsList plist = PartsList.Load(path, this.FindForm());
            if (plist != null) {
                CreateDictonaryFromPartsList(plist);
            }
        }

        /// <summary>
        /// 部品定義データからコード補完辞書を作る
        /// </summary>
        /// <param name="plist"></param>
        public void CreateDictonaryFromPartsList(PartsList plist) {
            // Unlike the DBFormData path, the form is not added automatically. Only a
            // PartsType.Form entry in plist calls CreateFormDefine, and a second such entry makes
            // partsdic.Add throw because the key "Form" repeats.
            partsdic.Clear();

            foreach (EvreMex.PartsState.PartsBase p in plist) {
                switch (p.Type) {
                    case PartsType.Form: CreateFormDefine(); break;
                    case PartsType.SimpleText: CreateTextPartsDefine(p.Name); break;
                    case PartsType.MaskedText: CreateMaskPartsDefine(p.Name); break;
                    case PartsType.CodeEditor: CreateCodePartsDefine(p.Name); break;
                    case PartsType.Label: CreateLabelPartsDefine(p.Name); break;
                    case PartsType.FileViewer: CreateFileViewerPartsDefine(p.Name); break;
                    case PartsType.Calculation: CreateCalculatePartsDefine(p.Name); break;
                    case PartsType.WebBrowser: CreateWebBrowserPartsDefine(p.Name); break;
                    case PartsType.Button: CreateButtonPartsDefine(p.Name); break;
                    case PartsType.CheckBox: CreateCheckPartsDefine(p.Name); break;
                    case PartsType.ComboBox: CreateComboPartsDefine(p.Name); break;
                    case PartsType.RadioList: CreateRadioPartsDefine(p.Name); break;
                    case PartsType.InternalList: CreateListPartsDefine(p.Name); break;
                    // Types without a case are skipped and get no partsdic entry on this path.
                    default: break;
                }
            }
        }

        /// <summary>
        /// Splits the text before a typed '.' or '(' into a receiver and a member name. The typed
        /// character is taken to sit just before the caret position pt, so pos starts on the last
        /// character before it.
        /// </summary>
        private void GetKeyword(Point pt, out string _method, out string _class) {
            string text = this.Source.Text;
            // Example: for "Math.max(" with the caret after '(', the absolute position is 9, pos
            // becomes 7 (the 'x') and text[8] is '('.
            int pos = this.Source.TextPointToAbsolutePosition(pt) - 2;

            // A '.' just before the caret means only a receiver is wanted; for example, "Form1."
            // yields _class "Form1" and an empty _method.
            bool classonly = text[pos + 1] == '.';
            string m = GetKeyword(ref pos);

            if (classonly) {
                _class = m;
                _method = string.Empty;
            }
            else {
                _method = m;
                _class = string.Empty;

                // Otherwise pos now sits on the first letter of the method name. If the character
                // before it is not '(', stepping back two skips that one separator and reads the
                // word ending there as the class. "Math.max(" gives _class "Math", while "a =
                // max(" lands on '=' and yields an empty class, which selects the common list. The
                // pos > 2 test leaves the class empty when the method name starts within the first
                // three characters.
                if (pos > 2 && this.Source.Text[pos - 1] != '(') {
                    pos -= 2;
                    _class = GetKeyword(ref pos);
                }
            }
        }

        /// <summary>
        /// Word characters for receivers and members are letters, digits and '_'; '$' and every
        /// other character ends a word.
        /// </summary>
        private bool IsKeywordChar(char c) {
            return (char.IsLetterOrDigit(c) || c == '_');
        }

        /// <summary>
        /// Returns the word ending at pos and moves pos to the word's first character. If text[pos]
        /// is not itself a word character, the result is empty and pos ends one past it, as when
        /// pos starts on '=' in "a = max(".
        /// </summary>
        private string GetKeyword(ref int pos) {
            QWhale.Editor.TextSource.ITextSource src = this.Source;
            int start;
            int p;

            // 文字が先頭で打たれたときは前に語がない
            if (pos < 0) return string.Empty;

            // Scans backward until a non-word character. The loop stops at index 0 without testing
            // it, so a word that reaches the start of the text always includes the first
            // character.
            for (start = pos; start > 0; start--) {
                char c = src.Text[start];
                if (!IsKeywordChar(c)) {
                    // Steps forward past the separator so start points at the word's first
                    // character.
                    start++;
                    break;
                }
            }
            p = pos;
            pos = start;

            // The length p - start + 1 covers start through the original pos inclusive; for "Math"
            // at 0..3 it is 3 - 0 + 1 = 4.
            return src.Text.Substring(start, p - start + 1);
        }

        #region パネルから作った定義情報をプロパティに追加する

        /// <summary>
        /// Records a part added elsewhere; the form is skipped because its "Form" entry comes from
        /// CreateFormDefine. Only the name is mapped here, the type's member list comes from the
        /// Create*Define methods, and Add throws if the name is already present.
        /// </summary>
        internal void OnAppendParts(EvreMex.PartsState.PartsBase p) {
            if (p.Type == PartsType.Form) return;
            partsdic.Add(p.Name, p.Type);
        }

        /// <summary>
        /// Removing an unknown name does nothing. The type's member list stays in listmembers,
        /// where other parts of that type still use it.
        /// </summary>
        internal void OnRemoveParts(EvreMex.PartsState.PartsBase p) {
            if (p.Type == PartsType.Form) return;
            if (partsdic.ContainsKey(p.Name)) {
                partsdic.Remove(p.Name);
            }
        }

        /// <summary>
        /// Moves the type from oldname to newname; an unknown oldname does nothing. If newname is
        /// already a key, Add throws after oldname has been removed.
        /// </summary>
        internal void OnChangePartsName(string oldname, string newname) {
            if (partsdic.ContainsKey(oldname)) {
                PartsType type = partsdic[oldname];
                partsdic.Remove(oldname);
                partsdic.Add(newname, type);
            }
        }

        #endregion

        #region コードアシストのイベント

        /// <summary>
        /// Handles only completion triggered by typing: '.' shows the member list for the receiver,
        /// '(' shows the signatures of matching methods, and any other character does nothing here.
        /// </summary>
        private void OnNeedCodeCompletion(object sender, QWhale.Syntax.CodeCompletionArgs e) {
            if (e.CompletionType == QWhale.Syntax.CodeCompletionType.UserInput) {
                string methodname, classname;

                // ピリオドを入力すると部品を探す
                if (e.KeyChar == '.') {
                    // Only _class is used on this path; for '.', GetKeyword returns the word
                    // before the dot as the class.
                    GetKeyword(e.StartPosition, out methodname, out classname);
                    // クラスを探す
                    if (!listmembers.ContainsKey(classname)) {
                        // Resolution order is a direct listmembers key (built-in name, type name
                        // or "Form"), then a part name mapped to its type's name, then
                        // string.Empty for the common list. For a text box named name1, "name1."
                        // becomes "SimpleText".
                        if (partsdic.ContainsKey(classname)) {
                            classname = partsdic[classname].ToString();
                        }
                        else {
                            // An unknown receiver, or an empty one such as a '.' typed at the
                            // start of the text, falls back to the common list.
                            classname = string.Empty;
                        }
                    }

                    // 指定したパーツから探す
                    QWhale.Syntax.CodeCompletion.IListMembers mems = listmembers[classname];
                    // This is the shared instance stored in listmembers, so these flags are
                    // written onto it each time: descriptions are shown, while parameters,
                    // qualifiers and results are not.
                    mems.ShowDescriptions = true;
                    mems.ShowParams = false;
                    mems.ShowQualifiers = false;
                    mems.ShowResults = false;

                    // ToolTip is false here and true for '(', which separates the selectable
                    // member list from the signature display.
                    e.Provider = mems;
                    e.NeedShow = true;
                    e.ToolTip = false;
                }
                // 括弧を入力するとその関数を探す
                else if (e.KeyChar == '(') {
                    // For '(' both outputs are used: the method name and, when there is one, the
                    // receiver before it.
                    GetKeyword(e.StartPosition, out methodname, out classname);
                    // クラスを探す
                    if (!listmembers.ContainsKey(classname)) {
                        // Same resolution as for '.'; with an unknown receiver the common list is
                        // searched, so "x.indexOf(" still finds indexOf.
                        if (partsdic.ContainsKey(classname)) {
                            classname = partsdic[classname].ToString();
                        }
                        else {
                            classname = string.Empty;
                        }
                    }

                    // 指定したパーツから探す
                    QWhale.Syntax.CodeCompletion.IListMembers mems = new ListMembers();
                    // A new list holding only the matching methods is built on each keystroke, so
                    // the shared lists in listmembers are not changed on this path.
                    mems.ShowDescriptions = true;
                    mems.ShowResults = true;
                    mems.ShowParams = true;
                    mems.ShowQualifiers = false;

                    // Every member of the resolved list is scanned and every entry with a matching
                    // Name is kept, so a name registered twice, like concat in the common list,
                    // yields two signatures.
                    foreach (QWhale.Syntax.CodeCompletion.ICodeCompletionProviderItem item in listmembers[classname]) {
                        QWhale.Syntax.CodeCompletion.IListMember target = (QWhale.Syntax.CodeCompletion.IListMember)item;
                        // ImageIndex 1 marks methods (the five-argument AddListMember), so
                        // properties with a matching name are never shown; the name test is
                        // case-sensitive string equality.
                        if (target.Name == methodname && target.ImageIndex == 1) {
                            QWhale.Syntax.CodeCompletion.IListMember m = mems.AddListMember();
                            m.Name = target.Name;
                            m.Description = target.Description;
                            m.DataType = target.DataType;
                            
                            // needC starts true so the first parameter gets no leading comma; each
                            // later parameter is preceded by ", ".
                            bool needC = true;
                            StringBuilder sb = new StringBuilder("(");
                            if (target.Parameters != null) {
                                // Each parameter renders as "DataType [Description]"; for Math.pow
                                // the text becomes "(Number [v1], Number [v2])", where v1 and v2
                                // are the str_js_value1 and str_js_value2 texts.
                                foreach (QWhale.Syntax.CodeCompletion.IParameterMember pm in target.Parameters) {
                                    if (!needC) sb.Append(", ");
                                    sb.Append(pm.DataType);
                                    sb.Append(" ");
                                    sb.Append("[");
                                    sb.Append(pm.Description);
                                    sb.Append("]");
                                    needC = false;
                                }
                            }
                            sb.Append(")");
                            // ParamText always starts with '(' and ends with ')', so a method
                            // without Parameters shows "()".
                            m.ParamText = sb.ToString();
                        }
                    }

                    // If no method matched, Provider and NeedShow are left untouched and nothing
                    // is shown, so typing "Math.foo(" does nothing.
                    if (mems.Count > 0) {
                        e.Provider = mems;
                        e.NeedShow = true;
                        e.ToolTip = true;
                    }
                }
            }
        }
        #endregion
	}
}
