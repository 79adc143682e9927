/*
 * Builds a read-only button part for a database form from a binary property stream. The
 * constructor reads tagged records until 0xFF and stores the text, image and text-image relation.
 * CreateControl later builds the Button from those stored values, so the constructor must run
 * first and the control exists only after CreateControl.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace EvreMex.DBForm
{
	public class DBButtonParts : DBPartsOnForm
	{
		public Button Button { get { return (Button)control; } }

		string text = string.Empty;
		Image image;
		TextImageRelation imagerelation;
		
		public DBButtonParts(BinaryReader r)
		{
			// Each record starts with a one-byte tag and 0xFF ends the list. Tags that
			// SetBasicParam does not take and that are not 0 to 2 are skipped through
			// ReadUnknownData.
			while (true) {
				var b = r.ReadByte();
				if (b == 0xFF)
					break;
				if (!base.SetBasicParam(b, r)) {
					switch (b) {
					case 0x0000:
						base.ReadData(r, out text);
						break;
					case 0x0001: {
							byte[] v;
							base.ReadData(r, out v);
							if (v != null) {
								// Image.FromStream needs its stream while the image lives, so m stays open.
								var m = new System.IO.MemoryStream(v);
								image = Image.FromStream(m);
							}
							break;
						}
					case 0x0002: {
							byte v;
							base.ReadData(r, out v);
							// The stored byte is cast directly to the enum, so it must equal a
							// TextImageRelation member value.
							imagerelation = (TextImageRelation)v;
							break;
						}
					default:
						base.ReadUnknownData(r);
						break;
					}
				}
			}
		}

		public override bool ReadOnly {
			get {return true;}
		}

		public override void CreateControl(Control parent)
		{
			this.control = new Button();
			if (image != null) {
				// The relation is applied only when an image was read; with no image the button
				// keeps its default relation.
				Button.TextImageRelation = this.imagerelation;
				this.Button.Image = image;
			}
			if (!string.IsNullOrEmpty(this.text)) {
				this.Button.Text = this.text;
			}
			base.CreateControl(parent);
		}

		void SetImage(Image i)
		{
			// The setter may be called from a worker thread, so the call is re-run on the
			// control's UI thread. It touches control, so CreateControl must have run first.
			if (this.control.InvokeRequired) {
				this.control.Invoke((MethodInvoker)delegate {
				              		this.SetImage(i);
				              	});
				return;
			}
			Button.Image = i;
		}

		public string Text
		{
			get { return this.text; }
			set {
				this.text = value;
				// Before CreateControl only the field changes; CreateControl then copies it onto
				// the button.
				if (this.control != null) {
					this.Button.Text = this.text;
				}
			}
		}

		public Image Image
		{
			get { return this.image; }
			set {
				this.SetImage(value);
			}
		}
	}
}
