/*
 * Provides the property-grid editors and converters for form parts. HighlightFileEditor shows a
 * drop-down built from the scheme files beside the executable and returns either the chosen name
 * or an empty string. PartsConverter and its subclasses turn a FormParts string property into a
 * list of part names. Each subclass fixes which part types GetPartsList is asked for.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EvreMex.DBForm;
using EvreMex.Plugin.Properties;
using EvreMex.Tool;
using EvreMex.FormEditor.PartsState;

namespace EvreMex.PartsState
{
	#region EditorType
	public class HighlightFileEditor : UITypeEditor
	{
		/// <summary>
		/// This list box is shared by every instance and filled only on first use. Its items then
		/// stay as built for the life of the process.
		/// </summary>
		private static ListBox lb;

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService es = null;

			if ( provider != null )
			{
				// com service
				es = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;	

				if ( es != null )
				{
					if ( lb == null )
					{
						lb = new ListBox();
						lb.Dock = DockStyle.Fill;
						// Index 0 is the not-used entry. That is why a selection at index 0, or no
						// selection (-1), returns an empty string below.
						lb.Items.Add(Resources.str_NotUse);

						string dir = Path.GetDirectoryName(Application.ExecutablePath);
						// Scheme files are looked for in a Scheme folder next to the executable.
						// Only their names without the extension are listed.
						dir += Path.DirectorySeparatorChar + "Scheme";

						// make list
						if ( Directory.Exists(dir) )
						{
							string[] names = Directory.GetFiles(dir, "*" + FileUtility.EXT_VVSCM);
							for ( int i = 0; i < names.Length; ++i )
							{
								lb.Items.Add(Path.GetFileNameWithoutExtension(names[i]));
							}
						}
					}

					// Tag is refreshed on every edit so that the handler closes this edit's
					// drop-down.
					lb.Tag = es;
					// On the first selection change, the handler closes the drop-down and detaches
					// itself.
					lb.SelectedIndexChanged += OnSelectedIndexChanged;
					// DropDownControl blocks until the drop-down closes, so the selection is read
					// after it returns.
					es.DropDownControl(lb);

					if ( lb.SelectedIndex <= 0 )
						return string.Empty;

					return lb.SelectedItem;
				}
			}

			// Without a provider or an editor service, the value is left unchanged.
			return value;
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			IWindowsFormsEditorService fes = (IWindowsFormsEditorService)lb.Tag;
			lb.SelectedIndexChanged -= OnSelectedIndexChanged;
			fes.CloseDropDown();
		}
	}
	#endregion

	#region TypeConvertor
	internal class PartsConverter : StringConverter
	{
		protected PartsType[] targets;

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Only a FormParts instance can supply a parts list. For any other object, no standard
			// values are offered.
			FormParts fp = context.Instance as FormParts;

			if ( fp == null )
				return null;
			
			// targets is set in each subclass constructor, and the base class leaves it null.
			return new StandardValuesCollection(fp.GetPartsList(targets));
		}
	}

	internal class TitlePartsConverter : PartsConverter
	{
		public static PartsType[] PartsForTitle
		{
			get
			{
				// Each read returns a new array, so a caller changing its copy does not affect the
				// next read.
				return new PartsType[] 
				{
					PartsType.SimpleText,
					PartsType.MaskedText,
				};
			}
		}

		public TitlePartsConverter()
		{
			targets = PartsForTitle;
		}
	}

	internal class CategoryPartsConverter : PartsConverter
	{
		public static PartsType[] PartsForCategory
		{
			get
			{
				return new PartsType[] 
				{
					PartsType.SimpleText,
					PartsType.MaskedText,
					PartsType.ComboBox,
					PartsType.RadioList,
				};
			}
		}

		public CategoryPartsConverter()
		{
			targets = PartsForCategory;
		}
	}

	internal class MainPartsConverter : PartsConverter
	{
		public static PartsType[] PartsForMain
		{
			get
			{
				return new PartsType[] 
				{
					PartsType.SimpleText,
					PartsType.MaskedText,
					PartsType.CodeEditor,
					PartsType.HTMLEditor,
				};
			}
		}

		public MainPartsConverter()
		{
			targets = PartsForMain;
		}
	}

	internal class PctPartsConverter : PartsConverter
	{
		public PctPartsConverter()
		{
			targets = new PartsType[] { PartsType.FileViewer };
		}
	}

	internal class DatePartsConverter : PartsConverter
	{
		public DatePartsConverter()
		{
			targets = new PartsType[] { PartsType.Calendar};
		}
	}
	#endregion
}
