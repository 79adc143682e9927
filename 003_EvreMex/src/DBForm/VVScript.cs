/*
 * Hosts form scripts against one Firebird table and a host control, a card form or a list grid. It
 * registers the global helper classes and functions, then wraps each form element (a DBParts) in a
 * PartsScript subclass picked by its runtime type. Each wrapper's constructor defines a script
 * class named after the part, with properties that read and write the element and an attachEvent
 * that hooks a WinForms event to a script callback. The callback is stored in eventtable under its
 * event name, and names a wrapper does not handle go to AttachBaseEvent. Values come from the live
 * control when there is one; otherwise they come from the grid's current row, or from a SQL query
 * keyed by that row's id. In grid mode the wrappers pick up their control later, when the grid
 * shows its editing control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Script;
using EvreMex.DBForm.List;

namespace EvreMex.DBForm
{
    /// <summary>
    /// Script engine for one table and one host control. Wrapper objects call back into it to read
    /// grid values and the current record id.
    /// </summary>
    public class VVScript : ScriptEngine
    {
        /// <summary>
        /// Holds every wrapper built by AppendPartsScript, so LockEvent can reach them all. It is
        /// null until Initialize runs, which both constructors do.
        /// </summary>
        List<PartsScript> script_parts = null;
        Control parent;
        FirebirdTable table;

        public FirebirdTable Table { get { return table; } }
        public Control Parent { get { return parent; } }

        /// <summary>
        /// Shared by both constructors and run after the base constructor, so the engine already
        /// exists when the global classes and the two functions are registered on it.
        /// </summary>
        void Initialize(FirebirdTable table, Control parent)
        {
            script_parts = new List<PartsScript>();
            this.parent = parent;
            this.table = table;
            JSImage.DefineClass(this);
            JSDatabase.DefineClass(this);
            JSField.DefineClass(this);
            JSStringConverter.DefineClass(this);
            JSDialog.DefineClass(this);
            JSFile.DefineClass(this);
            JSWindow.DefineClass(this);
            JSNetwork.DefineClass(this);
            JSXmlNode.DefineClass(this);
            // The second argument is the declared argument count: isCardForm takes none and debug
            // takes one.
            DefineFunction("isCardForm", 0, new JSFunctionExecHandler(IsCardForm));
            DefineFunction("debug", 1, new JSFunctionExecHandler(Debug));
        }

        public int IsCardForm(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
        {
            // True only when the host control is a DataBaseForm (card view), false for any other
            // parent such as a list.
            rval = ConvertValue(parent is DataBaseForm);
            return 1;
        }

        public int Debug(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
        {
            return 1;
        }

        public VVScript(FirebirdTable table, Control parent) : base()
        {
            Initialize(table, parent);
        }

        /// <summary>
        /// Same as the first constructor, except the script source is passed to the base engine.
        /// </summary>
        public VVScript(FirebirdTable table, Control parent, string code) : base(code)
        {
            Initialize(table, parent);
        }

        /// <summary>
        /// Card-form variant. The first matching type in the chain wins, and a part of any unlisted
        /// type is ignored with nothing added. Building a wrapper also defines its script class in
        /// this engine, because each constructor calls SetScriptDefines.
        /// </summary>
        public void AppendPartsScript(DBParts parts)
        {
            PartsScript ps = null;
            if (parts is DBFormParts){
                ps = new FormScript(parts, this);
            } else if (parts is DBTextParts){
                ps = new TextEditScript(parts, this);
            } else if (parts is DBMaskParts){
                ps = new MaskEditScript(parts, this);
            } else if (parts is DBHTMLEditorParts){
                ps = new HTMLEditorScript(parts, this);
            } else if (parts is DBLabelParts){
                ps = new LabelScript(parts, this);
            } else if (parts is DBFileViewerParts){
                ps = new FileViewerScript(parts, this);
            } else if (parts is DBCalendarParts){
                ps = new CalendarScript(parts, this);
            } else if (parts is DBButtonParts){
                ps = new ButtonScript(parts, this);
            } else if (parts is DBCheckParts){
                ps = new CheckScript(parts, this);
            } else if (parts is DBComboParts){
                ps = new ComboScript(parts, this);
            } else if (parts is DBRadioParts){
                ps = new RadioScript(parts, this);
            } else if (parts is DBCodeEditorParts) {
                ps = new CodeEditorScript(parts, this);
            } else if (parts is DBWebBrowserParts) {
                ps = new WebBrowserScript(parts, this);
            } else if (parts is DBInternalListParts) {
                ps = new ListScript(parts, this);
            } else if (parts is DBCalculateParts) {
                ps = new CalculationScript(parts, this);
            }

            if (ps != null){
                script_parts.Add(ps);
            }
        }

        /// <summary>
        /// Grid variant: each wrapper is bound to the DataGridView. Unlike the card variant, the
        /// form wrapper is chosen for DBListForm rather than DBFormParts.
        /// </summary>
        public void AppendPartsScript(DBParts parts, DataGridView view)
        {
            PartsScript ps = null;
            if (parts is DBListForm){
                ps = new FormScript(view, parts, this);
            } else if (parts is DBTextParts){
                ps = new TextEditScript(view, parts, this);
            } else if (parts is DBMaskParts){
                ps = new MaskEditScript(view, parts, this);
            } else if (parts is DBHTMLEditorParts){
                ps = new HTMLEditorScript(view, parts, this);
            } else if (parts is DBLabelParts) {
                ps = new LabelScript(view, parts, this);
            } else if (parts is DBFileViewerParts){
                ps = new FileViewerScript(view, parts, this);
            } else if (parts is DBCalendarParts){
                ps = new CalendarScript(view, parts, this);
            } else if (parts is DBButtonParts){
                ps = new ButtonScript(view, parts, this);
            } else if (parts is DBCheckParts){
                ps = new CheckScript(view, parts, this);
            } else if (parts is DBComboParts){
                ps = new ComboScript(view, parts, this);
            } else if (parts is DBRadioParts){
                ps = new RadioScript(view, parts, this);
            } else if (parts is DBCodeEditorParts) {
                ps = new CodeEditorScript(view, parts, this);
            } else if (parts is DBWebBrowserParts) {
                ps = new WebBrowserScript(view, parts, this);
            } else if (parts is DBInternalListParts) {
                ps = new ListScript(view, parts, this);
            } else if (parts is DBCalculateParts) {
                ps = new CalculationScript(view, parts, this);
            }

            if (ps != null){
                script_parts.Add(ps);
            }
        }

        /// <summary>
        /// Sets EventLock on every registered wrapper at once, for example while the host fills
        /// controls itself.
        /// </summary>
        public void LockEvent(bool lockevent)
        {
            foreach(var ps in script_parts){
                ps.EventLock = lockevent;
            }
        }

        /// <summary>
        /// Returns null when the part has no grid or the grid has no current row. With fromparts
        /// set and a grid column named after the part, it reads that cell directly. Otherwise it
        /// queries the database for the current row's id. Example: part PRICE, table ITEMS, id 42
        /// gives SELECT PRICE FROM ITEMS WHERE &lt;id column&gt;=42;.
        /// </summary>
        public object GetValueFromGridView(PartsScript ps, bool fromparts)
        {
            DataGridView view = ps.GridView;
            if (view == null){
                return null;
            }
            DataGridViewRow row = view.CurrentRow;
            if (row == null){
                return null;
            }
            object v;
            if (fromparts && view.Columns.Contains(ps.Parts.Name)){
                v = row.Cells[ps.Parts.Name].Value;
            } else {
                // The cast needs the id cell to hold a boxed int; any other cell value makes the
                // cast throw.
                string sql = string.Format("SELECT {0} FROM {1} WHERE {2}={3};", ps.Parts.Name, table.TableName, FirebirdTable.str_id, (int)row.Cells[FirebirdTable.str_id].Value);
                v = table.Database.ExecScalar(sql);
            }
            return v;
        }

        /// <summary>
        /// Reads a column from the part's sub-table, named table$part. Example: table ITEMS, part
        /// TAGS, subname NAME and row id 7 give SELECT NAME FROM ITEMS$TAGS WHERE &lt;id
        /// column&gt;=7;. It returns null with no grid or no current row.
        /// </summary>
        public object GetValueFromGridView(PartsScript ps, string subname)
        {
            DataGridView view = ps.GridView;
            if (view == null){
                return null;
            }
            DataGridViewRow row = view.CurrentRow;
            if (row == null){
                return null;
            }
            string sql = string.Format("SELECT {0} FROM {1}${2} WHERE {3}={4};", subname, table.TableName, ps.Parts.Name, FirebirdTable.str_id, (int)row.Cells[FirebirdTable.str_id].Value);
            return table.Database.ExecScalar(sql);
        }

        /// <summary>
        /// A grid-bound part gives its current row's id, or 0 when there is no current row; the
        /// form is not consulted in that case. A part with no grid uses the card form's CurrentID,
        /// and 0 for any other parent.
        /// </summary>
        public int GetCurrentID(PartsScript ps)
        {
            DataGridView view = ps.GridView;
            if (view != null){
                DataGridViewRow row = view.CurrentRow;
                if (row != null){
                    return (int)row.Cells[FirebirdTable.str_id].Value;
                }
            } else if (parent is DataBaseForm){
                return ((DataBaseForm)parent).CurrentID;
            }
            return 0;
        }

    }

    /// <summary>
    /// Wrapper for the form itself, exposing its card life-cycle events to scripts.
    /// </summary>
    public class FormScript : PartsScript
    {
        /// <summary>
        /// Event names as passed by the script to attachEvent; they are compared exactly, so case
        /// matters.
        /// </summary>
        static readonly string event_sizechanged = "sizechanged";
        static readonly string event_readcard = "readcard";
        static readonly string event_writecard = "writecard";
        static readonly string event_deletecard = "deletecard";

        public FormScript(DBParts parts, ScriptEngine se) : base (parts)
        {
            SetScriptDefines(se);
        }
        public FormScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts)
        {
            SetScriptDefines(se);
        }

        /// <summary>
        /// The form class gets only the base functions and properties, with no form-specific
        /// properties.
        /// </summary>
        protected override void SetScriptDefines(ScriptEngine script)
        {
            List<JSFunctionSpec> funcs;
            List<JSFunctionSpec> static_funcs;
            List<JSPropertySpec> props;
            List<JSPropertySpec> static_props;
            GetScriptBaseDefines(out funcs, out props, out static_funcs, out static_props);
            script.DefineClass(parts.Name, null, funcs.ToArray(), props.ToArray(), static_funcs.ToArray(), static_props.ToArray());
        }

        /// <summary>
        /// On a card form it hooks size changes plus read, write and delete of a card. On a list
        /// whose grid sits directly in a ListForm, only the three card events are hooked. Any other
        /// name or host falls back to AttachBaseEvent.
        /// </summary>
        protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr obp, uint argc, IntPtr argv, ref IntPtr rval)
        {
            bool eventadded = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            string ename;
            IntPtr fp = se.CreateFunctionPtr(argc, argv, out ename);
            if (control is DataBaseForm) {
                DataBaseForm form = (DataBaseForm)control;
                if (ename == event_sizechanged) {
                    // The lambda captures ename, so ExecEvent later looks up the callback stored
                    // below under the same name.
                    form.SizeChanged += new EventHandler((sender, e) => ExecEvent(ename));
                    eventadded = true;
                } else if (ename == event_readcard) {
                    form.OnReadCard += OnReadCard;
                    eventadded = true;
                } else if (ename == event_writecard) {
                    form.OnWriteCard += OnWriteCard;
                    eventadded = true;
                } else if (ename == event_deletecard) {
                    form.OnDeleteCard += OnDeleteCard;
                    eventadded = true;
                }
            }else if(view!=null && view.Parent is ListForm) {
                ListForm list = view.Parent as ListForm;
                if (ename == event_readcard) {
                    list.OnReadCard += OnReadCard;
                    eventadded = true;
                } else if (ename == event_writecard) {
                    list.OnWriteCard += OnWriteCard;
                    eventadded = true;
                } else if (ename == event_deletecard) {
                    if (list != null) {
                        list.OnDeleteCard += OnDeleteCard;
                        eventadded = true;
                    }
                }
            }

            // The card handlers below find their callback through this entry, so it must be stored
            // under the exact event name.
            if (eventadded) {
                eventtable.Add(ename, new ScriptEvent(cxp, fp));
            } else {
                AttachBaseEvent(ename, fp, cxp);
            }
            return 1;
        }

        /// <summary>
        /// Runs the readcard callback with the record id; its return value is ignored and the
        /// handler always reports true.
        /// </summary>
        bool OnReadCard(int id)
        {
            ScriptEngine.CallFunction(eventtable[event_readcard], new object[] { id });
            return true;
        }
        /// <summary>
        /// Passes on the script's answer when it is a bool; any other result, including none,
        /// counts as true.
        /// </summary>
        bool OnWriteCard(int id)
        {
            object ret = ScriptEngine.CallFunction(eventtable[event_writecard], new object[] { id });
            return ret is bool ? (bool)ret : true;
        }
        /// <summary>
        /// Same rule as OnWriteCard: only an explicit false from the script gives false.
        /// </summary>
        bool OnDeleteCard(int id)
        {
            object ret = ScriptEngine.CallFunction(eventtable[event_deletecard], new object[] { id });
            return ret is bool ? (bool)ret : true;
        }
    }

    /// <summary>
    /// Wrapper for a date picker part, exposing value and the changed event.
    /// </summary>
    public class CalendarScript : PartsOnFormScript
    {
        public static readonly string prop_value = "value";
        /// <summary>
        /// Tracks whether the grid editor's ValueChanged handler still has to be attached (Need) or
        /// already has been (Added).
        /// </summary>
        protected AddEventState change_event;
        public CalendarScript(DBParts parts, ScriptEngine se) : base(parts)
        {
            SetScriptDefines(se);
        }
        public CalendarScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts)
        {
            SetScriptDefines(se);
        }

        protected override void SetScriptDefines(ScriptEngine script)
        {
            List<JSFunctionSpec> funcs;
            List<JSFunctionSpec> static_funcs;
            List<JSPropertySpec> props;
            List<JSPropertySpec> static_props;
            GetScriptBaseDefines(out funcs, out props, out static_funcs, out static_props);
            // value is defined as a static property, so scripts read it on the class named after
            // the part.
            static_props.Add(new JSPropertySpec(prop_value, Script_Prop_GetValue, Script_Prop_SetValue));

            script.DefineClass(parts.Name, null, funcs.ToArray(), props.ToArray(), static_funcs.ToArray(), static_props.ToArray());
        }

        DBCalendarParts calendar { get { return (DBCalendarParts)parts; } }
        DateTimePicker picker { get { return ((DBCalendarParts)parts).DateTimePicker; } }

        protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, uint argc, IntPtr argv, ref IntPtr rval)
        {
            bool eventadded = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            string ename;
            IntPtr fp = se.CreateFunctionPtr(argc, argv, out ename);
            // Card and grid hooks are independent; a part that has both a control and a grid gets
            // both.
            if (ename == event_changed)
            {
                if (control != null)
                {
                    picker.ValueChanged += new EventHandler((sender, e) => ExecEvent(ename));
                    eventadded = true;
                }
                if (view != null)
                {
                    // The grid creates its editor only when a cell is edited, so the ValueChanged
                    // hook is deferred until EditingControlShowing supplies the picker.
                    view.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(OnEditingControlShowing);
                    change_event = AddEventState.Need;
                    eventadded = true;
                }
            }
            if (eventadded)
            {
                eventtable.Add(ename, new ScriptEvent(cxp, fp));
            }
            else
            {
                AttachBaseEvent(ename, fp, cxp);
            }
            return 1;
        }

        /// <summary>
        /// Keeps the shown picker as control, which switches the value getter and setter to the
        /// live editor. The Need to Added switch attaches the handler once, so a later showing of
        /// the editor does not add a second one.
        /// </summary>
        protected void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is DateTimePicker)
            {
                control =  e.Control;
                if (change_event == AddEventState.Need)
                {
                    ((DateTimePicker)control).ValueChanged += new EventHandler(OnValueChanged);
                    change_event = AddEventState.Added;
                }
            }
        }

        /// <summary>
        /// The script event fires only when GetTargetCell returns a cell.
        /// </summary>
        protected void OnValueChanged(object sender, EventArgs e)
        {
            if (GetTargetCell() != null)
            {
                ExecEvent(PartsOnFormScript.event_changed);
            }
        }

        /// <summary>
        /// With a control it returns the part's Value. Otherwise it reads the grid cell, or runs a
        /// query by row id; with no grid or no current row the converted value is null.
        /// </summary>
        int Script_Prop_GetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);
            if (control != null)
            {
                rval = vs.ConvertValue(calendar.Value);
            }
            else
            {
                rval = vs.ConvertValue(vs.GetValueFromGridView(this, true));
            }
            return 1;
        }

        /// <summary>
        /// Assignments without a control are dropped, so writing value in grid mode before the
        /// editor appears has no effect.
        /// </summary>
        int Script_Prop_SetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (control != null)
            {
                calendar.Value = ScriptEngine.ConvertValue(cxp, rval);
            }
            return 1;
        }
    }

    /// <summary>
    /// Wrapper for a button part, exposing text, image and the click event.
    /// </summary>
    public class ButtonScript : PartsOnFormScript
    {
        public static readonly string event_click = "click";
        public static readonly string prop_text = "text";
        public static readonly string prop_image = "image";
        public ButtonScript(DBParts parts, ScriptEngine se) : base(parts)
        {
            SetScriptDefines(se);
        }
        public ButtonScript(DataGridView v, DBParts parts, ScriptEngine se)
            : base(v, parts)
        {
            SetScriptDefines(se);
        }

        protected override void SetScriptDefines(ScriptEngine script)
        {
            List<JSFunctionSpec> funcs;
            List<JSFunctionSpec> static_funcs;
            List<JSPropertySpec> props;
            List<JSPropertySpec> static_props;
            GetScriptBaseDefines(out funcs, out props, out static_funcs, out static_props);
            static_props.Add(new JSPropertySpec(prop_text, Script_Prop_GetText, Script_Prop_SetText));
            static_props.Add(new JSPropertySpec(prop_image, Script_Prop_GetImage, Script_Prop_SetImage));

            script.DefineClass(parts.Name, null, funcs.ToArray(), props.ToArray(), static_funcs.ToArray(), static_props.ToArray());
        }

        /// <summary>
        /// Only click is handled here, and only with a control; in grid mode the name goes to
        /// AttachBaseEvent.
        /// </summary>
        protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr obp, uint argc, IntPtr argv, ref IntPtr rval)
        {
            bool eventadded = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            string ename;
            IntPtr fp = se.CreateFunctionPtr(argc, argv, out ename);
            if (ename == event_click)
            {
                // Click is hooked only when the element has a live control.
                if (control != null)
                {
                    control.Click += new EventHandler((sender, e) => ExecEvent(ename));
                    eventadded = true;
                }
            }
            if (eventadded)
            {
                eventtable.Add(ename, new ScriptEvent(cxp, fp));
            }
            else
            {
                AttachBaseEvent(ename, fp, cxp);
            }
            return 1;
        }
        DBButtonParts btnparts { get { return (DBButtonParts)parts; } }
        /// <summary>
        /// Reads the part's text even when there is no control.
        /// </summary>
        int Script_Prop_GetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            rval = ScriptEngine.ConvertValue(cxp, btnparts.Text);
            return 1;
        }
        /// <summary>
        /// Unlike the getter, the setter needs a live control; without one the assignment is
        /// ignored.
        /// </summary>
        int Script_Prop_SetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (control != null)
            {
                btnparts.Text = (string)ScriptEngine.ConvertValue(cxp, rval);
            }
            return 1;
        }
        /// <summary>
        /// Wraps the part's image in a new JSImage script object; without a control the result is
        /// JS null.
        /// </summary>
        int Script_Prop_GetImage(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (control != null)
            {
                ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
                JSImage val = new JSImage(btnparts.Image);
                rval = se.CreateClass(val);
            }
            else
            {
                rval = ScriptEngine.JSNull;
            }
            return 1;
        }
        int Script_Prop_SetImage(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (control != null)
            {
                // The cast expects the script to assign a JSImage object.
                JSImage val = (JSImage)ScriptEngine.ConvertValue(cxp, rval);
                btnparts.Image = val.image;
            }
            return 1;
        }
    }
    
    /// <summary>
    /// Wrapper for a check box part, exposing check and the changed event.
    /// </summary>
    public class CheckScript : PartsOnFormScript
    {
        public static readonly string prop_check = "check";
        protected AddEventState change_event;
        public CheckScript(DBParts parts, ScriptEngine se) : base(parts)
        {
            SetScriptDefines(se);
        }
        public CheckScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts)
        {
            SetScriptDefines(se);
        }

        protected override void SetScriptDefines(ScriptEngine script)
        {
            List<JSFunctionSpec> funcs;
            List<JSFunctionSpec> static_funcs;
            List<JSPropertySpec> props;
            List<JSPropertySpec> static_props;
            GetScriptBaseDefines(out funcs, out props, out static_funcs, out static_props);
            static_props.Add(new JSPropertySpec(prop_check, Script_Prop_GetCheck, Script_Prop_SetCheck));

            script.DefineClass(parts.Name, null, funcs.ToArray(), props.ToArray(), static_funcs.ToArray(), static_props.ToArray());
        }

        DBCheckParts cparts { get { return (DBCheckParts)parts; } }
        CheckBox checkbox { get { return cparts.CheckBox; } }

        protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, uint argc, IntPtr argv, ref IntPtr rval)
        {
            bool eventadded = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            string ename;
            IntPtr fp = se.CreateFunctionPtr(argc, argv, out ename);
            // Same deferred pattern as the calendar: CheckedChanged directly on a control, and the
            // grid editor hook once the editor is shown.
            if (ename == PartsOnFormScript.event_changed)
            {
                if (control != null)
                {
                    checkbox.CheckedChanged += new EventHandler((sender, e) => ExecEvent(ename));
                    eventadded = true;
                }
                if (view != null)
                {
                    view.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(OnEditingControlShowing);
                    change_event = AddEventState.Need;
                    eventadded = true;
                }
            }
            if (eventadded)
            {
                eventtable.Add(ename, new ScriptEvent(cxp, fp));
            }
            else
            {
                AttachBaseEvent(ename, fp, cxp);
            }
            return 1;
        }

        /// <summary>
        /// Stores the grid's check box editor as control and attaches OnCheckChanged on the first
        /// showing only.
        /// </summary>
        protected void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is CheckBox)
            {
                control = e.Control;
                if (change_event == AddEventState.Need)
                {
                    ((CheckBox)control).CheckedChanged += new EventHandler(OnCheckChanged);
                    change_event = AddEventState.Added;
                }
            }
        }

        protected void OnCheckChanged(object sender, EventArgs e)
        {
            if (GetTargetCell() != null)
            {
                ExecEvent(PartsOnFormScript.event_changed);
            }
        }

        /// <summary>
        /// With a control it returns the part's Value. In grid mode the default is false: a string
        /// cell of exactly "T" gives true and a bool cell gives its own value. Example: "T" gives
        /// true, while "F", 1 or null give false.
        /// </summary>
        int Script_Prop_GetCheck(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);
            if (control != null)
            {
                rval = vs.ConvertValue(cparts.Value);
            }
            else
            {
                rval = vs.ConvertValue(false);
                GetTargetCell(parts.Name);
                object v = vs.GetValueFromGridView(this, true);
                if (v is string && (string)v == "T")
                {
                    rval = vs.ConvertValue(true);
                }
                else if (v is bool)
                {
                    rval = vs.ConvertValue((bool)v);
                }
            }
            return 1;
        }
        /// <summary>
        /// With a control it sets the part's Value. Otherwise the converted value goes straight
        /// into the target cell, and nothing happens when no cell is found.
        /// </summary>
        int Script_Prop_SetCheck(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (control != null)
            {
                cparts.Value = ScriptEngine.ConvertValue(cxp, rval);
            }
            else
            {
                DataGridViewCell cell = GetTargetCell(parts.Name);
                if (cell != null)
                {
                    cell.Value = ScriptEngine.ConvertValue(cxp, rval);
                }
            }
            return 1;
        }
    }

    /// <summary>
    /// Wrapper for a combo part whose value is an id into a reference table. It exposes value plus
    /// read-only text and image looked up from that table.
    /// </summary>
    public class ComboScript : PartsOnFormScript
    {
        public static readonly string prop_value = "value";
        public static readonly string prop_text = "text";
        public static readonly string prop_image = "image";

        protected AddEventState change_event;

        public ComboScript(DBParts parts, ScriptEngine se) : base(parts)
        {
            SetScriptDefines(se);
        }
        public ComboScript(DataGridView v, DBParts parts, ScriptEngine se) : base(v, parts)
        {
            SetScriptDefines(se);
        }

        protected override void SetScriptDefines(ScriptEngine script)
        {
            List<JSFunctionSpec> funcs;
            List<JSFunctionSpec> static_funcs;
            List<JSPropertySpec> props;
            List<JSPropertySpec> static_props;
            GetScriptBaseDefines(out funcs, out props, out static_funcs, out static_props);
            static_props.Add(new JSPropertySpec(prop_value, Script_Prop_GetValue, Script_Prop_SetValue));
            // A null setter makes text and image read-only.
            static_props.Add(new JSPropertySpec(prop_text, Script_Prop_GetText, null));
            static_props.Add(new JSPropertySpec(prop_image, Script_Prop_GetImage, null));

            script.DefineClass(parts.Name, null, funcs.ToArray(), props.ToArray(), static_funcs.ToArray(), static_props.ToArray());
        }

        DBComboParts cparts { get { return (DBComboParts)parts; } }
        ComboBox cbox { get { return cparts.ComboBox; } }

        protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, uint argc, IntPtr argv, ref IntPtr rval)
        {
            bool eventadded = false;
            ScriptEngine se = ScriptEngine.FindEngineClass(cxp);
            string ename;
            IntPtr fp = se.CreateFunctionPtr(argc, argv, out ename);
            // The same control and grid paths apply, hooking SelectedIndexChanged.
            if (ename == PartsOnFormScript.event_changed)
            {
                if (control != null)
                {
                    cbox.SelectedIndexChanged += new EventHandler((sender, e) => ExecEvent(ename));
                    eventadded = true;
                }
                if (view != null)
                {
                    view.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(OnEditingControlShowing);
                    change_event = AddEventState.Need;
                    eventadded = true;
                }
            }
            if (eventadded)
            {
                eventtable.Add(ename, new ScriptEvent(cxp, fp));
            }
            else
            {
                AttachBaseEvent(ename, fp, cxp);
            }
            return 1;
        }

        protected void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is ComboBox)
            {
                // control is replaced only when EditsOwnColumn returns true. The change handler
                // below is attached to the first combo editor shown either way.
                if (EditsOwnColumn())
                    control = e.Control;
                if (change_event == AddEventState.Need)
                {
                    ((ComboBox)e.Control).SelectedIndexChanged += new EventHandler(OnSelIndexChanged);
                    change_event = AddEventState.Added;
                }
            }
        }

        protected void OnSelIndexChanged(object sender, EventArgs e)
        {
            if (GetTargetCell() != null)
            {
                ExecEvent(PartsOnFormScript.event_changed);
            }
        }

        /// <summary>
        /// With a control, cparts.Value must hold a boxed int. In grid mode any non-int result,
        /// including null, becomes 0. Text and image treat 0 as no selection.
        /// </summary>
        int GetSelectedValue(VVScript vs)
        {
            if (control != null)
            {
                return (int)cparts.Value;
            }
            else
            {
                object v = vs.GetValueFromGridView(this, true);
                return v is int ? (int)v : 0;
            }
        }

        int Script_Prop_GetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);
            rval = vs.ConvertValue(GetSelectedValue(vs));
            return 1;
        }

        /// <summary>
        /// As with the calendar, writes without a live control are dropped.
        /// </summary>
        int Script_Prop_SetValue(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (control != null)
            {
                cparts.Value = ScriptEngine.ConvertValue(cxp, rval);
            }
            return 1;
        }

        /// <summary>
        /// A selection of 0 gives an empty string. Otherwise the title is fetched from the
        /// referenced table. Example: selection 5 gives the Title attribute of id 5 in that table.
        /// If there is no reference table, or any exception occurs, the result is an empty string.
        /// </summary>
        int Script_Prop_GetText(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);
            int sel = GetSelectedValue(vs);
            if (sel == 0)
            {
                rval = vs.ConvertValue(string.Empty);
            }
            else
            {
                string data = string.Empty;
                try
                {
                    string reftable = vs.Table.GetReferenceComboTableName(parts.Name);
                    if (reftable != null)
                    {
                        var table = new FirebirdTable(vs.Table.Database, reftable);
                        // The text is taken from the reference table's title row whose id matches
                        // the selection.
                        data = table.GetAttributedValue(Plugin.DBAttrType.Title, sel).title;
                    }
                }
                catch (Exception) { }
                rval = vs.ConvertValue(data);
            }
            return 1;
        }

        /// <summary>
        /// Defaults to JS null and looks up an image only for a positive selection. A negative id
        /// therefore gives null here, while the text getter still tries the lookup. Errors are
        /// swallowed and leave null.
        /// </summary>
        int Script_Prop_GetImage(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);
            rval = ScriptEngine.JSNull;
            var sel = GetSelectedValue(vs);
            if (sel > 0)
            {
                System.Drawing.Image image = null;
                try
                {
                    string reftable = vs.Table.GetReferenceComboTableName(parts.Name);
                    if (reftable != null)
                    {
                        var table = new FirebirdTable(vs.Table.Database, reftable);
                        image = table.GetAttributedValue(Plugin.DBAttrType.Title, sel).image;
                    }
                }
                catch (Exception) { }
                if (image != null)
                {
                    rval = vs.CreateClass(new JSImage(image));
                }
            }
            return 1;
        }
    }
}
