/*
 * Reads a form part's settings from a binary stream, then shows the part as a read-only button
 * with a star image whose click starts a web page.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EvreMex.DBForm
{
	public class DBDummyParts : DBPartsOnForm
	{
		public Label Label { get { return (Label)control; } }
		
		public DBDummyParts( BinaryReader r )
		{
			// Tag bytes are read until 255 ends the list; a tag SetBasicParam rejects goes to
			// ReadUnknownData to keep the reader aligned.
			for (;;)
			{
				byte code = r.ReadByte();
				if ( code == 255 ) {
					break;
				}

				if ( !SetBasicParam( code, r ) )
				{
					ReadUnknownData( r );
				}
			}
		}

		public override void CreateControl(Control parent)
		{
			Button b = new Button();
			b.TextImageRelation = TextImageRelation.ImageBeforeText;
			b.Image = EvreMex.Properties.Resources.img_star_normal;
			b.Text = Properties.Resources.str_CheckTrial;
			b.Click += new EventHandler( OnClickTrial );
			control = b;
			
			// The button must be assigned to control before the base call.
			base.CreateControl(parent);
		}

		public override bool ReadOnly
		{
			get { return true; }
		}

		void OnClickTrial(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start( "http://www.software-vendor.example/soft/database/evremex/" );
		}
	}
}
