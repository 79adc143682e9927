// Stand-in for the commercial QWhale editor, namespaces QWhale.Syntax, QWhale.Syntax.Lexer and
// QWhale.Syntax.CodeCompletion: lexers and code completion, written from the project's callers;
// see SyntaxEdit.cs. There is no syntax colouring: a lexer only checks its scheme file exists.
namespace QWhale.Syntax.Lexer
{
	using System.IO;

	/// <summary>A lexer driven by a scheme file.</summary>
	public class Lexer
	{
		private readonly LexScheme scheme = new LexScheme();

		public LexScheme Scheme { get { return scheme; } }
	}

	/// <summary>
	/// The colouring scheme (.vvscm) of a lexer. Its format is QWhale's own, so it is not read;
	/// LoadFile throws, like a failed load would, when the file is missing.
	/// </summary>
	public sealed class LexScheme
	{
		public void LoadFile(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("Scheme file not found.", fileName);
		}
	}
}

namespace QWhale.Syntax
{
	using System;
	using System.Drawing;
	using QWhale.Syntax.CodeCompletion;

	/// <summary>A scheme-driven lexer that also tells when to close code completion.</summary>
	public class SyntaxParser : global::QWhale.Syntax.Lexer.Lexer
	{
		public bool UseScheme { get; set; }

		/// <summary>Typing one of these closes an open completion list or parameter tip.</summary>
		public char[] CodeCompletionStopChars { get; set; }
	}

	public enum CodeCompletionType
	{
		/// <summary>The user typed a character (KeyChar).</summary>
		UserInput
	}

	/// <summary>
	/// Raised after each typed character. The handler may set Provider and NeedShow to open a
	/// list of its members (ToolTip false) or a tip with their signatures (ToolTip true).
	/// </summary>
	public class CodeCompletionArgs : EventArgs
	{
		public CodeCompletionType CompletionType { get; set; }
		public char KeyChar { get; set; }
		/// <summary>The caret just after the typed character (X column, Y line).</summary>
		public Point StartPosition { get; set; }
		public IListMembers Provider { get; set; }
		public bool NeedShow { get; set; }
		public bool ToolTip { get; set; }
	}

	public delegate void CodeCompletionEvent(object sender, CodeCompletionArgs e);
}

namespace QWhale.Syntax.CodeCompletion
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>An entry of a completion provider.</summary>
	public interface ICodeCompletionProviderItem
	{
	}

	public interface IParameterMember : ICodeCompletionProviderItem
	{
		string Description { get; set; }
		string DataType { get; set; }
	}

	public interface IListMember : ICodeCompletionProviderItem
	{
		/// <summary>Index of the icon in the list's Images.</summary>
		int ImageIndex { get; set; }
		/// <summary>The text inserted when the entry is chosen.</summary>
		string Name { get; set; }
		/// <summary>The text shown in the list.</summary>
		string DisplayText { get; set; }
		string DataType { get; set; }
		string Description { get; set; }
		/// <summary>Parameter list shown after the name in a tip, such as "(Number [x])".</summary>
		string ParamText { get; set; }
		ParameterMembers Parameters { get; set; }
	}

	public interface IListMembers : IEnumerable<ICodeCompletionProviderItem>
	{
		ImageList Images { get; set; }
		bool ShowDescriptions { get; set; }
		bool ShowParams { get; set; }
		/// <summary>Stored only.</summary>
		bool ShowQualifiers { get; set; }
		bool ShowResults { get; set; }
		int Count { get; }
		IListMember AddListMember();
	}

	public class ListMembers : IListMembers
	{
		private readonly List<ICodeCompletionProviderItem> items = new List<ICodeCompletionProviderItem>();

		public ImageList Images { get; set; }
		public bool ShowDescriptions { get; set; }
		public bool ShowParams { get; set; }
		public bool ShowQualifiers { get; set; }
		public bool ShowResults { get; set; }
		public int Count { get { return items.Count; } }

		public IListMember AddListMember()
		{
			ListMember member = new ListMember();
			items.Add(member);
			return member;
		}

		public IEnumerator<ICodeCompletionProviderItem> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		private sealed class ListMember : IListMember
		{
			public int ImageIndex { get; set; }
			public string Name { get; set; }
			public string DisplayText { get; set; }
			public string DataType { get; set; }
			public string Description { get; set; }
			public string ParamText { get; set; }
			public ParameterMembers Parameters { get; set; }
		}
	}

	public class ParameterMembers : IEnumerable<IParameterMember>
	{
		private readonly List<IParameterMember> items = new List<IParameterMember>();

		public IParameterMember AddParameterMember()
		{
			ParameterMember member = new ParameterMember();
			items.Add(member);
			return member;
		}

		public IEnumerator<IParameterMember> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		private sealed class ParameterMember : IParameterMember
		{
			public string Description { get; set; }
			public string DataType { get; set; }
		}
	}
}
