/*
 * Wraps a CheckBox as a form part stored in a CHAR(1) column. The constructor reads tagged records
 * until 0xFF, taking the label from tag 0 and the box position from tag 1. CreateControl builds
 * the check box from them. InitalizeValue records the starting state so Modified can compare
 * against it.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace EvreMex.DBForm
{
	public class DBCheckParts : DBPartsOnForm
	{
		bool leftcheck;
		string text;
		bool begin_check;
		
		public CheckBox CheckBox { get { return (CheckBox)control; } }

		public DBCheckParts(BinaryReader r)
		{
			while (true) {
				var b = r.ReadByte();
				if (b == 0xFF)
					break;
				if (!base.SetBasicParam(b, r)) {
					switch (b) {
					case 0:
						base.ReadData(r, out text);
						break;
					case 1:
						base.ReadData(r, out leftcheck);
						break;
					default:
						base.ReadUnknownData(r);
						break;
					}
				}
			}
		}

		public override void CreateControl(Control parent)
		{
			var c = new CheckBox();
			control = c;
			// True puts the box left of the label; the default false puts it on the right.
			if (leftcheck)
				c.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
			else
				c.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			c.Text = text;
			base.CreateControl(parent);
		}

		public override Plugin.SQLTypeDefine SQLTypeDefine {
			get {
				return new Plugin.SQLTypeDefine() { name = this.name, deftype = "CHAR(1)" };
			}
		}

		public override void InitalizeValue(System.Collections.Hashtable entries)
		{
			base.InitalizeValue(entries);
			// The getter returns CheckBox.Checked, so this cast reads back the state the base just
			// set.
			this.begin_check = (bool)this.Value;
		}

		public override object Value
		{
			get {
				return this.CheckBox.Checked;
			}
			set {
				if (value is bool) {
					this.SetValue((bool)value);
				} else if (value is string) {
					// A string counts as checked only when it is exactly "T". "F", "t" or any
					// other string gives unchecked, as do null and every non-bool, non-string
					// value.
					this.SetValue(value.ToString() == "T");
				} else {
					this.SetValue(false);
				}
			}
		}

		void SetValue(bool b)
		{
			// Re-runs on the UI thread when called from another thread.
			if (control.InvokeRequired) {
				control.Invoke((MethodInvoker)delegate {
				               		this.SetValue(b);
				               	});
				return;
			}
			this.CheckBox.Checked = b;
		}

		public override bool Modified
		{
			get {
				return !(this.begin_check == this.CheckBox.Checked);
			}
		}
	}
}
