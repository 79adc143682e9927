/*
 * Exposes a list part's grid control to scripts: count and selcount report row and selected-row
 * totals, and the static getValue and setValue read and write single cells by row index and column
 * name. Event attachment maps added, removed and selected onto the grid's RowsAdded, RowsRemoved
 * and SelectionChanged events and passes other names to the base handling. Grid handlers are wired
 * only when a live control exists, but the script callback is recorded in eventtable either way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvreMex.Script;

namespace EvreMex.DBForm
{
    public class ListScript : PartsOnFormScript
	{
		public ListScript(DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(parts)
		{
			this.SetScriptDefines(se);
		}

		public ListScript(DataGridView v, DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(v, parts)
		{
			this.SetScriptDefines(se);
		}

		#region ScriptConst

		public static readonly string prop_count = "count";
		public static readonly string prop_selcount = "selcount";

		public static readonly string func_getvalue = "getValue";
		public static readonly string func_setvalue = "setValue";

		#endregion

		#region ScriptEvent
		static readonly string added = "added";
		static readonly string removed = "removed";
        static readonly string selected = "selected";
		#endregion

		protected AddEventState change_event;

		protected override void SetScriptDefines(EvreMex.Script.ScriptEngine script)
		{
			List<EvreMex.Script.JSFunctionSpec> funcs, static_funcs;
			List<EvreMex.Script.JSPropertySpec> static_props, props;

			// ベースのスクリプト定義を取得
			this.GetScriptBaseDefines(out funcs, out static_props, out static_funcs, out props);

			// プロパティを定義
			props.Add(new EvreMex.Script.JSPropertySpec(prop_count, Script_Prop_GetCount, null));
			props.Add(new EvreMex.Script.JSPropertySpec(prop_selcount, Script_Prop_GetSelCount, null));

			// 関数を定義
			static_funcs.Add(new EvreMex.Script.JSFunctionSpec(func_getvalue, Script_Func_GetValue));
			static_funcs.Add(new EvreMex.Script.JSFunctionSpec(func_setvalue, Script_Func_SetValue));

			// プロパティ、関数を指定してクラス定義
			script.DefineClass(parts.Name, null, funcs.ToArray(), static_props.ToArray(), static_funcs.ToArray(), props.ToArray());
		}

		DBInternalListParts lparts { get { return (DBInternalListParts)this.parts; } }
		/// <summary>
		/// Read through lparts on every access; the count getters test it for null.
		/// </summary>
		VVListCtrl lctrl { get { return lparts.VVListCtrl; } }

		protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, uint argc, IntPtr argv, ref IntPtr rval)
		{
			ScriptEngine vs = ScriptEngine.FindEngineClass(cxp);
			// CreateFunctionPtr yields both the script callback and the event name it is attached
			// under.
			IntPtr ptr = vs.CreateFunctionPtr(argc, argv, out string ename);

			if (ename == added)
			{
				if (this.control != null)
				{
					// Each attach call subscribes a new anonymous handler that only raises the
					// named event through ExecEvent.
					lparts.VVListCtrl.RowsAdded += delegate(object sender, DataGridViewRowsAddedEventArgs e)
					{
						this.ExecEvent(added);
					};
				}
				eventtable.Add(ename, new ScriptEvent(cxp, ptr));
                return 1;
            }
			if (ename == removed)
			{
				if (this.control != null)
				{
					lparts.VVListCtrl.RowsRemoved += delegate(object sender, DataGridViewRowsRemovedEventArgs e)
					{
						this.ExecEvent(removed);
					};
				}
				eventtable.Add(ename, new ScriptEvent(cxp, ptr));
                return 1;
            }
            if (ename == selected)
            {
                if (this.control != null)
                {
                    lparts.VVListCtrl.SelectionChanged += delegate (object sender, EventArgs e)
                    {
                        this.ExecEvent(selected);
                    };
                }
                eventtable.Add(ename, new ScriptEvent(cxp, ptr));
                return 1;
            }

                // Names other than the three list events fall through to the base event handling.
                AttachBaseEvent(ename, ptr, cxp);

			return 1;
		}

		int Script_Prop_GetCount(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			if (lctrl != null)
			{
				// When lctrl is null, rval is left as the engine supplied it.
				rval = ScriptEngine.ConvertValue(cxp, lctrl.Rows.Count);
			}

			return 1;
		}

		int Script_Prop_GetSelCount(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			if (lctrl != null)
			{
				rval = ScriptEngine.ConvertValue(cxp, lctrl.SelectedRows.Count);
			}

			return 1;
		}

		/// <summary>
		/// グリッドビューの値を取得
		/// </summary>
		int Script_Func_GetValue(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			try
			{
				ScriptEngine vs = ScriptEngine.FindEngineClass(cx);

				object[] param = vs.ConvertArgs(argc, argv);

				// Argument 0 is not read; argument 1 is the row index and argument 2 becomes the
				// column name, e.g. getValue(x, 0, "name") reads row 0's name cell. A bad index,
				// unknown column or non-int row ends in JSNull.
				int row = (int)param[1];
				string column = param[2].ToString();

				rval = ScriptEngine.ConvertValue(cx, lctrl.Rows[row].Cells[column].Value);
			}
			catch (Exception)
			{
				rval = ScriptEngine.JSNull;
			}
			return 1;
		}

		/// <summary>
		/// グリッドビューに値を設定
		/// </summary>
		int Script_Func_SetValue(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			try
			{
				ScriptEngine vs = ScriptEngine.FindEngineClass(cx);

				object[] param = vs.ConvertArgs(argc, argv);

				int row = (int)param[1];
				string column = param[2].ToString();

				// The converted argument is stored without further conversion; any failure is
				// ignored and rval is left unset.
				lctrl.Rows[row].Cells[column].Value = param[3];
			}
			catch (Exception)
			{
			}
			return 1;
		}
	}
}
