// Stand-in for the commercial QWhale editor: keyboard macros of SyntaxEdit (record, pause,
// play back, save and load), written from the project's callers; see SyntaxEdit.cs.
namespace QWhale.Editor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Windows.Forms;

	public partial class SyntaxEdit
	{
		/// <summary>
		/// One step of a macro: typed text, a command named by its EventHandlers field, or (for a
		/// key bound to some other command) the key itself.
		/// </summary>
		private sealed class MacroStep
		{
			public string Command;
			public string Argument;
		}

		private const string MacroHeader = "QWhale macro 1";
		private const string MacroText = "text";
		private const string MacroKey = "key";

		private List<MacroStep> macro = new List<MacroStep>();
		private List<MacroStep> recording;
		private bool macroRecording;
		private bool macroSuspended;
		private bool macroPlaying;

		[Browsable(false)]
		public bool MacroRecording { get { return macroRecording; } }

		/// <summary>Recording is paused.</summary>
		[Browsable(false)]
		public bool MacroSuspendend { get { return macroSuspended; } }

		public void StartMacroRecording()
		{
			recording = new List<MacroStep>();
			macroRecording = true;
			macroSuspended = false;
		}

		/// <summary>Ends recording; what was recorded becomes the macro to play back.</summary>
		public void StopMacroRecording()
		{
			if (recording != null)
				macro = recording;
			recording = null;
			macroRecording = false;
			macroSuspended = false;
		}

		public void PauseMacroRecording()
		{
			if (!macroRecording)
				return;
			macroRecording = false;
			macroSuspended = true;
		}

		public void ResumeMacroRecording()
		{
			if (!macroSuspended)
				return;
			macroSuspended = false;
			macroRecording = true;
		}

		public void PlayBackMacro()
		{
			if (macroRecording || macroSuspended || macroPlaying)
				return;
			macroPlaying = true;
			try
			{
				foreach (MacroStep step in macro.ToArray())
				{
					if (step.Command == MacroText)
					{
						if (CanEdit)
							foreach (char c in step.Argument)
								TypeChar(c);
						continue;
					}
					KeyEvent action = null;
					SelectionType? type = null;
					if (step.Command == MacroKey)
						Bindings.TryGet((Keys)int.Parse(step.Argument, CultureInfo.InvariantCulture), out action, out type);
					else
					{
						FieldInfo field = typeof(EventHandlers).GetField(step.Command);
						if (field != null)
							action = field.GetValue(Bindings.Handlers) as KeyEvent;
					}
					if (action != null)
						action();
				}
			}
			finally
			{
				macroPlaying = false;
			}
		}

		/// <summary>Writes the macro as text: a header line, then one "command TAB argument" line a step.</summary>
		public void SaveMacros(string fileName)
		{
			StringBuilder text = new StringBuilder(MacroHeader).Append('\n');
			foreach (MacroStep step in macro)
				text.Append(step.Command).Append('\t').Append(Uri.EscapeDataString(step.Argument)).Append('\n');
			File.WriteAllText(fileName, text.ToString(), new UTF8Encoding(false));
		}

		public void LoadMacros(string fileName)
		{
			string[] lines = File.ReadAllLines(fileName, Encoding.UTF8);
			if (lines.Length == 0 || lines[0] != MacroHeader)
				throw new FormatException("Not a macro file: " + fileName);
			List<MacroStep> steps = new List<MacroStep>();
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Length == 0)
					continue;
				string[] parts = lines[i].Split('\t');
				if (parts.Length != 2)
					throw new FormatException("Bad macro line " + (i + 1) + ": " + fileName);
				steps.Add(new MacroStep { Command = parts[0], Argument = Uri.UnescapeDataString(parts[1]) });
			}
			StopMacroRecording();
			macro = steps;
		}

		private void RecordMacroText(string text)
		{
			if (!macroRecording || macroPlaying)
				return;
			MacroStep last = recording.Count > 0 ? recording[recording.Count - 1] : null;
			if (last != null && last.Command == MacroText)
				last.Argument += text;
			else
				recording.Add(new MacroStep { Command = MacroText, Argument = text });
		}

		private void RecordMacroKey(KeyEvent action, Keys keys)
		{
			if (!macroRecording || macroPlaying)
				return;
			foreach (FieldInfo field in typeof(EventHandlers).GetFields())
			{
				if (field.GetValue(Bindings.Handlers) as KeyEvent == action)
				{
					recording.Add(new MacroStep { Command = field.Name, Argument = string.Empty });
					return;
				}
			}
			recording.Add(new MacroStep { Command = MacroKey, Argument = ((int)keys).ToString(CultureInfo.InvariantCulture) });
		}
	}
}
