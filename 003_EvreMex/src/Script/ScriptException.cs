/*
 * Turns a numeric script error code and a line number into an exception with a readable,
 * localizable message. The constructor passes the code, line and optional arguments to the static
 * GetErrorMessage inside its base call, so the message is built before the instance exists.
 * GetErrorMessage maps the number through the private JSErrNum enum to a resource key and reads
 * the text from a ResourceManager that the static constructor creates once. It then fills in the
 * arguments and puts the line in front. The raw code and line are kept in fields and exposed
 * through ErrNo, ErrLine and FunctionNotFoundErr, so callers can branch on the code instead of
 * parsing Message.
 */
using System;
using System.Data;
using System.Text;
namespace EvreMex.Script
{
    /// <summary>
    /// Carries two things: the finished text through Exception.Message, and the raw code and line
    /// as unsigned numbers. Zero is accepted for both. A zero line means the message has no line
    /// prefix, and a zero code gives the fallback text.
    /// </summary>
    public class ScriptException : Exception
    {
        /// <summary>
        /// Names the error codes the constructor accepts. Each member's value depends on its
        /// position: the first 35 members spell out 0 to 34, and every later member takes the
        /// previous value plus one. Inserting, removing or reordering a member after the explicit
        /// block shifts the code of every member below it, which changes the message an existing
        /// numeric code selects. The member names also serve, as strings, as the resource keys in
        /// GetErrorMessage.
        /// </summary>
        private enum JSErrNum
        {
            /// <summary>
            /// Code 0 has no case in the switch, so passing 0 yields the text "Other error".
            /// </summary>
            JSMSG_NOT_AN_ERROR = 0,
            /// <summary>
            /// The explicit values from here down keep codes 1 to 34 fixed, whatever happens to the
            /// implicitly numbered tail below.
            /// </summary>
            JSMSG_NOT_DEFINED = 1,
            JSMSG_INACTIVE = 2,
            JSMSG_MORE_ARGS_NEEDED = 3,
            JSMSG_BAD_CHAR = 4,
            JSMSG_BAD_TYPE = 5,
            JSMSG_CANT_LOCK = 6,
            JSMSG_CANT_UNLOCK = 7,
            JSMSG_INCOMPATIBLE_PROTO = 8,
            JSMSG_NO_CONSTRUCTOR = 9,
            JSMSG_CANT_ALIAS = 10,
            JSMSG_NOT_SCRIPTED_FUNCTION = 11,
            JSMSG_BAD_SORT_ARG = 12,
            JSMSG_BAD_ATOMIC_NUMBER = 13,
            JSMSG_TOO_MANY_LITERALS = 14,
            JSMSG_CANT_WATCH = 15,
            JSMSG_STACK_UNDERFLOW = 16,
            JSMSG_NEED_DIET = 17,
            JSMSG_TOO_MANY_LOCAL_ROOTS = 18,
            JSMSG_READ_ONLY = 19,
            JSMSG_BAD_FORMAL = 20,
            JSMSG_BAD_ITERATOR = 21,
            /// <summary>
            /// Code 22, the only value that FunctionNotFoundErr tests for.
            /// </summary>
            JSMSG_NOT_FUNCTION = 22,
            JSMSG_NOT_CONSTRUCTOR = 23,
            JSMSG_STACK_OVERFLOW = 24,
            JSMSG_NOT_EXPORTED = 25,
            JSMSG_OVER_RECURSED = 26,
            JSMSG_IN_NOT_OBJECT = 27,
            JSMSG_BAD_NEW_RESULT = 28,
            JSMSG_BAD_SHARP_DEF = 29,
            JSMSG_BAD_SHARP_USE = 30,
            JSMSG_BAD_INSTANCEOF_RHS = 31,
            JSMSG_BAD_BYTECODE = 32,
            JSMSG_BAD_RADIX = 33,
            /// <summary>
            /// Code 34, the last member with an explicit value.
            /// </summary>
            JSMSG_PAREN_BEFORE_LET = 34,
            /// <summary>
            /// First implicitly numbered member. It takes 35, one more than the member above, and
            /// each member after it adds one. For example, the fifth member from here has code 39.
            /// </summary>
            JSMSG_CANT_CONVERT,
            JSMSG_CYCLIC_VALUE,
            JSMSG_PERMANENT,
            JSMSG_CANT_CONVERT_TO,
            JSMSG_NO_PROPERTIES,
            JSMSG_CANT_FIND_CLASS,
            JSMSG_CANT_XDR_CLASS,
            JSMSG_BYTECODE_TOO_BIG,
            JSMSG_UNKNOWN_FORMAT,
            JSMSG_TOO_MANY_CON_ARGS,
            JSMSG_TOO_MANY_FUN_ARGS,
            JSMSG_BAD_QUANTIFIER,
            JSMSG_MIN_TOO_BIG,
            JSMSG_MAX_TOO_BIG,
            JSMSG_OUT_OF_ORDER,
            JSMSG_BAD_DESTRUCT_DECL,
            JSMSG_BAD_DESTRUCT_ASS,
            JSMSG_PAREN_AFTER_LET,
            JSMSG_CURLY_AFTER_LET,
            JSMSG_MISSING_PAREN,
            JSMSG_UNTERM_CLASS,
            JSMSG_TRAILING_SLASH,
            JSMSG_BAD_CLASS_RANGE,
            JSMSG_BAD_FLAG,
            JSMSG_NO_INPUT,
            JSMSG_CANT_OPEN,
            JSMSG_BAD_STRING_MASK,
            JSMSG_UNMATCHED_RIGHT_PAREN,
            JSMSG_END_OF_DATA,
            /// <summary>
            /// Code 64 by counting: 35 plus the 29 members between JSMSG_CANT_CONVERT and this one.
            /// </summary>
            JSMSG_SEEK_BEYOND_START,
            JSMSG_SEEK_BEYOND_END,
            JSMSG_END_SEEK,
            JSMSG_WHITHER_WHENCE,
            JSMSG_BAD_SCRIPT_MAGIC,
            JSMSG_PAREN_BEFORE_FORMAL,
            JSMSG_MISSING_FORMAL,
            JSMSG_PAREN_AFTER_FORMAL,
            JSMSG_CURLY_BEFORE_BODY,
            JSMSG_CURLY_AFTER_BODY,
            JSMSG_PAREN_BEFORE_COND,
            JSMSG_PAREN_AFTER_COND,
            JSMSG_NO_IMPORT_NAME,
            JSMSG_NAME_AFTER_DOT,
            JSMSG_BRACKET_IN_INDEX,
            JSMSG_NO_EXPORT_NAME,
            JSMSG_PAREN_BEFORE_SWITCH,
            JSMSG_PAREN_AFTER_SWITCH,
            JSMSG_CURLY_BEFORE_SWITCH,
            JSMSG_COLON_AFTER_CASE,
            JSMSG_WHILE_AFTER_DO,
            JSMSG_PAREN_AFTER_FOR,
            JSMSG_SEMI_AFTER_FOR_INIT,
            JSMSG_SEMI_AFTER_FOR_COND,
            JSMSG_PAREN_AFTER_FOR_CTRL,
            /// <summary>
            /// Code 89, which is 35 plus 54 members after JSMSG_CANT_CONVERT.
            /// </summary>
            JSMSG_CURLY_BEFORE_TRY,
            JSMSG_CURLY_AFTER_TRY,
            JSMSG_PAREN_BEFORE_CATCH,
            JSMSG_CATCH_IDENTIFIER,
            JSMSG_PAREN_AFTER_CATCH,
            JSMSG_CURLY_BEFORE_CATCH,
            JSMSG_CURLY_AFTER_CATCH,
            JSMSG_CURLY_BEFORE_FINALLY,
            JSMSG_CURLY_AFTER_FINALLY,
            JSMSG_CATCH_OR_FINALLY,
            JSMSG_PAREN_BEFORE_WITH,
            JSMSG_PAREN_AFTER_WITH,
            JSMSG_CURLY_IN_COMPOUND,
            JSMSG_NO_VARIABLE_NAME,
            JSMSG_COLON_IN_COND,
            JSMSG_PAREN_AFTER_ARGS,
            JSMSG_BRACKET_AFTER_LIST,
            JSMSG_COLON_AFTER_ID,
            JSMSG_CURLY_AFTER_LIST,
            JSMSG_PAREN_IN_PAREN,
            JSMSG_SEMI_BEFORE_STMNT,
            /// <summary>
            /// Code 110 by the same count.
            /// </summary>
            JSMSG_NO_RETURN_VALUE,
            JSMSG_DUPLICATE_FORMAL,
            JSMSG_EQUAL_AS_ASSIGN,
            JSMSG_BAD_IMPORT,
            JSMSG_TOO_MANY_DEFAULTS,
            JSMSG_TOO_MANY_CASES,
            JSMSG_BAD_SWITCH,
            JSMSG_BAD_FOR_LEFTSIDE,
            JSMSG_CATCH_AFTER_GENERAL,
            JSMSG_CATCH_WITHOUT_TRY,
            JSMSG_FINALLY_WITHOUT_TRY,
            JSMSG_LABEL_NOT_FOUND,
            JSMSG_TOUGH_BREAK,
            JSMSG_BAD_CONTINUE,
            JSMSG_BAD_RETURN_OR_YIELD,
            JSMSG_BAD_LABEL,
            JSMSG_DUPLICATE_LABEL,
            JSMSG_VAR_HIDES_ARG,
            JSMSG_BAD_VAR_INIT,
            JSMSG_BAD_LEFTSIDE_OF_ASS,
            JSMSG_BAD_OPERAND,
            JSMSG_BAD_PROP_ID,
            JSMSG_RESERVED_ID,
            /// <summary>
            /// Code 133.
            /// </summary>
            JSMSG_SYNTAX_ERROR,
            JSMSG_BAD_SHARP_VAR_DEF,
            JSMSG_BAD_PROTOTYPE,
            JSMSG_MISSING_EXPONENT,
            JSMSG_OUT_OF_MEMORY,
            JSMSG_UNTERMINATED_STRING,
            JSMSG_TOO_MANY_PARENS,
            JSMSG_UNTERMINATED_COMMENT,
            JSMSG_UNTERMINATED_REGEXP,
            JSMSG_BAD_REGEXP_FLAG,
            JSMSG_SHARPVAR_TOO_BIG,
            JSMSG_ILLEGAL_CHARACTER,
            JSMSG_BAD_OCTAL,
            JSMSG_BAD_INDIRECT_CALL,
            /// <summary>
            /// Code 147.
            /// </summary>
            JSMSG_UNCAUGHT_EXCEPTION,
            JSMSG_INVALID_BACKREF,
            JSMSG_BAD_BACKREF,
            JSMSG_PRECISION_RANGE,
            JSMSG_BAD_GETTER_OR_SETTER,
            JSMSG_BAD_ARRAY_LENGTH,
            JSMSG_CANT_DESCRIBE_PROPS,
            JSMSG_BAD_APPLY_ARGS,
            JSMSG_REDECLARED_VAR,
            JSMSG_UNDECLARED_VAR,
            JSMSG_ANON_NO_RETURN_VALUE,
            JSMSG_DEPRECATED_USAGE,
            JSMSG_BAD_URI,
            JSMSG_GETTER_ONLY,
            JSMSG_TRAILING_COMMA,
            JSMSG_UNDEFINED_PROP,
            JSMSG_USELESS_EXPR,
            JSMSG_REDECLARED_PARAM,
            JSMSG_NEWREGEXP_FLAGGED,
            JSMSG_RESERVED_SLOT_RANGE,
            JSMSG_CANT_DECODE_PRINCIPALS,
            JSMSG_CANT_SEAL_OBJECT,
            JSMSG_TOO_MANY_CATCH_VARS,
            /// <summary>
            /// Code 170, the first of a run of members whose names refer to XML.
            /// </summary>
            JSMSG_BAD_XML_MARKUP,
            JSMSG_BAD_XML_CHARACTER,
            JSMSG_BAD_DEFAULT_XML_NAMESPACE,
            JSMSG_BAD_XML_NAME_SYNTAX,
            JSMSG_BRACKET_AFTER_ATTR_EXPR,
            JSMSG_NESTING_GENERATOR,
            JSMSG_CURLY_IN_XML_EXPR,
            JSMSG_BAD_XML_NAMESPACE,
            JSMSG_BAD_XML_ATTR_NAME,
            JSMSG_BAD_XML_NAME,
            JSMSG_BAD_XML_CONVERSION,
            JSMSG_BAD_XMLLIST_CONVERSION,
            JSMSG_BAD_GENERATOR_SEND,
            JSMSG_NO_ASSIGN_IN_XML_ATTR,
            JSMSG_BAD_XML_ATTR_VALUE,
            JSMSG_XML_TAG_NAME_MISMATCH,
            JSMSG_BAD_XML_TAG_SYNTAX,
            JSMSG_BAD_XML_LIST_SYNTAX,
            JSMSG_INCOMPATIBLE_METHOD,
            JSMSG_CANT_SET_XML_ATTRS,
            JSMSG_END_OF_XML_SOURCE,
            JSMSG_END_OF_XML_ENTITY,
            JSMSG_BAD_XML_QNAME,
            JSMSG_BAD_FOR_EACH_LOOP,
            JSMSG_BAD_XMLLIST_PUT,
            JSMSG_UNKNOWN_XML_ENTITY,
            JSMSG_BAD_XML_NCR,
            JSMSG_UNDEFINED_XML_NAME,
            JSMSG_DUPLICATE_XML_ATTR,
            JSMSG_TOO_MANY_FUN_VARS,
            JSMSG_ARRAY_INIT_TOO_BIG,
            JSMSG_REGEXP_TOO_COMPLEX,
            JSMSG_BUFFER_TOO_SMALL,
            JSMSG_BAD_SURROGATE_CHAR,
            JSMSG_UTF8_CHAR_TOO_LARGE,
            JSMSG_MALFORMED_UTF8_CHAR,
            /// <summary>
            /// Code 206.
            /// </summary>
            JSMSG_USER_DEFINED_ERROR,
            JSMSG_WRONG_CONSTRUCTOR,
            JSMSG_BAD_GENERATOR_RETURN,
            JSMSG_BAD_ANON_GENERATOR_RETURN,
            JSMSG_NAME_AFTER_FOR_PAREN,
            JSMSG_IN_AFTER_FOR_NAME,
            JSMSG_BAD_ITERATOR_RETURN,
            JSMSG_KEYWORD_NOT_NS,
            JSMSG_BAD_GENERATOR_YIELD,
            JSMSG_BAD_YIELD_SYNTAX,
            JSMSG_ARRAY_COMP_LEFTSIDE,
            JSMSG_YIELD_FROM_FILTER,
            JSMSG_COMPILE_EXECED_SCRIPT,
            /// <summary>
            /// Code 219, the highest value that has a case in GetErrorMessage.
            /// </summary>
            JSMSG_NON_LIST_XML_METHOD,
            /// <summary>
            /// Value 220, one past the last real code. It equals the number of members above it. It
            /// has no case, so 220 and any larger number, such as 500, fall through to "Other
            /// error".
            /// </summary>
            JSErr_Limit
         }
        /// <summary>
        /// Shared by all instances. It is assigned once in the static constructor and then only
        /// read, by every lookup in GetErrorMessage.
        /// </summary>
        private static System.Resources.ResourceManager rm;
        /// <summary>
        /// Raw code exactly as passed to the constructor. It is not checked against JSErrNum, so
        /// numbers with no member are kept unchanged. It is protected, so derived classes can read
        /// or reassign it; reassigning does not change the already built message.
        /// </summary>
        protected uint error_no;
        /// <summary>
        /// Line number as passed to the constructor; 0 when none is known. Like error_no, it has no
        /// effect on Message after construction.
        /// </summary>
        protected uint error_line;
        /// <summary>
        /// Runs once, before the first ScriptException is created or any static member is used, so
        /// rm is ready before GetErrorMessage reads it. The base name and the assembly holding this
        /// code decide which embedded resource set is searched. The ResourceManager constructor
        /// only records where to look. If the resources cannot be found, the failure appears at the
        /// first GetString call, inside the attempt to build a ScriptException, and that attempt
        /// then throws a different exception instead.
        /// </summary>
        static ScriptException()
        {
            rm = new System.Resources.ResourceManager("EvreMex.DBForm.Script.Errors", System.Reflection.Assembly.GetExecutingAssembly());
        }
        private static string GetErrorMessage(uint errline, uint error_no, string[] args)
        {
            // Stays null in two cases: when no case matches the code, or when the resource set has
            // no entry for the chosen key. A single fallback below handles both.
            string s = null;
            // The cast cannot fail, because any uint converts to the enum and values without a
            // named member simply match no case. With no default branch, codes 0, 220 and above
            // leave s null.
            switch((JSErrNum)error_no)
            {
                // Each case reads the resource whose key is the member's own name, written as a
                // plain string. Renaming a member without renaming the string and the resource
                // entry changes nothing at run time. A misspelled key returns null and so produces
                // the fallback text.
                case JSErrNum.JSMSG_NOT_DEFINED:
                    // GetString with only a name uses the current thread's UI culture. If
                    // culture-specific resources exist, the message language follows the caller's
                    // culture, falling back to the neutral resources.
                    s = rm.GetString("JSMSG_NOT_DEFINED");
                    break;
                // Codes 1 to 34 have explicit enum values, so these cases match the same numbers
                // however the later members are edited.
                case JSErrNum.JSMSG_INACTIVE:
                    s = rm.GetString("JSMSG_INACTIVE");
                    break;
                case JSErrNum.JSMSG_MORE_ARGS_NEEDED:
                    s = rm.GetString("JSMSG_MORE_ARGS_NEEDED");
                    break;
                case JSErrNum.JSMSG_BAD_CHAR:
                    s = rm.GetString("JSMSG_BAD_CHAR");
                    break;
                case JSErrNum.JSMSG_BAD_TYPE:
                    s = rm.GetString("JSMSG_BAD_TYPE");
                    break;
                case JSErrNum.JSMSG_CANT_LOCK:
                    s = rm.GetString("JSMSG_CANT_LOCK");
                    break;
                case JSErrNum.JSMSG_CANT_UNLOCK:
                    s = rm.GetString("JSMSG_CANT_UNLOCK");
                    break;
                case JSErrNum.JSMSG_INCOMPATIBLE_PROTO:
                    s = rm.GetString("JSMSG_INCOMPATIBLE_PROTO");
                    break;
                case JSErrNum.JSMSG_NO_CONSTRUCTOR:
                    s = rm.GetString("JSMSG_NO_CONSTRUCTOR");
                    break;
                case JSErrNum.JSMSG_CANT_ALIAS:
                    s = rm.GetString("JSMSG_CANT_ALIAS");
                    break;
                case JSErrNum.JSMSG_NOT_SCRIPTED_FUNCTION:
                    s = rm.GetString("JSMSG_NOT_SCRIPTED_FUNCTION");
                    break;
                case JSErrNum.JSMSG_BAD_SORT_ARG:
                    s = rm.GetString("JSMSG_BAD_SORT_ARG");
                    break;
                case JSErrNum.JSMSG_BAD_ATOMIC_NUMBER:
                    s = rm.GetString("JSMSG_BAD_ATOMIC_NUMBER");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_LITERALS:
                    s = rm.GetString("JSMSG_TOO_MANY_LITERALS");
                    break;
                case JSErrNum.JSMSG_CANT_WATCH:
                    s = rm.GetString("JSMSG_CANT_WATCH");
                    break;
                case JSErrNum.JSMSG_STACK_UNDERFLOW:
                    s = rm.GetString("JSMSG_STACK_UNDERFLOW");
                    break;
                case JSErrNum.JSMSG_NEED_DIET:
                    s = rm.GetString("JSMSG_NEED_DIET");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_LOCAL_ROOTS:
                    s = rm.GetString("JSMSG_TOO_MANY_LOCAL_ROOTS");
                    break;
                case JSErrNum.JSMSG_READ_ONLY:
                    s = rm.GetString("JSMSG_READ_ONLY");
                    break;
                case JSErrNum.JSMSG_BAD_FORMAL:
                    s = rm.GetString("JSMSG_BAD_FORMAL");
                    break;
                case JSErrNum.JSMSG_BAD_ITERATOR:
                    s = rm.GetString("JSMSG_BAD_ITERATOR");
                    break;
                // Code 22. It is also the code that FunctionNotFoundErr reports as true, so an
                // exception built with this message can be recognised without reading the text.
                case JSErrNum.JSMSG_NOT_FUNCTION:
                    s = rm.GetString("JSMSG_NOT_FUNCTION");
                    break;
                case JSErrNum.JSMSG_NOT_CONSTRUCTOR:
                    s = rm.GetString("JSMSG_NOT_CONSTRUCTOR");
                    break;
                case JSErrNum.JSMSG_STACK_OVERFLOW:
                    s = rm.GetString("JSMSG_STACK_OVERFLOW");
                    break;
                case JSErrNum.JSMSG_NOT_EXPORTED:
                    s = rm.GetString("JSMSG_NOT_EXPORTED");
                    break;
                case JSErrNum.JSMSG_OVER_RECURSED:
                    s = rm.GetString("JSMSG_OVER_RECURSED");
                    break;
                case JSErrNum.JSMSG_IN_NOT_OBJECT:
                    s = rm.GetString("JSMSG_IN_NOT_OBJECT");
                    break;
                case JSErrNum.JSMSG_BAD_NEW_RESULT:
                    s = rm.GetString("JSMSG_BAD_NEW_RESULT");
                    break;
                case JSErrNum.JSMSG_BAD_SHARP_DEF:
                    s = rm.GetString("JSMSG_BAD_SHARP_DEF");
                    break;
                case JSErrNum.JSMSG_BAD_SHARP_USE:
                    s = rm.GetString("JSMSG_BAD_SHARP_USE");
                    break;
                case JSErrNum.JSMSG_BAD_INSTANCEOF_RHS:
                    s = rm.GetString("JSMSG_BAD_INSTANCEOF_RHS");
                    break;
                case JSErrNum.JSMSG_BAD_BYTECODE:
                    s = rm.GetString("JSMSG_BAD_BYTECODE");
                    break;
                case JSErrNum.JSMSG_BAD_RADIX:
                    s = rm.GetString("JSMSG_BAD_RADIX");
                    break;
                // Code 34, the last case whose number is fixed explicitly in the enum.
                case JSErrNum.JSMSG_PAREN_BEFORE_LET:
                    s = rm.GetString("JSMSG_PAREN_BEFORE_LET");
                    break;
                // Code 35, the first case whose number comes from member order in JSErrNum. From
                // here on, a caller's number selects this case only while the enum order stays the
                // same.
                case JSErrNum.JSMSG_CANT_CONVERT:
                    s = rm.GetString("JSMSG_CANT_CONVERT");
                    break;
                case JSErrNum.JSMSG_CYCLIC_VALUE:
                    s = rm.GetString("JSMSG_CYCLIC_VALUE");
                    break;
                case JSErrNum.JSMSG_PERMANENT:
                    s = rm.GetString("JSMSG_PERMANENT");
                    break;
                case JSErrNum.JSMSG_CANT_CONVERT_TO:
                    s = rm.GetString("JSMSG_CANT_CONVERT_TO");
                    break;
                case JSErrNum.JSMSG_NO_PROPERTIES:
                    s = rm.GetString("JSMSG_NO_PROPERTIES");
                    break;
                case JSErrNum.JSMSG_CANT_FIND_CLASS:
                    s = rm.GetString("JSMSG_CANT_FIND_CLASS");
                    break;
                case JSErrNum.JSMSG_CANT_XDR_CLASS:
                    s = rm.GetString("JSMSG_CANT_XDR_CLASS");
                    break;
                case JSErrNum.JSMSG_BYTECODE_TOO_BIG:
                    s = rm.GetString("JSMSG_BYTECODE_TOO_BIG");
                    break;
                case JSErrNum.JSMSG_UNKNOWN_FORMAT:
                    s = rm.GetString("JSMSG_UNKNOWN_FORMAT");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_CON_ARGS:
                    s = rm.GetString("JSMSG_TOO_MANY_CON_ARGS");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_FUN_ARGS:
                    s = rm.GetString("JSMSG_TOO_MANY_FUN_ARGS");
                    break;
                case JSErrNum.JSMSG_BAD_QUANTIFIER:
                    s = rm.GetString("JSMSG_BAD_QUANTIFIER");
                    break;
                case JSErrNum.JSMSG_MIN_TOO_BIG:
                    s = rm.GetString("JSMSG_MIN_TOO_BIG");
                    break;
                case JSErrNum.JSMSG_MAX_TOO_BIG:
                    s = rm.GetString("JSMSG_MAX_TOO_BIG");
                    break;
                case JSErrNum.JSMSG_OUT_OF_ORDER:
                    s = rm.GetString("JSMSG_OUT_OF_ORDER");
                    break;
                case JSErrNum.JSMSG_BAD_DESTRUCT_DECL:
                    s = rm.GetString("JSMSG_BAD_DESTRUCT_DECL");
                    break;
                case JSErrNum.JSMSG_BAD_DESTRUCT_ASS:
                    s = rm.GetString("JSMSG_BAD_DESTRUCT_ASS");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_LET:
                    s = rm.GetString("JSMSG_PAREN_AFTER_LET");
                    break;
                case JSErrNum.JSMSG_CURLY_AFTER_LET:
                    s = rm.GetString("JSMSG_CURLY_AFTER_LET");
                    break;
                // The order of cases has no effect on matching, because the switch compares
                // values. Keeping the cases in enum order only makes it easier to see which
                // members have a case.
                case JSErrNum.JSMSG_MISSING_PAREN:
                    s = rm.GetString("JSMSG_MISSING_PAREN");
                    break;
                case JSErrNum.JSMSG_UNTERM_CLASS:
                    s = rm.GetString("JSMSG_UNTERM_CLASS");
                    break;
                case JSErrNum.JSMSG_TRAILING_SLASH:
                    s = rm.GetString("JSMSG_TRAILING_SLASH");
                    break;
                case JSErrNum.JSMSG_BAD_CLASS_RANGE:
                    s = rm.GetString("JSMSG_BAD_CLASS_RANGE");
                    break;
                case JSErrNum.JSMSG_BAD_FLAG:
                    s = rm.GetString("JSMSG_BAD_FLAG");
                    break;
                case JSErrNum.JSMSG_NO_INPUT:
                    s = rm.GetString("JSMSG_NO_INPUT");
                    break;
                case JSErrNum.JSMSG_CANT_OPEN:
                    s = rm.GetString("JSMSG_CANT_OPEN");
                    break;
                case JSErrNum.JSMSG_BAD_STRING_MASK:
                    s = rm.GetString("JSMSG_BAD_STRING_MASK");
                    break;
                case JSErrNum.JSMSG_UNMATCHED_RIGHT_PAREN:
                    s = rm.GetString("JSMSG_UNMATCHED_RIGHT_PAREN");
                    break;
                case JSErrNum.JSMSG_END_OF_DATA:
                    s = rm.GetString("JSMSG_END_OF_DATA");
                    break;
                case JSErrNum.JSMSG_SEEK_BEYOND_START:
                    s = rm.GetString("JSMSG_SEEK_BEYOND_START");
                    break;
                case JSErrNum.JSMSG_SEEK_BEYOND_END:
                    s = rm.GetString("JSMSG_SEEK_BEYOND_END");
                    break;
                case JSErrNum.JSMSG_END_SEEK:
                    s = rm.GetString("JSMSG_END_SEEK");
                    break;
                case JSErrNum.JSMSG_WHITHER_WHENCE:
                    s = rm.GetString("JSMSG_WHITHER_WHENCE");
                    break;
                case JSErrNum.JSMSG_BAD_SCRIPT_MAGIC:
                    s = rm.GetString("JSMSG_BAD_SCRIPT_MAGIC");
                    break;
                case JSErrNum.JSMSG_PAREN_BEFORE_FORMAL:
                    s = rm.GetString("JSMSG_PAREN_BEFORE_FORMAL");
                    break;
                case JSErrNum.JSMSG_MISSING_FORMAL:
                    s = rm.GetString("JSMSG_MISSING_FORMAL");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_FORMAL:
                    s = rm.GetString("JSMSG_PAREN_AFTER_FORMAL");
                    break;
                case JSErrNum.JSMSG_CURLY_BEFORE_BODY:
                    s = rm.GetString("JSMSG_CURLY_BEFORE_BODY");
                    break;
                case JSErrNum.JSMSG_CURLY_AFTER_BODY:
                    s = rm.GetString("JSMSG_CURLY_AFTER_BODY");
                    break;
                case JSErrNum.JSMSG_PAREN_BEFORE_COND:
                    s = rm.GetString("JSMSG_PAREN_BEFORE_COND");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_COND:
                    s = rm.GetString("JSMSG_PAREN_AFTER_COND");
                    break;
                case JSErrNum.JSMSG_NO_IMPORT_NAME:
                    s = rm.GetString("JSMSG_NO_IMPORT_NAME");
                    break;
                case JSErrNum.JSMSG_NAME_AFTER_DOT:
                    s = rm.GetString("JSMSG_NAME_AFTER_DOT");
                    break;
                case JSErrNum.JSMSG_BRACKET_IN_INDEX:
                    s = rm.GetString("JSMSG_BRACKET_IN_INDEX");
                    break;
                case JSErrNum.JSMSG_NO_EXPORT_NAME:
                    s = rm.GetString("JSMSG_NO_EXPORT_NAME");
                    break;
                case JSErrNum.JSMSG_PAREN_BEFORE_SWITCH:
                    s = rm.GetString("JSMSG_PAREN_BEFORE_SWITCH");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_SWITCH:
                    s = rm.GetString("JSMSG_PAREN_AFTER_SWITCH");
                    break;
                case JSErrNum.JSMSG_CURLY_BEFORE_SWITCH:
                    s = rm.GetString("JSMSG_CURLY_BEFORE_SWITCH");
                    break;
                case JSErrNum.JSMSG_COLON_AFTER_CASE:
                    s = rm.GetString("JSMSG_COLON_AFTER_CASE");
                    break;
                case JSErrNum.JSMSG_WHILE_AFTER_DO:
                    s = rm.GetString("JSMSG_WHILE_AFTER_DO");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_FOR:
                    s = rm.GetString("JSMSG_PAREN_AFTER_FOR");
                    break;
                case JSErrNum.JSMSG_SEMI_AFTER_FOR_INIT:
                    s = rm.GetString("JSMSG_SEMI_AFTER_FOR_INIT");
                    break;
                case JSErrNum.JSMSG_SEMI_AFTER_FOR_COND:
                    s = rm.GetString("JSMSG_SEMI_AFTER_FOR_COND");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_FOR_CTRL:
                    s = rm.GetString("JSMSG_PAREN_AFTER_FOR_CTRL");
                    break;
                // Worked value: a caller passing 89 lands here, since JSMSG_CURLY_BEFORE_TRY is 35
                // plus 54 members after JSMSG_CANT_CONVERT.
                case JSErrNum.JSMSG_CURLY_BEFORE_TRY:
                    s = rm.GetString("JSMSG_CURLY_BEFORE_TRY");
                    break;
                case JSErrNum.JSMSG_CURLY_AFTER_TRY:
                    s = rm.GetString("JSMSG_CURLY_AFTER_TRY");
                    break;
                case JSErrNum.JSMSG_PAREN_BEFORE_CATCH:
                    s = rm.GetString("JSMSG_PAREN_BEFORE_CATCH");
                    break;
                case JSErrNum.JSMSG_CATCH_IDENTIFIER:
                    s = rm.GetString("JSMSG_CATCH_IDENTIFIER");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_CATCH:
                    s = rm.GetString("JSMSG_PAREN_AFTER_CATCH");
                    break;
                case JSErrNum.JSMSG_CURLY_BEFORE_CATCH:
                    s = rm.GetString("JSMSG_CURLY_BEFORE_CATCH");
                    break;
                case JSErrNum.JSMSG_CURLY_AFTER_CATCH:
                    s = rm.GetString("JSMSG_CURLY_AFTER_CATCH");
                    break;
                case JSErrNum.JSMSG_CURLY_BEFORE_FINALLY:
                    s = rm.GetString("JSMSG_CURLY_BEFORE_FINALLY");
                    break;
                case JSErrNum.JSMSG_CURLY_AFTER_FINALLY:
                    s = rm.GetString("JSMSG_CURLY_AFTER_FINALLY");
                    break;
                case JSErrNum.JSMSG_CATCH_OR_FINALLY:
                    s = rm.GetString("JSMSG_CATCH_OR_FINALLY");
                    break;
                case JSErrNum.JSMSG_PAREN_BEFORE_WITH:
                    s = rm.GetString("JSMSG_PAREN_BEFORE_WITH");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_WITH:
                    s = rm.GetString("JSMSG_PAREN_AFTER_WITH");
                    break;
                case JSErrNum.JSMSG_CURLY_IN_COMPOUND:
                    s = rm.GetString("JSMSG_CURLY_IN_COMPOUND");
                    break;
                case JSErrNum.JSMSG_NO_VARIABLE_NAME:
                    s = rm.GetString("JSMSG_NO_VARIABLE_NAME");
                    break;
                case JSErrNum.JSMSG_COLON_IN_COND:
                    s = rm.GetString("JSMSG_COLON_IN_COND");
                    break;
                case JSErrNum.JSMSG_PAREN_AFTER_ARGS:
                    s = rm.GetString("JSMSG_PAREN_AFTER_ARGS");
                    break;
                case JSErrNum.JSMSG_BRACKET_AFTER_LIST:
                    s = rm.GetString("JSMSG_BRACKET_AFTER_LIST");
                    break;
                case JSErrNum.JSMSG_COLON_AFTER_ID:
                    s = rm.GetString("JSMSG_COLON_AFTER_ID");
                    break;
                case JSErrNum.JSMSG_CURLY_AFTER_LIST:
                    s = rm.GetString("JSMSG_CURLY_AFTER_LIST");
                    break;
                case JSErrNum.JSMSG_PAREN_IN_PAREN:
                    s = rm.GetString("JSMSG_PAREN_IN_PAREN");
                    break;
                case JSErrNum.JSMSG_SEMI_BEFORE_STMNT:
                    s = rm.GetString("JSMSG_SEMI_BEFORE_STMNT");
                    break;
                case JSErrNum.JSMSG_NO_RETURN_VALUE:
                    s = rm.GetString("JSMSG_NO_RETURN_VALUE");
                    break;
                case JSErrNum.JSMSG_DUPLICATE_FORMAL:
                    s = rm.GetString("JSMSG_DUPLICATE_FORMAL");
                    break;
                case JSErrNum.JSMSG_EQUAL_AS_ASSIGN:
                    s = rm.GetString("JSMSG_EQUAL_AS_ASSIGN");
                    break;
                case JSErrNum.JSMSG_BAD_IMPORT:
                    s = rm.GetString("JSMSG_BAD_IMPORT");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_DEFAULTS:
                    s = rm.GetString("JSMSG_TOO_MANY_DEFAULTS");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_CASES:
                    s = rm.GetString("JSMSG_TOO_MANY_CASES");
                    break;
                case JSErrNum.JSMSG_BAD_SWITCH:
                    s = rm.GetString("JSMSG_BAD_SWITCH");
                    break;
                case JSErrNum.JSMSG_BAD_FOR_LEFTSIDE:
                    s = rm.GetString("JSMSG_BAD_FOR_LEFTSIDE");
                    break;
                case JSErrNum.JSMSG_CATCH_AFTER_GENERAL:
                    s = rm.GetString("JSMSG_CATCH_AFTER_GENERAL");
                    break;
                case JSErrNum.JSMSG_CATCH_WITHOUT_TRY:
                    s = rm.GetString("JSMSG_CATCH_WITHOUT_TRY");
                    break;
                case JSErrNum.JSMSG_FINALLY_WITHOUT_TRY:
                    s = rm.GetString("JSMSG_FINALLY_WITHOUT_TRY");
                    break;
                case JSErrNum.JSMSG_LABEL_NOT_FOUND:
                    s = rm.GetString("JSMSG_LABEL_NOT_FOUND");
                    break;
                case JSErrNum.JSMSG_TOUGH_BREAK:
                    s = rm.GetString("JSMSG_TOUGH_BREAK");
                    break;
                case JSErrNum.JSMSG_BAD_CONTINUE:
                    s = rm.GetString("JSMSG_BAD_CONTINUE");
                    break;
                case JSErrNum.JSMSG_BAD_RETURN_OR_YIELD:
                    s = rm.GetString("JSMSG_BAD_RETURN_OR_YIELD");
                    break;
                case JSErrNum.JSMSG_BAD_LABEL:
                    s = rm.GetString("JSMSG_BAD_LABEL");
                    break;
                case JSErrNum.JSMSG_DUPLICATE_LABEL:
                    s = rm.GetString("JSMSG_DUPLICATE_LABEL");
                    break;
                case JSErrNum.JSMSG_VAR_HIDES_ARG:
                    s = rm.GetString("JSMSG_VAR_HIDES_ARG");
                    break;
                case JSErrNum.JSMSG_BAD_VAR_INIT:
                    s = rm.GetString("JSMSG_BAD_VAR_INIT");
                    break;
                case JSErrNum.JSMSG_BAD_LEFTSIDE_OF_ASS:
                    s = rm.GetString("JSMSG_BAD_LEFTSIDE_OF_ASS");
                    break;
                case JSErrNum.JSMSG_BAD_OPERAND:
                    s = rm.GetString("JSMSG_BAD_OPERAND");
                    break;
                case JSErrNum.JSMSG_BAD_PROP_ID:
                    s = rm.GetString("JSMSG_BAD_PROP_ID");
                    break;
                case JSErrNum.JSMSG_RESERVED_ID:
                    s = rm.GetString("JSMSG_RESERVED_ID");
                    break;
                // Code 133. Like every case, it returns the text exactly as stored, and any
                // placeholders in it are filled from args below.
                case JSErrNum.JSMSG_SYNTAX_ERROR:
                    s = rm.GetString("JSMSG_SYNTAX_ERROR");
                    break;
                case JSErrNum.JSMSG_BAD_SHARP_VAR_DEF:
                    s = rm.GetString("JSMSG_BAD_SHARP_VAR_DEF");
                    break;
                case JSErrNum.JSMSG_BAD_PROTOTYPE:
                    s = rm.GetString("JSMSG_BAD_PROTOTYPE");
                    break;
                case JSErrNum.JSMSG_MISSING_EXPONENT:
                    s = rm.GetString("JSMSG_MISSING_EXPONENT");
                    break;
                case JSErrNum.JSMSG_OUT_OF_MEMORY:
                    s = rm.GetString("JSMSG_OUT_OF_MEMORY");
                    break;
                case JSErrNum.JSMSG_UNTERMINATED_STRING:
                    s = rm.GetString("JSMSG_UNTERMINATED_STRING");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_PARENS:
                    s = rm.GetString("JSMSG_TOO_MANY_PARENS");
                    break;
                case JSErrNum.JSMSG_UNTERMINATED_COMMENT:
                    s = rm.GetString("JSMSG_UNTERMINATED_COMMENT");
                    break;
                case JSErrNum.JSMSG_UNTERMINATED_REGEXP:
                    s = rm.GetString("JSMSG_UNTERMINATED_REGEXP");
                    break;
                case JSErrNum.JSMSG_BAD_REGEXP_FLAG:
                    s = rm.GetString("JSMSG_BAD_REGEXP_FLAG");
                    break;
                case JSErrNum.JSMSG_SHARPVAR_TOO_BIG:
                    s = rm.GetString("JSMSG_SHARPVAR_TOO_BIG");
                    break;
                case JSErrNum.JSMSG_ILLEGAL_CHARACTER:
                    s = rm.GetString("JSMSG_ILLEGAL_CHARACTER");
                    break;
                case JSErrNum.JSMSG_BAD_OCTAL:
                    s = rm.GetString("JSMSG_BAD_OCTAL");
                    break;
                case JSErrNum.JSMSG_BAD_INDIRECT_CALL:
                    s = rm.GetString("JSMSG_BAD_INDIRECT_CALL");
                    break;
                // Code 147.
                case JSErrNum.JSMSG_UNCAUGHT_EXCEPTION:
                    s = rm.GetString("JSMSG_UNCAUGHT_EXCEPTION");
                    break;
                case JSErrNum.JSMSG_INVALID_BACKREF:
                    s = rm.GetString("JSMSG_INVALID_BACKREF");
                    break;
                case JSErrNum.JSMSG_BAD_BACKREF:
                    s = rm.GetString("JSMSG_BAD_BACKREF");
                    break;
                case JSErrNum.JSMSG_PRECISION_RANGE:
                    s = rm.GetString("JSMSG_PRECISION_RANGE");
                    break;
                case JSErrNum.JSMSG_BAD_GETTER_OR_SETTER:
                    s = rm.GetString("JSMSG_BAD_GETTER_OR_SETTER");
                    break;
                case JSErrNum.JSMSG_BAD_ARRAY_LENGTH:
                    s = rm.GetString("JSMSG_BAD_ARRAY_LENGTH");
                    break;
                case JSErrNum.JSMSG_CANT_DESCRIBE_PROPS:
                    s = rm.GetString("JSMSG_CANT_DESCRIBE_PROPS");
                    break;
                case JSErrNum.JSMSG_BAD_APPLY_ARGS:
                    s = rm.GetString("JSMSG_BAD_APPLY_ARGS");
                    break;
                case JSErrNum.JSMSG_REDECLARED_VAR:
                    s = rm.GetString("JSMSG_REDECLARED_VAR");
                    break;
                case JSErrNum.JSMSG_UNDECLARED_VAR:
                    s = rm.GetString("JSMSG_UNDECLARED_VAR");
                    break;
                case JSErrNum.JSMSG_ANON_NO_RETURN_VALUE:
                    s = rm.GetString("JSMSG_ANON_NO_RETURN_VALUE");
                    break;
                case JSErrNum.JSMSG_DEPRECATED_USAGE:
                    s = rm.GetString("JSMSG_DEPRECATED_USAGE");
                    break;
                case JSErrNum.JSMSG_BAD_URI:
                    s = rm.GetString("JSMSG_BAD_URI");
                    break;
                case JSErrNum.JSMSG_GETTER_ONLY:
                    s = rm.GetString("JSMSG_GETTER_ONLY");
                    break;
                case JSErrNum.JSMSG_TRAILING_COMMA:
                    s = rm.GetString("JSMSG_TRAILING_COMMA");
                    break;
                case JSErrNum.JSMSG_UNDEFINED_PROP:
                    s = rm.GetString("JSMSG_UNDEFINED_PROP");
                    break;
                case JSErrNum.JSMSG_USELESS_EXPR:
                    s = rm.GetString("JSMSG_USELESS_EXPR");
                    break;
                case JSErrNum.JSMSG_REDECLARED_PARAM:
                    s = rm.GetString("JSMSG_REDECLARED_PARAM");
                    break;
                case JSErrNum.JSMSG_NEWREGEXP_FLAGGED:
                    s = rm.GetString("JSMSG_NEWREGEXP_FLAGGED");
                    break;
                case JSErrNum.JSMSG_RESERVED_SLOT_RANGE:
                    s = rm.GetString("JSMSG_RESERVED_SLOT_RANGE");
                    break;
                case JSErrNum.JSMSG_CANT_DECODE_PRINCIPALS:
                    s = rm.GetString("JSMSG_CANT_DECODE_PRINCIPALS");
                    break;
                case JSErrNum.JSMSG_CANT_SEAL_OBJECT:
                    s = rm.GetString("JSMSG_CANT_SEAL_OBJECT");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_CATCH_VARS:
                    s = rm.GetString("JSMSG_TOO_MANY_CATCH_VARS");
                    break;
                // Code 170. From here a run of cases reads keys whose names refer to XML, under
                // the same key-equals-name rule.
                case JSErrNum.JSMSG_BAD_XML_MARKUP:
                    s = rm.GetString("JSMSG_BAD_XML_MARKUP");
                    break;
                case JSErrNum.JSMSG_BAD_XML_CHARACTER:
                    s = rm.GetString("JSMSG_BAD_XML_CHARACTER");
                    break;
                case JSErrNum.JSMSG_BAD_DEFAULT_XML_NAMESPACE:
                    s = rm.GetString("JSMSG_BAD_DEFAULT_XML_NAMESPACE");
                    break;
                case JSErrNum.JSMSG_BAD_XML_NAME_SYNTAX:
                    s = rm.GetString("JSMSG_BAD_XML_NAME_SYNTAX");
                    break;
                case JSErrNum.JSMSG_BRACKET_AFTER_ATTR_EXPR:
                    s = rm.GetString("JSMSG_BRACKET_AFTER_ATTR_EXPR");
                    break;
                case JSErrNum.JSMSG_NESTING_GENERATOR:
                    s = rm.GetString("JSMSG_NESTING_GENERATOR");
                    break;
                case JSErrNum.JSMSG_CURLY_IN_XML_EXPR:
                    s = rm.GetString("JSMSG_CURLY_IN_XML_EXPR");
                    break;
                case JSErrNum.JSMSG_BAD_XML_NAMESPACE:
                    s = rm.GetString("JSMSG_BAD_XML_NAMESPACE");
                    break;
                case JSErrNum.JSMSG_BAD_XML_ATTR_NAME:
                    s = rm.GetString("JSMSG_BAD_XML_ATTR_NAME");
                    break;
                case JSErrNum.JSMSG_BAD_XML_NAME:
                    s = rm.GetString("JSMSG_BAD_XML_NAME");
                    break;
                case JSErrNum.JSMSG_BAD_XML_CONVERSION:
                    s = rm.GetString("JSMSG_BAD_XML_CONVERSION");
                    break;
                case JSErrNum.JSMSG_BAD_XMLLIST_CONVERSION:
                    s = rm.GetString("JSMSG_BAD_XMLLIST_CONVERSION");
                    break;
                case JSErrNum.JSMSG_BAD_GENERATOR_SEND:
                    s = rm.GetString("JSMSG_BAD_GENERATOR_SEND");
                    break;
                case JSErrNum.JSMSG_NO_ASSIGN_IN_XML_ATTR:
                    s = rm.GetString("JSMSG_NO_ASSIGN_IN_XML_ATTR");
                    break;
                case JSErrNum.JSMSG_BAD_XML_ATTR_VALUE:
                    s = rm.GetString("JSMSG_BAD_XML_ATTR_VALUE");
                    break;
                case JSErrNum.JSMSG_XML_TAG_NAME_MISMATCH:
                    s = rm.GetString("JSMSG_XML_TAG_NAME_MISMATCH");
                    break;
                case JSErrNum.JSMSG_BAD_XML_TAG_SYNTAX:
                    s = rm.GetString("JSMSG_BAD_XML_TAG_SYNTAX");
                    break;
                case JSErrNum.JSMSG_BAD_XML_LIST_SYNTAX:
                    s = rm.GetString("JSMSG_BAD_XML_LIST_SYNTAX");
                    break;
                case JSErrNum.JSMSG_INCOMPATIBLE_METHOD:
                    s = rm.GetString("JSMSG_INCOMPATIBLE_METHOD");
                    break;
                case JSErrNum.JSMSG_CANT_SET_XML_ATTRS:
                    s = rm.GetString("JSMSG_CANT_SET_XML_ATTRS");
                    break;
                case JSErrNum.JSMSG_END_OF_XML_SOURCE:
                    s = rm.GetString("JSMSG_END_OF_XML_SOURCE");
                    break;
                case JSErrNum.JSMSG_END_OF_XML_ENTITY:
                    s = rm.GetString("JSMSG_END_OF_XML_ENTITY");
                    break;
                case JSErrNum.JSMSG_BAD_XML_QNAME:
                    s = rm.GetString("JSMSG_BAD_XML_QNAME");
                    break;
                case JSErrNum.JSMSG_BAD_FOR_EACH_LOOP:
                    s = rm.GetString("JSMSG_BAD_FOR_EACH_LOOP");
                    break;
                case JSErrNum.JSMSG_BAD_XMLLIST_PUT:
                    s = rm.GetString("JSMSG_BAD_XMLLIST_PUT");
                    break;
                case JSErrNum.JSMSG_UNKNOWN_XML_ENTITY:
                    s = rm.GetString("JSMSG_UNKNOWN_XML_ENTITY");
                    break;
                case JSErrNum.JSMSG_BAD_XML_NCR:
                    s = rm.GetString("JSMSG_BAD_XML_NCR");
                    break;
                case JSErrNum.JSMSG_UNDEFINED_XML_NAME:
                    s = rm.GetString("JSMSG_UNDEFINED_XML_NAME");
                    break;
                case JSErrNum.JSMSG_DUPLICATE_XML_ATTR:
                    s = rm.GetString("JSMSG_DUPLICATE_XML_ATTR");
                    break;
                case JSErrNum.JSMSG_TOO_MANY_FUN_VARS:
                    s = rm.GetString("JSMSG_TOO_MANY_FUN_VARS");
                    break;
                case JSErrNum.JSMSG_ARRAY_INIT_TOO_BIG:
                    s = rm.GetString("JSMSG_ARRAY_INIT_TOO_BIG");
                    break;
                case JSErrNum.JSMSG_REGEXP_TOO_COMPLEX:
                    s = rm.GetString("JSMSG_REGEXP_TOO_COMPLEX");
                    break;
                case JSErrNum.JSMSG_BUFFER_TOO_SMALL:
                    s = rm.GetString("JSMSG_BUFFER_TOO_SMALL");
                    break;
                case JSErrNum.JSMSG_BAD_SURROGATE_CHAR:
                    s = rm.GetString("JSMSG_BAD_SURROGATE_CHAR");
                    break;
                case JSErrNum.JSMSG_UTF8_CHAR_TOO_LARGE:
                    s = rm.GetString("JSMSG_UTF8_CHAR_TOO_LARGE");
                    break;
                case JSErrNum.JSMSG_MALFORMED_UTF8_CHAR:
                    s = rm.GetString("JSMSG_MALFORMED_UTF8_CHAR");
                    break;
                // Code 206.
                case JSErrNum.JSMSG_USER_DEFINED_ERROR:
                    s = rm.GetString("JSMSG_USER_DEFINED_ERROR");
                    break;
                case JSErrNum.JSMSG_WRONG_CONSTRUCTOR:
                    s = rm.GetString("JSMSG_WRONG_CONSTRUCTOR");
                    break;
                case JSErrNum.JSMSG_BAD_GENERATOR_RETURN:
                    s = rm.GetString("JSMSG_BAD_GENERATOR_RETURN");
                    break;
                case JSErrNum.JSMSG_BAD_ANON_GENERATOR_RETURN:
                    s = rm.GetString("JSMSG_BAD_ANON_GENERATOR_RETURN");
                    break;
                case JSErrNum.JSMSG_NAME_AFTER_FOR_PAREN:
                    s = rm.GetString("JSMSG_NAME_AFTER_FOR_PAREN");
                    break;
                case JSErrNum.JSMSG_IN_AFTER_FOR_NAME:
                    s = rm.GetString("JSMSG_IN_AFTER_FOR_NAME");
                    break;
                case JSErrNum.JSMSG_BAD_ITERATOR_RETURN:
                    s = rm.GetString("JSMSG_BAD_ITERATOR_RETURN");
                    break;
                case JSErrNum.JSMSG_KEYWORD_NOT_NS:
                    s = rm.GetString("JSMSG_KEYWORD_NOT_NS");
                    break;
                case JSErrNum.JSMSG_BAD_GENERATOR_YIELD:
                    s = rm.GetString("JSMSG_BAD_GENERATOR_YIELD");
                    break;
                case JSErrNum.JSMSG_BAD_YIELD_SYNTAX:
                    s = rm.GetString("JSMSG_BAD_YIELD_SYNTAX");
                    break;
                case JSErrNum.JSMSG_ARRAY_COMP_LEFTSIDE:
                    s = rm.GetString("JSMSG_ARRAY_COMP_LEFTSIDE");
                    break;
                case JSErrNum.JSMSG_YIELD_FROM_FILTER:
                    s = rm.GetString("JSMSG_YIELD_FROM_FILTER");
                    break;
                case JSErrNum.JSMSG_COMPILE_EXECED_SCRIPT:
                    s = rm.GetString("JSMSG_COMPILE_EXECED_SCRIPT");
                    break;
                // Code 219, the highest code with a message. A member added to JSErrNum needs a
                // matching case here and a resource entry. Without either, its code produces
                // "Other error".
                case JSErrNum.JSMSG_NON_LIST_XML_METHOD:
                    s = rm.GetString("JSMSG_NON_LIST_XML_METHOD");
                    break;
            }
            // One check covers both an unmatched code and a key missing from the resources.
            if(s == null)
            {
                // Fixed text, not read from resources and not localized. It has no placeholders,
                // so the formatting step below leaves it unchanged even when args are given.
                s = "Other error";
            }
            string str;
            // With no arguments the text is used raw, so braces in a resource string are not
            // treated as placeholders and cause no error. An empty array is handled the same as
            // null.
            if((args == null) || (args.Length == 0))
            {
                str = s;
            }
            else
            {
                // The string array is passed as string.Format's params object array, so args[0]
                // fills {0}, args[1] fills {1}, and so on. Extra arguments are ignored, and null
                // elements become empty text. A placeholder index past the last argument makes
                // string.Format throw FormatException, which escapes from the constructor call, so
                // no ScriptException is created.
                str = string.Format(s, args);
            }
            if(errline > 0)
            {
                str = string.Format("Line {0} : {1}", errline, str);
            }
            // Never null: every path above assigns a non-null string.
            return str;
        }
        /// <summary>
        /// GetErrorMessage runs first, in the base call, so Message is final before the fields
        /// below are assigned. If building the message throws, for example a FormatException or a
        /// resource lookup failure, no ScriptException is created. The code and line are stored as
        /// given, without checking them against JSErrNum.
        /// </summary>
        public ScriptException(uint errline, uint error_no, string[] args): base(GetErrorMessage(errline, error_no, args))
        {
            // "this." is needed here because the parameter has the same name as the field and
            // hides it. error_line has a different name from its parameter and needs no prefix.
            this.error_no = error_no;
            error_line = errline;
        }
        /// <summary>
        /// True only when the stored code is 22. Every other value gives false, including codes
        /// with no JSErrNum member.
        /// </summary>
        public bool FunctionNotFoundErr
        {
            get
            {
                // The enum member is cast to uint so it can be compared with the raw stored code.
                // The check reads the current field, so a derived class that reassigns error_no
                // changes the answer.
                return error_no == (uint)JSErrNum.JSMSG_NOT_FUNCTION;
            }
        }
        /// <summary>
        /// Returns the raw code from the constructor, which may be a number with no JSErrNum member
        /// and no message of its own.
        /// </summary>
        public uint ErrNo
        {
            get
            {
                return error_no;
            }
        }
        /// <summary>
        /// Returns the line from the constructor. It is 0 when no line was given, and in that case
        /// Message has no "Line" prefix.
        /// </summary>
        public uint ErrLine
        {
            get
            {
                return error_line;
            }
        }
    }
}
