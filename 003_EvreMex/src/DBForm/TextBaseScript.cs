/*
 * Binds text-like parts to the script engine. TextBaseScript carries what plain and masked text
 * parts share: a changed event, a reset function that restores the default text, and a seltext
 * property. TextEditScript and MaskEditScript add their own properties on top of it and register a
 * class under the part's name. HTMLEditorScript and CodeEditorScript expose text and seltext for
 * their own editor types. Every accessor tries the live control first and otherwise falls back to
 * the grid cell or current row. When there is no live editor, selection reads return an empty
 * string and some writes are dropped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvreMex.Script;

namespace EvreMex.DBForm {
    /// <summary>
    /// Subclasses call GetScriptTextDefines after GetScriptBaseDefines and before DefineClass, so
    /// the shared members land in the same lists.
    /// </summary>
    public class TextBaseScript : PartsOnFormScript {
        public static readonly String func_reset = "reset";
        public static readonly String prop_seltext = "seltext";

        /// <summary>
        /// Moves from Need to Added once a grid editor's TextChanged has been subscribed, so the
        /// grid path subscribes at most once per Need.
        /// </summary>
        protected AddEventState change_event;

        public TextBaseScript(DBParts parts) : base(parts) { }
        public TextBaseScript(DataGridView v, DBParts parts) : base(v, parts) { }
        /// <summary>
        /// A cast of control, valid whether control is the form's own text box or a grid editor
        /// captured in OnEditingControlShowing.
        /// </summary>
        protected virtual TextBoxBase TextBoxBase { get { return (TextBoxBase)control; } }
        /// <summary>
        /// Adds reset to s_function and seltext to s_property. function and property pass through
        /// untouched.
        /// </summary>
        protected virtual void GetScriptTextDefines(ref List<JSFunctionSpec> function, ref List<JSPropertySpec> property, ref List<JSFunctionSpec> s_function, ref List<JSPropertySpec> s_property) {
            s_function.Add(new JSFunctionSpec(TextBaseScript.func_reset, Script_Func_Reset));
            s_property.Add(new JSPropertySpec(TextBaseScript.prop_seltext, Script_Prop_GetSelText, Script_Prop_SetSelText));
        }
        /// <summary>
        /// Same pattern as the radio part. On a form the control's TextChanged is hooked directly.
        /// In a grid the subscription is deferred to OnEditingControlShowing and Need is recorded.
        /// </summary>
        protected override Int32 Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, UInt32 argc, IntPtr argv, ref IntPtr rval) {
            bool ret = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            IntPtr code = se.CreateFunctionPtr(argc, argv, out string ename);
            if (ename == event_changed) {
                if (control != null) {
                    TextBoxBase.TextChanged += (sender, e) => { ExecEvent(ename); };
                    ret = true;
                }
                if (view != null) {
                    view.EditingControlShowing += OnEditingControlShowing;
                    change_event=AddEventState.Need;
                    ret = true;
                }
            }
            if (ret) {
                eventtable.Add(ename, new ScriptEvent(cxp, code));
            } else {
                AttachBaseEvent(ename, code, cxp);
            }
            return 1;
        }
        protected void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
            // The first TextBoxBase editor shown after attaching is subscribed, whichever column
            // it edits. OnTextChanged then depends on GetTargetCell to decide whether to fire.
            // control is only replaced when the editor belongs to this part's column.
            if (e.Control is TextBoxBase) {
                Control editor = e.Control;
                if (EditsOwnColumn())
                    control = editor;
                if (change_event == AddEventState.Need) {
                    editor.TextChanged += OnTextChanged;
                    change_event = AddEventState.Added;
                }
            }
        }
        protected void OnTextChanged(object sender, EventArgs e) {
            if (GetTargetCell() != null) ExecEvent(event_changed);
        }

        /// <summary>
        /// Writes DefaultText into the live control, or else into the target cell. With neither,
        /// nothing happens.
        /// </summary>
        private Int32 Script_Func_Reset(IntPtr i1, IntPtr i2, UInt32 argc, IntPtr argv, ref IntPtr rval) {
            if (control != null) control.Text = ((DBTextBaseParts)parts).DefaultText;
            else {
                DataGridViewCell cell = GetTargetCell();
                if (cell != null)
                    cell.Value = ((DBTextBaseParts)parts).DefaultText;
            }
            return 1;
        }
        /// <summary>
        /// Without a live control there is no selection to read, so an empty string is returned.
        /// </summary>
        private Int32 Script_Prop_GetSelText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            if (control != null) rval = ScriptEngine.ConvertValue(cxp, TextBoxBase.SelectedText);
            else rval = ScriptEngine.ConvertValue(cxp, String.Empty);
            return 1;
        }
        /// <summary>
        /// Ignored when there is no live control. The converted value is cast to String before
        /// replacing the selection.
        /// </summary>
        private Int32 Script_Prop_SetSelText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            if (control != null) TextBoxBase.SelectedText = (String)ScriptEngine.FindEngineClass(cxp).ConvertValue(rval);
            return 1;
        }

    }

    /// <summary>
    /// Adds value, maxlen and valuetype. value converts the control text according to the part's
    /// InputType.
    /// </summary>
    public class TextEditScript : TextBaseScript {
        public static readonly String prop_value = "value";
        public static readonly String prop_maxlen = "maxlen";
        public static readonly String prop_valuetype = "valuetype";

        public TextEditScript(DBParts parts, ScriptEngine se) : base(parts) { SetScriptDefines(se); }
        public TextEditScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts) { SetScriptDefines(se); }
        protected override void SetScriptDefines(ScriptEngine script) {
            List<JSFunctionSpec> function; List<JSFunctionSpec> s_function;
            List<JSPropertySpec> property; List<JSPropertySpec> s_property;
            GetScriptBaseDefines(out function, out property, out s_function, out s_property);
            GetScriptTextDefines(ref function, ref property, ref s_function, ref s_property);
            s_property.Add(new JSPropertySpec(TextEditScript.prop_value, Script_Prop_GetValue, Script_Prop_SetValue));
            s_property.Add(new JSPropertySpec(TextEditScript.prop_maxlen, Script_Prop_GetMaxLen, null));
            s_property.Add(new JSPropertySpec(TextEditScript.prop_valuetype, Script_Prop_GetInputType, null));
            script.DefineClass(PartsOnForm.Name,
                               null,
                               function.ToArray(), property.ToArray(), s_function.ToArray(), s_property.ToArray());
        }
        /// <summary>
        /// Example: with InputType Integer, text "42" gives 42, while "4x" or empty text gives 0.
        /// Double and Currency parse the same way with Double.TryParse under the current culture.
        /// Any other type returns the text unchanged. In grid cell mode the cell value is returned
        /// as stored, or null when there is no target cell.
        /// </summary>
        private Int32 Script_Prop_GetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            Object o = null;
            if (control != null) {
                String s = control.Text;
                switch (((DBTextParts)parts).InputType) {
                    case SimpleTextType.Integer:
                        if (!Int32.TryParse(s, out Int32 i32)) i32 = 0;
                        o = i32;
                        break;
                    case SimpleTextType.Double:
                    case SimpleTextType.Currency:
                        if (!Double.TryParse(s, out Double dbl)) dbl = 0;
                        o = dbl;
                        break;
                    default:
                        o = s; break;
                }
            } else {
                DataGridViewCell cell = GetTargetCell(PartsOnForm.Name);
                if (cell != null) o = cell.Value;
            }
            rval = e.ConvertValue(o);
            return 1;
        }
        /// <summary>
        /// A live control receives the value's string form, and a null value leaves its text
        /// unchanged. In grid cell mode the converted object goes into the cell without
        /// reformatting.
        /// </summary>
        public Int32 Script_Prop_SetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            if (control != null) {
                Object o = e.ConvertValue(rval);
                if (o != null) control.Text = o.ToString();
            } else {
                DataGridViewCell cell = GetTargetCell(PartsOnForm.Name);
                if (cell != null) cell.Value = e.ConvertValue(rval);
            }
            return 1;
        }
        /// <summary>
        /// Reports the part's configured MaxLength, not anything read from the control.
        /// </summary>
        private Int32 Script_Prop_GetMaxLen(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            rval = e.ConvertValue(((DBTextParts)parts).MaxLength);
            return 1;
        }
        private Int32 Script_Prop_GetInputType(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            // valuetype is the enum member's name as text, for example "Integer".
            rval = e.ConvertValue(((DBTextParts)parts).InputType.ToString());
            return 1;
        }
    }

    /// <summary>
    /// Adds text (bound to this class's own value accessors), maxlen and mask.
    /// </summary>
    public class MaskEditScript : TextBaseScript {
        public static readonly String prop_text = "text";
        public static readonly String prop_maxlen = "maxlen";
        public static readonly String prop_mask = "mask";

        public MaskEditScript(DBParts parts, ScriptEngine se) : base(parts) { SetScriptDefines(se); }
        public MaskEditScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts) { SetScriptDefines(se); }
        protected override void SetScriptDefines(ScriptEngine script) {
            List<JSFunctionSpec> function; List<JSFunctionSpec> s_function;
            List<JSPropertySpec> property; List<JSPropertySpec> s_property;
            GetScriptBaseDefines(out function, out property, out s_function, out s_property);
            GetScriptTextDefines(ref function, ref property, ref s_function, ref s_property);
            s_property.Add(new JSPropertySpec(MaskEditScript.prop_text, Script_Prop_GetValue, Script_Prop_SetValue));
            s_property.Add(new JSPropertySpec(MaskEditScript.prop_maxlen, Script_Prop_GetMaxLen, null));
            s_property.Add(new JSPropertySpec(MaskEditScript.prop_mask, Script_Prop_GetMask, null));
            script.DefineClass(PartsOnForm.Name,
                               null,
                               function.ToArray(), property.ToArray(), s_function.ToArray(), s_property.ToArray());
        }
        /// <summary>
        /// With no control and no target cell, rval is left as the engine passed it in.
        /// </summary>
        private Int32 Script_Prop_GetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            if (control != null)
                rval = e.ConvertValue(control.Text);
            else {
                DataGridViewCell cell = GetTargetCell(PartsOnForm.Name);
                if (cell != null) rval = e.ConvertValue(cell.Value);
            }
            return 1;
        }
        /// <summary>
        /// A live control gets the value's string form. In grid cell mode the converted object is
        /// stored as is.
        /// </summary>
        public Int32 Script_Prop_SetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            if (control != null)
                control.Text = e.ConvertValue(rval).ToString();
            else {
                DataGridViewCell cell = GetTargetCell(PartsOnForm.Name);
                if (cell != null) cell.Value = e.ConvertValue(rval);
            }
            return 1;
        }
        /// <summary>
        /// maxlen is derived from the mask itself. For example, mask "000-0000" gives 8, with
        /// separators counted.
        /// </summary>
        private Int32 Script_Prop_GetMaxLen(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            rval = e.ConvertValue(((DBMaskParts)parts).Mask.Length);
            return 1;
        }
        private Int32 Script_Prop_GetMask(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            ScriptEngine e = ScriptEngine.FindEngineClass(cxp);
            rval = e.ConvertValue(((DBMaskParts)parts).Mask);
            return 1;
        }
    }

    /// <summary>
    /// Adds getImage, text and seltext for an HTML editor part.
    /// </summary>
    public class HTMLEditorScript : PartsOnFormScript {
        public static readonly String func_getimage = "getImage";
        public static readonly String prop_text = "text";
        public static readonly String prop_seltext = "seltext";

        public HTMLEditorScript(DBParts parts, ScriptEngine se) : base(parts) { SetScriptDefines(se); }
        public HTMLEditorScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts) { SetScriptDefines(se); }
        protected override void SetScriptDefines(ScriptEngine script) {
            List<JSFunctionSpec> function; List<JSFunctionSpec> s_function;
            List<JSPropertySpec> property; List<JSPropertySpec> s_property;
            GetScriptBaseDefines(out function, out property, out s_function, out s_property);
            s_function.Add(new JSFunctionSpec(HTMLEditorScript.func_getimage, Script_Func_GetImage));
            s_property.Add(new JSPropertySpec(HTMLEditorScript.prop_text, Script_Prop_GetText, Script_Prop_SetText));
            s_property.Add(new JSPropertySpec(HTMLEditorScript.prop_seltext, Script_Prop_GetSelText, Script_Prop_SetSelText));
            script.DefineClass(parts.Name, null, function.ToArray(), property.ToArray(), s_function.ToArray(), s_property.ToArray());
        }
        /// <summary>
        /// Only the form editor's OnChangeText is hooked. In a grid a changed event falls through
        /// to AttachBaseEvent.
        /// </summary>
        protected override Int32 Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, UInt32 argc, IntPtr argv, ref IntPtr rval) {
            bool ret = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            IntPtr code = se.CreateFunctionPtr(argc, argv, out string ename);
            if (ename == event_changed) {
                if (control != null) {
                    HTMLEditorParts.HTMLEditor.OnChangeText += (sender, e) => { ExecEvent(ename); };
                    ret = true;
                }
            }
            if (ret) {
                eventtable.Add(ename, new ScriptEvent(cxp, code));
            } else {
                AttachBaseEvent(ename, code, cxp);
            }
            return 1;
        }
        private DBHTMLEditorParts HTMLEditorParts { get { return (DBHTMLEditorParts)parts; } }
        /// <summary>
        /// Returns null to the script unless the first argument is a string naming an image path.
        /// </summary>
        private Int32 Script_Func_GetImage(IntPtr i1, IntPtr i2, UInt32 argc, IntPtr argv, ref IntPtr rval) {
            rval = ScriptEngine.JSNull;
            ScriptEngine se = ScriptEngine.FindEngineClass(i1);
            Object[] args = se.ConvertArgs(argc, argv);
            if (argc == 0 || !(args[0] is String)) return 1;

            Byte[] data = null;
            // With no live editor, the image bytes are read from the database for the grid's
            // current row.
            if (control == null) {
                if (view != null) {
                    DataGridViewRow row = view.CurrentRow;
                    // The row must carry an Int32 in the column named by FirebirdTable.str_id.
                    // Otherwise data stays null and null is returned.
                    if (row != null && row.Cells[EvreMex.Database.FirebirdTable.str_id].Value is Int32) {
                        VVScript vvs = (VVScript)se;
                        // Queries the part's own table, named table$part; for example, table DOCS
                        // and part body give DOCS$body. Rows are filtered by path and row id.
                        // Single quotes in the path are doubled so the path stays inside its SQL
                        // literal.
                        String sql = String.Format("SELECT {0} FROM {1}${2} WHERE {3}='{4}' AND {5}={6};",
                                              DBHTMLEditorParts.BINARY,
                                              vvs.Table.TableName, parts.Name,
                                              DBHTMLEditorParts.PATH, ((String)args[0]).Replace("'", "''"),
                                              EvreMex.Database.FirebirdTable.str_id, (Int32)row.Cells[EvreMex.Database.FirebirdTable.str_id].Value);
                        // A scalar result that is not a byte array leaves data null.
                        data = (vvs.Table.Database.ExecScalar(sql) as Byte[]);
                    }
                }
            } else {
                String path = (String)args[0];
                // With a live editor the path is looked up in the editor's in-memory Images
                // dictionary. An unknown path yields null.
                if (HTMLEditorParts.HTMLEditor.Images.ContainsKey(path))
                    data = HTMLEditorParts.HTMLEditor.Images[path];
            }
            // The bytes are decoded through Image.FromStream and handed to the engine as a JSImage
            // script object.
            if (data != null) {
                System.IO.MemoryStream ms = new System.IO.MemoryStream(data);
                JSImage img = new JSImage(System.Drawing.Image.FromStream(ms));
                rval = se.CreateClass(img);
            }
            return 1;
        }
        private Int32 Script_Prop_GetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            if (control == null) {
                VVScript se = (VVScript)ScriptEngine.FindEngineClass(cxp);
                // Grid mode without an editor: a null or non-string cell value reads as an empty
                // string.
                String txt = se.GetValueFromGridView(this, false) as String;
                if (txt == null) txt = String.Empty;
                rval = se.ConvertValue(txt);
            } else rval = ScriptEngine.ConvertValue(cxp, HTMLEditorParts.Value);
            return 1;
        }
        /// <summary>
        /// Writes are dropped unless a live editor exists.
        /// </summary>
        public Int32 Script_Prop_SetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            if (control != null) HTMLEditorParts.Value = ScriptEngine.ConvertValue(cxp, rval);
            return 1;
        }
        private Int32 Script_Prop_GetSelText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            if (control == null) rval = ScriptEngine.ConvertValue(cxp, String.Empty);
            else rval = ScriptEngine.ConvertValue(cxp, HTMLEditorParts.HTMLEditor.SelectedText);
            return 1;
        }
        private Int32 Script_Prop_SetSelText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            // Only acts with a live editor. The converted value is cast to String first.
            if (control != null) HTMLEditorParts.HTMLEditor.SetSafeSelectedText((String)ScriptEngine.ConvertValue(cxp, rval));
            return 1;
        }
    }

    /// <summary>
    /// Text access for a code editor part. It derives from PartsScript and adds no event handling
    /// of its own.
    /// </summary>
    public class CodeEditorScript : PartsScript {
        public static readonly String prop_text = "text";
        public static readonly String prop_seltext = "seltext";

        public CodeEditorScript(DBParts parts, ScriptEngine se) : base(parts) { SetScriptDefines(se); }
        public CodeEditorScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts) { SetScriptDefines(se); }
        protected override void SetScriptDefines(ScriptEngine script) {
            List<JSFunctionSpec> function; List<JSFunctionSpec> s_function;
            List<JSPropertySpec> property; List<JSPropertySpec> s_property;
            GetScriptBaseDefines(out function, out property, out s_function, out s_property);
            s_property.Add(new JSPropertySpec(CodeEditorScript.prop_text, Script_Prop_GetText, Script_Prop_SetText));
            s_property.Add(new JSPropertySpec(CodeEditorScript.prop_seltext, Script_Prop_GetSelText, Script_Prop_SetSelText));
            script.DefineClass(parts.Name, null, function.ToArray(), property.ToArray(), s_function.ToArray(), s_property.ToArray());
        }
        private DBCodeEditorParts CodeEditorParts { get { return (DBCodeEditorParts)parts; } }
        private Int32 Script_Prop_GetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            if (control == null) {
                VVScript se = (VVScript)ScriptEngine.FindEngineClass(cxp);
                String txt = se.GetValueFromGridView(this, false) as String;
                if (txt == null) txt = String.Empty;
                rval = se.ConvertValue(txt);
            } else rval = ScriptEngine.ConvertValue(cxp, CodeEditorParts.QWhaleEditor.Text);
            return 1;
        }
        public Int32 Script_Prop_SetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            // Without a live editor the write is dropped. Otherwise the value's string form
            // replaces the editor text through OverwriteText.
            if (control != null) CodeEditorParts.QWhaleEditor.OverwriteText(ScriptEngine.ConvertValue(cxp, rval).ToString(), false);
            return 1;
        }
        private Int32 Script_Prop_GetSelText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            // In a grid without an editor there is no selection, so an empty string is returned.
            if (control == null) rval = ScriptEngine.ConvertValue(cxp, String.Empty);
            else rval = ScriptEngine.ConvertValue(cxp, CodeEditorParts.QWhaleEditor.Selection.SelectedText);
            return 1;
        }
        private Int32 Script_Prop_SetSelText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval) {
            // Replaces the current selection with the value's string form, and only when a live
            // editor exists.
            if (control != null) CodeEditorParts.QWhaleEditor.Selection.SelectedText = ScriptEngine.ConvertValue(cxp, rval).ToString();
            return 1;
        }
    }
}
