/*
 * Exposes a label part to scripts as a class named after the part, with read-write text and image
 * properties. Reads always go to the label part; writes take effect only when a live control
 * exists and are ignored otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvreMex.Script;

namespace EvreMex.DBForm
{
    public class LabelScript : PartsOnFormScript
	{
		public LabelScript(DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(parts)
		{
			this.SetScriptDefines(se);
		}

		public LabelScript(DataGridView v, DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(v, parts)
		{
			this.SetScriptDefines(se);
		}

		#region ScriptConst

		public static readonly string prop_text = "text";
		public static readonly string prop_image = "image";

		#endregion

		protected override void SetScriptDefines(EvreMex.Script.ScriptEngine script)
		{
			List<EvreMex.Script.JSFunctionSpec> funcs, static_funcs;
			List<EvreMex.Script.JSPropertySpec> static_props, props;

			this.GetScriptBaseDefines(out funcs, out static_props, out static_funcs, out props);

			props.Add(new EvreMex.Script.JSPropertySpec(prop_text, Script_Prop_GetText, Script_Prop_SetText));

			props.Add(new EvreMex.Script.JSPropertySpec(prop_image, this.Script_Prop_GetImage, this.Script_Prop_SetImage));

			script.DefineClass(parts.Name, null, funcs.ToArray(), static_props.ToArray(), static_funcs.ToArray(), props.ToArray());
		}

        DBLabelParts Label { get { return (DBLabelParts)this.parts; } }

		int Script_Prop_GetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			rval = ScriptEngine.ConvertValue(cxp, Label.Text);
			return 1;
		}

		public int Script_Prop_SetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			if (this.control != null)
			{
				// The cast expects a string; any other value throws out of the setter.
				Label.Text = (string)ScriptEngine.ConvertValue(cxp, rval);
			}
			return 1;
		}

		int Script_Prop_GetImage(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			ScriptEngine vs = ScriptEngine.FindEngineClass(cxp);

			// There is no null check or clone here; Label.Image is passed straight to JSImage.
			rval = vs.CreateClass(new JSImage(Label.Image));
			return 1;
		}

		public int Script_Prop_SetImage(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			if (this.control != null)
			{
				JSImage img = ScriptEngine.ConvertValue(cxp, rval) as JSImage;

                if (img != null)
				{
					// Any value that is not a JSImage, including null, clears the label's image.
					Label.Image = img.image;
				}
				else
				{
					Label.Image = null;
				}
			}
			return 1;
		}
	}
}
