/*
 * Checks a proposed table or field name before it is written unquoted into SQL. CheckNameIsValid
 * runs its tests in a fixed order and stops at the first failure, returning false with a localized
 * message that names the problem. The reserved-word set is compared without regard to case.
 */
using System;
using System.Collections.Generic;

namespace EvreMex.Database
{
	/// <summary>
	/// テーブル名・項目名が Firebird で使える名前かを調べます。
	/// 名前は SQL に引用符なしで書かれるので、通常の識別子の規則と予約語の両方を満たす必要があります。
	/// </summary>
	public static class ReserveWord
	{
		/// <summary>識別子の最大長 (Firebird 3)</summary>
		public const int MaxLength = 31;

		// Firebird 3 の予約語
		private static readonly HashSet<string> words = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"ADD", "ADMIN", "ALL", "ALTER", "AND", "ANY", "AS", "AT", "AVG", "BEGIN", "BETWEEN", "BIGINT",
			"BIT_LENGTH", "BLOB", "BOOLEAN", "BOTH", "BY", "CASE", "CAST", "CHAR", "CHAR_LENGTH", "CHARACTER",
			"CHARACTER_LENGTH", "CHECK", "CLOSE", "COLLATE", "COLUMN", "COMMIT", "CONNECT", "CONSTRAINT",
			"CORR", "COUNT", "COVAR_POP", "COVAR_SAMP", "CREATE", "CROSS", "CURRENT", "CURRENT_CONNECTION",
			"CURRENT_DATE", "CURRENT_ROLE", "CURRENT_TIME", "CURRENT_TIMESTAMP", "CURRENT_TRANSACTION",
			"CURRENT_USER", "CURSOR", "DATE", "DAY", "DEC", "DECIMAL", "DECLARE", "DEFAULT", "DELETE",
			"DELETING", "DETERMINISTIC", "DISCONNECT", "DISTINCT", "DOUBLE", "DROP", "ELSE", "END", "ESCAPE",
			"EXECUTE", "EXISTS", "EXTERNAL", "EXTRACT", "FALSE", "FETCH", "FILTER", "FLOAT", "FOR", "FOREIGN",
			"FROM", "FULL", "FUNCTION", "GDSCODE", "GLOBAL", "GRANT", "GROUP", "HAVING", "HOUR", "IN", "INDEX",
			"INNER", "INSENSITIVE", "INSERT", "INSERTING", "INT", "INTEGER", "INTO", "IS", "JOIN", "LEADING",
			"LEFT", "LIKE", "LONG", "LOWER", "MAX", "MERGE", "MIN", "MINUTE", "MONTH", "NATIONAL", "NATURAL",
			"NCHAR", "NO", "NOT", "NULL", "NUMERIC", "OCTET_LENGTH", "OF", "OFFSET", "ON", "ONLY", "OPEN", "OR",
			"ORDER", "OUTER", "OVER", "PARAMETER", "PLAN", "POSITION", "POST_EVENT", "PRECISION", "PRIMARY",
			"PROCEDURE", "RDB$DB_KEY", "RDB$RECORD_VERSION", "REAL", "RECORD_VERSION", "RECREATE", "RECURSIVE",
			"REFERENCES", "REGR_AVGX", "REGR_AVGY", "REGR_COUNT", "REGR_INTERCEPT", "REGR_R2", "REGR_SLOPE",
			"REGR_SXX", "REGR_SXY", "REGR_SYY", "RELEASE", "RETURN", "RETURNING_VALUES", "RETURNS", "REVOKE",
			"RIGHT", "ROLLBACK", "ROW", "ROW_COUNT", "ROWS", "SAVEPOINT", "SCROLL", "SECOND", "SELECT",
			"SENSITIVE", "SET", "SIMILAR", "SMALLINT", "SOME", "SQLCODE", "SQLSTATE", "START", "STDDEV_POP",
			"STDDEV_SAMP", "SUM", "TABLE", "THEN", "TIME", "TIMESTAMP", "TO", "TRAILING", "TRIGGER", "TRIM",
			"TRUE", "UNION", "UNIQUE", "UNKNOWN", "UPDATE", "UPDATING", "UPPER", "USER", "USING", "VALUE",
			"VALUES", "VAR_POP", "VAR_SAMP", "VARCHAR", "VARIABLE", "VARYING", "VIEW", "WHEN", "WHERE",
			"WHILE", "WITH", "YEAR",
		};

		/// <summary>
		/// 名前が使えるかを調べます。
		/// 英字で始まり、英数字と '_' だけからなる 31 文字以内の、予約語でない名前が使えます。
		/// ('$' は部品ごとのサブ テーブル名 "テーブル$部品" の区切りなので使えません)
		/// </summary>
		/// <param name="name">調べる名前</param>
		/// <param name="message">使えない場合、その理由。使える場合は null</param>
		/// <returns>使える場合 true</returns>
		public static bool CheckNameIsValid(string name, out string message)
		{
			// message stays null on success, so callers can test it as well as the return value.
			message = null;
			if (string.IsNullOrEmpty(name))
			{
				message = EvreMex.Properties.Resources.str_NameEmpty;
				return false;
			}
			// Length is checked before the characters, so a 40-character name is reported as too
			// long even if it also has bad characters; exactly 31 characters passes.
			if (name.Length > MaxLength)
			{
				message = string.Format(EvreMex.Properties.Resources.str_NameTooLong, name, MaxLength);
				return false;
			}
			// For example, "1ABC" fails here because it starts with a digit. The empty case was
			// handled above, so name[0] always exists.
			if (!IsAsciiLetter(name[0]))
			{
				message = string.Format(EvreMex.Properties.Resources.str_NameFirstLetter, name);
				return false;
			}
			foreach (char c in name)
			{
				// '$', spaces and non-ASCII characters fail here; "A$B", for example, reports '$'.
				// The first character is tested again but has already passed.
				if (!IsAsciiLetter(c) && !(c >= '0' && c <= '9') && c != '_')
				{
					message = string.Format(EvreMex.Properties.Resources.str_NameInvalidChar, name, c);
					return false;
				}
			}
			// Reserved words are rejected in any case, so "select" fails like "SELECT", while
			// "SELECTED" passes.
			if (words.Contains(name))
			{
				message = string.Format(EvreMex.Properties.Resources.str_NameReserved, name);
				return false;
			}
			return true;
		}

		private static bool IsAsciiLetter(char c)
		{
			// Only the 52 ASCII letters count, so letters such as 'é' are rejected even though
			// char.IsLetter would accept them.
			return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
		}
	}
}
