/*
 * Supplies a modal file-open dialog for string file-name properties in the property grid. The
 * filter is chosen by comparing the grid row's label with the localized display names of the
 * script, CSS and image or background properties, and the all-files filter is always appended.
 * When a file is picked and the active MDI child is one of the two editor form types, the result
 * is the chosen path made relative to that form's last save path. In every other case the base
 * UITypeEditor returns the value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EvreMex.FormEditor;
using EvreMex.Plugin.Properties;
using EvreMex.Tool;
using EvreMex.FormEditor.PartsState;

namespace EvreMex.PartsState
{
	public class FilteredFileNameEditor : UITypeEditor
	{
		#region UITypeEditor override
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// プロパティ名により異なるフィルタで OpenFileDialog を開く
			GridItem item = provider as GridItem;

			string filter = string.Empty;
			if ( item != null )
			{
				// The labels are compared after localization through PartsLocalize. A match
				// therefore depends on the grid showing the same resource strings that the
				// properties' LocalizeDisplayName attributes produce.
				if ( item.Label == PartsLocalize.GetString("Disp_Script") )
				{
					filter = PartsResource.str_FileFilter_Script;
				}
				else if ( item.Label == PartsLocalize.GetString("Disp_CSS") )
				{
					filter = PartsResource.str_FileFilter_CSS;
				}
				else if ( item.Label == PartsLocalize.GetString("Disp_Image") ||
					item.Label == PartsLocalize.GetString("Disp_Background") ||
					item.Label == PartsLocalize.GetString("Disp_DivBG")
				)
				{
					filter = Resources.str_WebImageFilter;
				}
				else
				{
					filter = string.Empty;
				}
			}

			// The separator is added only when a specific filter was found. For example, the CSS
			// match gives the CSS pair, then a bar, then the all-files pair. With no match, the
			// dialog offers only the all-files filter.
			if ( filter.Length > 0 )
			{
				filter += "|";
			}
			filter += Resources.str_AllFilesFilter;

			OpenFileDialog ofd = new OpenFileDialog();
			ofd.FileName = value.ToString();
			ofd.Filter = filter;

			if ( ofd.ShowDialog() == DialogResult.OK )
			{
				Type t = provider.GetType();
				// PropertyInfo for OwnerGrid
				PropertyInfo pi = t.GetProperty("OwnerGrid", typeof(PropertyGrid));
				// get value
				PropertyGrid grid = pi.GetValue(provider, null) as PropertyGrid;
				if ( grid != null )
				{
					// The relative path is worked out against whichever editor window is active,
					// so the stored name depends on where that form was last saved.
					Form f = FormUtility.MainForm.ActiveMdiChild;
					if ( f is EditorForm )
					{
						EditorForm frmedit = (EditorForm)f;
						return FileUtility.ToRelativePath(frmedit.LastSavePath, ofd.FileName);
					}
					else if ( f is TPEditorForm )
					{
						TPEditorForm tpfrmedit = (TPEditorForm)f;
						return FileUtility.ToRelativePath(tpfrmedit.LastSavePath, ofd.FileName);
					}
				}
			}

			return base.EditValue(context, provider, value);
		}
		#endregion
	}
}
