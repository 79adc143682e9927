/*
 * Exposes a radio-choice part to the script engine as a class with a `value` property (the
 * selected index), a read-only `text` property (the selected candidate) and a changed event. Each
 * accessor works in one of three modes. On a form, control is set and view is null. In a grid
 * whose ComboBox editor has been captured, both are set. Otherwise the grid cell is read or
 * written through the view. The grid cell keeps candidate text while scripts see an index, so
 * reads and writes translate between the two through Candidates. Both constructors call
 * SetScriptDefines, so the class is registered as soon as the wrapper exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvreMex.Script;

namespace EvreMex.DBForm {
    public class RadioScript : PartsOnFormScript {
        public static readonly String prop_value = "value";
        public static readonly String prop_text = "text";

        /// <summary>
        /// Set to Need when a changed handler is attached while the part lives in a grid.
        /// </summary>
        protected AddEventState change_event;

        public RadioScript(DBParts parts, ScriptEngine se) : base(parts) { SetScriptDefines(se); }
        public RadioScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts) { SetScriptDefines(se); }
        /// <summary>
        /// Appends value and text to the lists filled by GetScriptBaseDefines, then registers
        /// everything under the part's name. text has no setter, so scripts can only read it.
        /// </summary>
        protected override void SetScriptDefines(ScriptEngine script) {
            List<JSFunctionSpec> function; List<JSFunctionSpec> s_function;
            List<JSPropertySpec> property; List<JSPropertySpec> s_property;
            GetScriptBaseDefines(out function, out property, out s_function, out s_property);
            s_property.Add(new JSPropertySpec(RadioScript.prop_value, Script_Prop_GetValue, Script_Prop_SetValue));
            s_property.Add(new JSPropertySpec(RadioScript.prop_text, Script_Prop_GetText, null));
            script.DefineClass(parts.Name, null, function.ToArray(), property.ToArray(), s_function.ToArray(), s_property.ToArray());
        }
        private DBRadioParts radio { get { return (DBRadioParts)parts; } }
        /// <summary>
        /// On a form the handler rides on the part's OnRadioChanged. In a grid it is reached
        /// through the editor hook installed by OnEditingControlShowing. Other event names, or a
        /// changed event with neither control nor view, go to AttachBaseEvent. The engine is always
        /// told 1.
        /// </summary>
        protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, UInt32 argc, IntPtr argv, ref IntPtr rval) {
            bool ret = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            IntPtr code = se.CreateFunctionPtr(argc, argv, out string ename);
            if (ename == event_changed) {
                if (control != null) {
                    // Every call adds another subscription. The lambda captures ename, which here
                    // is always event_changed.
                    radio.OnRadioChanged += (sender, e) => { ExecEvent(ename); };
                    ret = true;
                }
                if (view != null) {
                    // In a grid the ComboBox only exists once the grid shows an editor, so hooking
                    // its selection waits for that moment.
                    view.EditingControlShowing += OnEditingControlShowing;
                    change_event = AddEventState.Need;
                    ret = true;
                }
            }
            // Handlers hooked here are recorded in eventtable under their name. All others are
            // left to the base class.
            if (ret) {
                eventtable.Add(ename, new ScriptEvent(cxp, code));
            } else {
                AttachBaseEvent(ename, code, cxp);
            }
            return 1;
        }
        protected void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
            // The grid reuses editing controls, so this handler can run many times; any earlier
            // SelectedIndexChanged subscription is removed before subscribing again. Only the
            // editor of this part's column is taken.
            if (e.Control is ComboBox && EditsOwnColumn()) {
                control = e.Control;
                ((ComboBox)control).SelectedIndexChanged -= OnValueChanged;
                ((ComboBox)control).SelectedIndexChanged += OnValueChanged;
            }
        }
        protected void OnValueChanged(object sender, EventArgs e) {
            // Raises the script event only when a target cell is found, so selection changes with
            // no current cell stay silent.
            if (GetTargetCell() != null) ExecEvent(event_changed);
        }
        /// <summary>
        /// On a form this reads radio.SelectedIndex. With a captured editor it reads the ComboBox
        /// index. Otherwise the cell value is mapped back to its index.
        /// </summary>
        private Int32 Script_Prop_GetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            VVScript se = (VVScript)ScriptEngine.FindEngineClass(cxp);
            if (control != null && view == null)
                rval = se.ConvertValue(radio.SelectedIndex);
            else {
                Object val;
                if (control != null)
                    val = ((ComboBox)control).SelectedIndex;
                else {
                    val = se.GetValueFromGridView(this, true);
                    // Example: with Candidates {"A","B","C"}, a cell holding "B" gives 1. A string
                    // with no match, such as "Z", is returned unchanged as text.
                    if (val is String) {
                        String sval = val.ToString();
                        String[] can = radio.Candidates;
                        for (int idx = 0; idx < can.Length; idx++) {
                            if (can[idx] == sval) {
                                val = idx;
                                break;
                            }
                        }
                    }
                }
                rval = se.ConvertValue(val);
            }
            return 1;
        }
        /// <summary>
        /// The new value arrives in rval and is used as a candidate index in every mode.
        /// </summary>
        private Int32 Script_Prop_SetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            Int32 val = (Int32)ScriptEngine.ConvertValue(cxp, rval);
            if (control != null && view == null)
                radio.Value = val;
            else if (control != null)
                ((ComboBox)control).SelectedIndex = val;
            else {
                // The cell stores candidate text, not the index. For example, value 2 with
                // Candidates {"A","B","C"} writes "C". With no target cell nothing changes.
                DataGridViewCell cell = GetTargetCell(PartsOnForm.Name);
                if (cell != null)
                    cell.Value = ((DBRadioParts)parts).Candidates[val];
            }
            return 1;
        }
        /// <summary>
        /// On a form this uses radio.SelectedText. In grid cell mode a stored index is turned back
        /// into its candidate text.
        /// </summary>
        private Int32 Script_Prop_GetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            VVScript se = (VVScript)ScriptEngine.FindEngineClass(cxp);
            if (control!=null && view==null)
                rval = se.ConvertValue(radio.SelectedText);
            else if (control!=null) {
                Int32 index = ((ComboBox)control).SelectedIndex;
                // With no selection SelectedIndex is -1, so the editor text is used instead.
                rval = se.ConvertValue(index < 0 ? ((ComboBox)control).Text : radio.Candidates[index]);
            } else {
                Object val = se.GetValueFromGridView(this, true);
                // An Int16 cell value is widened first, so the Int32 check below covers it too.
                // For example, (Int16)1 gives Candidates[1]. Strings pass through as stored.
                if (val is Int16) val = (Int32)(Int16)val;
                if (val is Int32) val = radio.Candidates[(Int32)val];
                rval = se.ConvertValue(val);
            }
            return 1;
        }
        /// <summary>
        /// Matches the text against Candidates by exact, case-sensitive comparison. Text that
        /// matches no candidate leaves the editor and cell unchanged. In grid cell mode the text
        /// itself is stored, consistent with how SetValue writes candidate text.
        /// </summary>
        private Int32 Script_Prop_SetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            Object val = ScriptEngine.ConvertValue(cxp, rval);
            String sval = val.ToString();
            if (control != null && view == null)
                radio.Value = sval;
            else {
                String[] can = radio.Candidates;
                for (int i1 = 0; i1 < can.Length; i1++) {
                    if (can[i1] == sval) {
                        if (control != null)
                            ((ComboBox)control).SelectedIndex=i1;
                        else {
                            DataGridViewCell cell = GetTargetCell(PartsOnForm.Name);
                            if (cell == null) break;
                            cell.Value = sval;
                        }
                        break;
                    }
                }
            }
            return 1;
        }
    }
}
