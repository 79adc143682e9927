/*
 * Wraps a DateTimePicker as a form part stored in a TIMESTAMP column. The constructor reads tagged
 * records until 0xFF and keeps a custom date format from tag 0. CreateControl builds the picker
 * with that format and hooks CloseUp. InitalizeValue records the starting date and clears the
 * change flag. Modified then reports a change when the picker differs from that start or the
 * drop-down has been closed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace EvreMex.DBForm
{
	public class DBCalendarParts : DBPartsOnForm
	{
		bool vchanged;
		DateTime date_begin;

		public DateTimePicker DateTimePicker { get { return (DateTimePicker)control; } }

		/// <summary>
		/// Defaults to the current culture's short date pattern, and a tag-0 record replaces it. An
		/// empty format leaves the picker on its standard format.
		/// </summary>
		string dateformat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
		
		public DBCalendarParts(BinaryReader r)
		{
			while (true) {
				var b = r.ReadByte();
				if (b == 0xFF)
					break;
				if (!base.SetBasicParam(b, r)) {
					switch (b) {
					case 0:
						ReadData(r, out dateformat);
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
			var c = new DateTimePicker();
			control = c;
			if (!string.IsNullOrEmpty(this.dateformat)) {
				c.Format = DateTimePickerFormat.Custom;
				c.CustomFormat = this.dateformat;
			}
			c.CloseUp += OnCloseUp;
			
			base.CreateControl(parent);
		}

		void OnCloseUp(object sender, EventArgs e)
		{
			// Any close of the drop-down counts as a change, even when the same date was picked
			// again.
			this.vchanged = true;
		}

		public override Plugin.SQLTypeDefine SQLTypeDefine {
			get {return new Plugin.SQLTypeDefine() { name = this.name, deftype = "TIMESTAMP" };}
		}

		public string DateFormat {
			get { return this.dateformat; }
			set {
				if (!this.propertylock)
					this.dateformat = value;
			}
		}

		public override void InitalizeValue(System.Collections.Hashtable entries)
		{
			// With no entries, the part starts at today, both on screen and as the baseline.
			if (entries == null) {
				this.Value = DateTime.Today;
				this.date_begin = DateTime.Today;
			} else {
				base.InitalizeValue(entries);
				// The getter reads the picker back, so the baseline is whatever the picker shows
				// after the base has set Value.
				this.date_begin = (DateTime)this.Value;
			}
			this.vchanged = false;
		}

		void SetValue(DateTime dt)
		{
			if (control.InvokeRequired) {
				control.Invoke((MethodInvoker)delegate {
				               		this.SetValue(dt);
				               	});
				return;
			}
			this.DateTimePicker.Value = dt;
		}

		public override object Value
		{
			get {
				return this.DateTimePicker.Value;
			}
			set {
				if (value is DateTime) {
					this.SetValue((DateTime)value);
				} else {
					DateTime _dt;
					// Non-DateTime values are parsed from their string form. Null or unparsable
					// input, such as "abc", falls back to DateTime.Today.
					if (value != null && DateTime.TryParse(value.ToString(), out _dt)) {
						this.SetValue(_dt);
					} else {
						this.SetValue(DateTime.Today);
					}
				}
			}
		}

		public override bool Modified
		{
			get {
				return this.DateTimePicker.Value != this.date_begin || this.vchanged;
			}
		}
	}
}
