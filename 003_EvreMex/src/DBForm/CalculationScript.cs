/*
 * Exposes a calculation part to the script engine as a class named after the part. The class has
 * read-only formula and calctype properties, a read/write value property and a calculate function.
 * Reads and writes of value go to the bound control when there is one, and otherwise to the grid
 * view cell for the part. Calling calculate hands the part's formula and calculation type to the
 * engine's table, together with the id of the current record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QWhale;
using QWhale.Editor;
using QWhale.Syntax;
using EvreMex.DBForm;
using EvreMex.Plugin;
using EvreMex.Script;
using EvreMex.Tool;
using EvreMex.Component;

namespace EvreMex.DBForm
{
	/// <summary>
	/// Script wrapper for calculation parts; the CalculateParts cast below requires the wrapped
	/// part to be a DBCalculateParts.
	/// </summary>
	public class CalculationScript : PartsScript
	{
		/// <summary>
		/// Script-visible member names, registered in SetScriptDefines.
		/// </summary>
		public static readonly string prop_formula = "formula";
		public static readonly string prop_calctype = "calctype";
		public static readonly string prop_value = "value";
		public static readonly string func_calc = "calculate";

		#region コンストラクタ
		/// <summary>
		/// Definitions are registered immediately, so the engine must be ready when the wrapper is
		/// built.
		/// </summary>
		public CalculationScript( DBParts parts, ScriptEngine se ) : base( parts )
		{
			SetScriptDefines( se );
		}
		/// <summary>
		/// The grid-view overload lets value reads and writes fall back to grid cells when no
		/// control is bound.
		/// </summary>
		public CalculationScript( DataGridView v, DBParts parts, ScriptEngine se )
			: base( v, parts )
		{
			SetScriptDefines( se );
		}
		#endregion

		#region SetScriptDefines
		protected override void SetScriptDefines( ScriptEngine script )
		{
			List<JSFunctionSpec> cmlist, attlist;
			List<JSPropertySpec> plist, gplist;
			// Starts from the base part definitions so the calculation members are added on top of
			// the common ones.
			GetScriptBaseDefines( out cmlist, out plist, out attlist, out gplist );

			// Formula and calctype get no setter handler, so scripts can only read them.
			gplist.Add( new JSPropertySpec( prop_formula, new JSPropertyExecHandler( Script_Prop_GetFormula ), null ) );
			gplist.Add( new JSPropertySpec( prop_calctype, new JSPropertyExecHandler( Script_Prop_GetCalctype ), null ) );
			gplist.Add( new JSPropertySpec( prop_value, new JSPropertyExecHandler( Script_Prop_GetValue ), new JSPropertyExecHandler( Script_Prop_SetValue ) ) );

			attlist.Add( new JSFunctionSpec( func_calc, new JSFunctionExecHandler( Script_Func_Calculate ) ) );

			// The class is named after the part, so each calculation part gets its own script
			// class.
			script.DefineClass( parts.Name, null, cmlist.ToArray(), plist.ToArray(), attlist.ToArray(), gplist.ToArray() );
		}
		#endregion

		#region Properties
		private DBCalculateParts CalculateParts
		{
			// Throws InvalidCastException if the wrapped part is not a DBCalculateParts.
			get { return ( DBCalculateParts )parts; }
		}
		#endregion

		#region Script_Prop_GetFormula
		private int Script_Prop_GetFormula( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval )
		{
			rval = ScriptEngine.ConvertValue( cxp, CalculateParts.Formula );
			return 1;
		}
		#endregion

		#region Script_Prop_GetCalctype
		private int Script_Prop_GetCalctype( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval )
		{
			// The calculation type is handed to scripts as its ToString text.
			rval = ScriptEngine.ConvertValue( cxp, CalculateParts.CalcType.ToString() );
			return 1;
		}
		#endregion

		#region Script_Prop_GetValue
		private int Script_Prop_GetValue( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval )
		{
			// No bound control means the part lives in a grid view row; read-only parts then yield
			// 0 instead of reading the grid.
			if( control == null )
			{
				if( !CalculateParts.ReadOnly )
				{
					VVScript se = ( VVScript )ScriptEngine.FindEngineClass( cxp );
					rval = ScriptEngine.ConvertValue( cxp, se.GetValueFromGridView( this, true ) );
				}
				else
				{
					rval = ScriptEngine.ConvertValue( cxp, 0 );
				}
			}
			else
			{
				// With a control, the part's own Value is returned.
				rval = ScriptEngine.ConvertValue( cxp, CalculateParts.Value );
			}
			return 1;
		}
		#endregion

		#region Script_Prop_SetValue
		private int Script_Prop_SetValue( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval )
		{
			// The assigned value arrives in rval; with a control it is stored as text, otherwise
			// the converted object goes into the target cell, and nothing happens when no cell is
			// found.
			ScriptEngine se = ScriptEngine.FindEngineClass( cxp );
			if( control != null )
			{
				control.Text = se.ConvertValue( rval ).ToString();
			}
			else
			{
				DataGridViewCell c = GetTargetCell( parts.Name );
				if( c != null )
				{
					c.Value = se.ConvertValue( rval );
				}
			}
			return 1;
		}
		#endregion

		#region Script_Func_Calculate
		private int Script_Func_Calculate( IntPtr cxp, IntPtr i, uint argc, IntPtr argv, ref IntPtr rval )
		{
			VVScript script = ( VVScript )ScriptEngine.FindEngineClass( cxp );
			// Evaluation is delegated to the table, using the current record id for this part, the
			// part's calculation type and its formula.
			object v = script.Table.Calculate( script.GetCurrentID( this ), CalculateParts.CalcType, CalculateParts.Formula );

			rval = script.ConvertValue( v );
			return 1;
		}
		#endregion
	}
}
