/*
 * Binds one database form part to the script engine, whether the part is a control on a form or a
 * column of a data grid. Property handlers first look up the current-row cell in the column named
 * after the part and fall back to the control when no such cell exists. AttachBaseEvent stores
 * script handlers in eventtable and wires them to control or grid events. Those events run through
 * ExecEvent, which blocks re-entry with eventlock and skips locked forms, then through
 * ExecBaseEvent, which shows script errors on the owning form. PartsOnFormScript adds focus, font,
 * enabled, visible and tab order members.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvreMex.Plugin.Properties;
using EvreMex.Script;
using EvreMex.Tool;
using EvreMex.DBForm.List;

namespace EvreMex.DBForm {
  public class PartsScript {
    public static readonly string prop_left      = "left";
    public static readonly string prop_top       = "top";
    public static readonly string prop_width     = "width";
    public static readonly string prop_height    = "height";
    public static readonly string prop_bgcolor   = "bgcolor";
    public static readonly string prop_fgcolor   = "fgcolor";
    public static readonly string func_attachevent = "attachEvent";
    protected static readonly string event_gotfocus = "gotfocus";
    protected static readonly string event_lostfocus = "lostfocus";

    /// <summary>
    /// Set by the single-part constructor and cleared when a grid edit ends. Handlers test it for
    /// null before use.
    /// </summary>
    protected Control control;
    /// <summary>
    /// Null for parts built with the single-argument constructor, which makes every GetTargetCell
    /// overload return null, so handlers fall through to the control.
    /// </summary>
    protected DataGridView view;
    protected DBParts parts;
    public DataGridView GridView { get { return view; } }
    public DBParts Parts         { get { return parts; } }

    /// <summary>
    /// Maps an event name to the script function to call. Each name can be added only once, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    protected Dictionary<string, ScriptEvent> eventtable = new Dictionary<string, ScriptEvent>();

    public PartsScript( DBParts parts ) {
      control = parts.Control;
      this.parts = parts;
    }

    public PartsScript( DataGridView v, DBParts parts ) {
      view = v;
      // Clears control at the end of every cell edit. This handler is subscribed in the
      // constructor, ahead of any CellEndEdit handler added by AttachBaseEvent, so it runs first,
      // and ExecEvent then finds the form through the grid.
      view.CellEndEdit += delegate( object sender, DataGridViewCellEventArgs e ) {
        control = null;
      };
      this.parts = parts;
    }

    //----------------------------------------------------------------------
    protected virtual int Script_Func_AttachEvent( IntPtr cxp, IntPtr obp, uint argc, IntPtr argv, ref IntPtr rval ) {
      return 0;
    }

    //----------------------------------------------------------------------
    protected virtual void ExecBaseEvent( string event_name, object[] args ) {
      try {
        ScriptEngine.CallFunction( eventtable[ event_name ], args );
      } catch( ScriptException se ) {
        bool managed = false;
        if( view != null ) {
          Form form = view.FindForm();
          if( form is EvreMex.DBForm.List.ListForm ) {
            ( ( ListForm )form ).ShowErrorMessage( se );
            managed = true;
          }
        } else if( control != null ) {
          Form form = control.FindForm();
          if( form is DataBaseForm ) {
            ( ( DataBaseForm )form ).ShowErrorMessage( se );
            managed = true;
          }
        }
        if( !managed ) {
          MessageBox.Show( FormUtility.MainForm, se.Message, Resources.str_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning );
        }
      }
    }

    //----------------------------------------------------------------------
    private bool eventlock;
    /// <summary>
    /// Setting this true makes ExecEvent return without running anything. Every ExecEvent call that
    /// passes the check sets it back to false when it finishes.
    /// </summary>
    public bool EventLock {
      get { return eventlock; }
      set { eventlock = value; }
    }

    //----------------------------------------------------------------------
    protected void ExecEvent( string event_name ) {
      ExecEvent( event_name, null );
    }

    //----------------------------------------------------------------------
    protected void ExecEvent( string event_name, object[] args ) {
      // The return comes before the try, so a nested call made while a script runs skips the
      // finally and does not unlock the outer run.
      if( eventlock )
        return;
      try {
        // FindForm is called on control, or on the grid when there is no control; the finally
        // always resets the lock.
        Form form = ( control != null ) ? control.FindForm() : view.FindForm();
        // Events run only on a ListForm or on a DataBaseForm whose WindowLocked is false. Any
        // other form, or no form, skips the script silently.
        if( form is ListForm || ( form is DataBaseForm && !( (DataBaseForm)form ).WindowLocked ) ) {
          // Set before the script runs, so any ExecEvent call made meanwhile, for example from a
          // focus change the script causes, returns at the lock check instead of recursing.
          eventlock = true;
          ExecBaseEvent( event_name, args );
        }
      }
      finally {
        eventlock = false;
      }
    }

    //----------------------------------------------------------------------
    protected void AttachBaseEvent( string ename, IntPtr funcptr, IntPtr cxp ) {
      // Only gotfocus and lostfocus are recognised, and other names are ignored without error. The
      // control is preferred over the grid. The name is recorded even when neither exists, in
      // which case no event ever raises it.
      bool regist = false;
      if( ename == event_gotfocus ) {
        if( control != null ) {
          // Entering the control runs the script and then forces a repaint, so style changes the
          // script made are drawn at once.
          control.Enter += new EventHandler( OnControlEnter );
        } else if( view != null ) {
          // In a grid, starting a cell edit stands in for gaining focus, and ending one stands in
          // for losing focus.
          view.CellBeginEdit += new DataGridViewCellCancelEventHandler( OnCellBeginEdit );
        } 
        regist = true;
      } else if( ename == event_lostfocus ) {
        if( control != null ) {
          // The delegate captures ename, which here always equals lostfocus.
          control.Leave += delegate( object sender, EventArgs e ) {
            ExecEvent( ename );
          };
        } else if( view != null ) {
          view.CellEndEdit += new DataGridViewCellEventHandler( OnCellEndEdit );
        }
        regist = true;
      }
      if( regist ) {
        eventtable.Add( ename, new ScriptEvent( cxp, funcptr ) );
      }
    }
    private void OnControlEnter( object sender, EventArgs e ) {
      ExecEvent( event_gotfocus );
      control.Refresh();
    }
    /// <summary>
    /// Indices outside the grid make GetTargetCell return null, and the event is skipped.
    /// </summary>
    private void OnCellBeginEdit( object sender, DataGridViewCellCancelEventArgs e ) {
      if( GetTargetCell( e.RowIndex, e.ColumnIndex ) != null )
        ExecEvent( event_gotfocus );
    }
    private void OnCellEndEdit( object sender, DataGridViewCellEventArgs e ) {
      if( GetTargetCell( e.RowIndex, e.ColumnIndex ) != null )
        ExecEvent( event_lostfocus );
    }

    //----------------------------------------------------------------------
    protected DataGridViewCell GetTargetCell( int row, int column ) {
      try {
        return view[ column, row ];
      } catch( Exception ) {
        return null;
      }
    }
    
    /// <summary>
    /// Returns null when there is no grid, no current row or no column with this name, because each
    /// of these makes the lookup throw.
    /// </summary>
    protected DataGridViewCell GetTargetCell( string name ) {
      try {
        return view.CurrentRow.Cells[ name ];
      } catch( Exception ) {
        return null;
      }
    }

    /// <summary>
    /// Uses the column of the current cell, so it returns that cell itself, or null when there is
    /// none.
    /// </summary>
    protected DataGridViewCell GetTargetCell() {
      try {
        return GetTargetCell( view.CurrentCell.OwningColumn.Name );
      } catch( Exception ) {
        return null;
      }
    }

    //----------------------------------------------------------------------
    // 部品のクラスをスクリプトに定義します (派生クラスが自分のプロパティを加えます)
    protected virtual void SetScriptDefines( ScriptEngine script ) {
      List<JSFunctionSpec> funcs, static_funcs;
      List<JSPropertySpec> props, static_props;
      GetScriptBaseDefines( out funcs, out props, out static_funcs, out static_props );
      script.DefineClass( parts.Name, null, funcs.ToArray(), props.ToArray(), static_funcs.ToArray(), static_props.ToArray() );
    }

    //----------------------------------------------------------------------
    protected virtual void GetScriptBaseDefines(
      out List<JSFunctionSpec> function, out List<JSPropertySpec> property,
      out List<JSFunctionSpec> s_function, out List<JSPropertySpec> s_property ) {
      List<JSFunctionSpec> funcs = new List<JSFunctionSpec>();
      List<JSPropertySpec> props = new List<JSPropertySpec>();
      List<JSFunctionSpec> static_funcs = new List<JSFunctionSpec>();
      List<JSPropertySpec> static_props = new List<JSPropertySpec>();

      // スクリプト内から呼び出し可能
      static_funcs.Add( new JSFunctionSpec( func_attachevent, new JSFunctionExecHandler( Script_Func_AttachEvent ) ) );
      static_props.Add( new JSPropertySpec( prop_left,   new JSPropertyExecHandler( Script_Prop_GetLeft ),   new JSPropertyExecHandler( Script_Prop_SetLeft   ) ) );
      static_props.Add( new JSPropertySpec( prop_top,    new JSPropertyExecHandler( Script_Prop_GetTop ),    new JSPropertyExecHandler( Script_Prop_SetTop    ) ) );
      static_props.Add( new JSPropertySpec( prop_width,  new JSPropertyExecHandler( Script_Prop_GetWidth ),  new JSPropertyExecHandler( Script_Prop_SetWidth  ) ) );
      static_props.Add( new JSPropertySpec( prop_height, new JSPropertyExecHandler( Script_Prop_GetHeight ), new JSPropertyExecHandler( Script_Prop_SetHeight ) ) );
      static_props.Add( new JSPropertySpec( prop_bgcolor, new JSPropertyExecHandler( Script_Prop_GetBGColor ), new JSPropertyExecHandler( Script_Prop_SetBGColor ) ) );
      static_props.Add( new JSPropertySpec( prop_fgcolor, new JSPropertyExecHandler( Script_Prop_GetFGColor ), new JSPropertyExecHandler( Script_Prop_SetFGColor ) ) );
      function = funcs;
      property = props;
      s_function = static_funcs;
      s_property = static_props;
    }

    /// <summary>
    /// Focuses the control only. A grid-based part does nothing and still reports success.
    /// </summary>
    private int Script_Func_Focus( IntPtr i1, IntPtr i2, uint argc, IntPtr argv, ref IntPtr rval ) {
      if( control != null )
        control.Focus();
      return JS.TRUE;
    }

    /// <summary>
    /// ContentBounds is relative to the cell, not to the grid. With neither a cell nor a control,
    /// the script gets 0. Top, width and height use the same lookup order.
    /// </summary>
    private int Script_Prop_GetLeft( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      int left = 0;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        left = cell.ContentBounds.Left;
      } else if( control != null ) {
        left = control.Left;
      }
      rval = ScriptEngine.ConvertValue( cxp, left );
      return JS.TRUE;
    }
    /// <summary>
    /// Position and size setters act only on the control, so for a grid cell they change nothing
    /// yet return success. Convert.ToInt32 rounds a script number, so 12.6 becomes 13, and a
    /// non-numeric value throws.
    /// </summary>
    private int Script_Prop_SetLeft( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      if( control != null ) {
        control.Left = Convert.ToInt32( ScriptEngine.ConvertValue( cxp, rval ) );
      }
      return JS.TRUE;
    }

    private int Script_Prop_GetTop( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      int top = 0;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        top = cell.ContentBounds.Top;
      } else if( control != null ) {
        top = control.Top;
      }
      rval = ScriptEngine.ConvertValue( cxp, top );
      return JS.TRUE;
    }
    private int Script_Prop_SetTop( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      if( control != null ) {
        control.Top = Convert.ToInt32( ScriptEngine.ConvertValue( cxp, rval ) );
      }
      return JS.TRUE;
    }

    private int Script_Prop_GetWidth( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      int width = 0;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        width = cell.ContentBounds.Width;
      } else if( control != null ) {
        width = control.Width;
      }
      rval = ScriptEngine.ConvertValue( cxp, width );
      return JS.TRUE;
    }
    private int Script_Prop_SetWidth( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      if( control != null ) {
        control.Width = Convert.ToInt32( ScriptEngine.ConvertValue( cxp, rval ) );
      }
      return JS.TRUE;
    }

    private int Script_Prop_GetHeight( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      int height = 0;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        height = cell.ContentBounds.Height;
      } else if( control != null ) {
        height = control.Height;
      }
      rval = ScriptEngine.ConvertValue( cxp, height );
      return JS.TRUE;
    }
    private int Script_Prop_SetHeight( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      if( control != null ) {
        control.Height = Convert.ToInt32( ScriptEngine.ConvertValue( cxp, rval ) );
      }
      return JS.TRUE;
    }
    
    /// <summary>
    /// Color.Empty, which an unset cell style holds, converts to an empty string. Named colors
    /// convert to their name, so Color.White gives "White"; other colors become #RRGGBB.
    /// </summary>
    private int Script_Prop_GetBGColor( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      Color color = Color.White;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        color = cell.Style.BackColor;
      } else if( control != null ) {
        color = control.BackColor;
      }
      rval = ScriptEngine.ConvertValue( cxp, ColorTranslator.ToHtml( color ) );
      return JS.TRUE;
    }
    /// <summary>
    /// An empty or null value resets the color to the part's default background, or to the system
    /// control color for parts that are not DBPartsOnForm. Other text is parsed by
    /// ColorTranslator.FromHtml, so "#FF8000" and "Red" both work. A parse failure or a non-string
    /// value is caught and returned to the script as JS.FALSE.
    /// </summary>
    private int Script_Prop_SetBGColor( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      try {
        string str = ( string )ScriptEngine.ConvertValue( cxp, rval );
        Color color;
        if( string.IsNullOrEmpty( str ) ) {
          if( parts is DBPartsOnForm ) {
            color = ( ( DBPartsOnForm )parts ).DefaultBGColor;
          } else {
            color = System.Drawing.SystemColors.Control;
          }
        } else {
          color = ColorTranslator.FromHtml( str );
        }
        // Unlike the position setters, colors are applied to the current-row cell when the part
        // sits in a grid.
        DataGridViewCell cell = GetTargetCell( parts.Name );
        if( cell != null ) {
          cell.Style.BackColor = color;
        } else if( control != null ) {
          control.BackColor = color;
        }
        return JS.TRUE;
      } catch( Exception ) {
        return JS.FALSE;
      }
    }

    private int Script_Prop_GetFGColor( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      Color color = Color.Black;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        color = cell.Style.ForeColor;
      } else if( control != null ) {
        color = control.ForeColor;
      }
      rval = ScriptEngine.ConvertValue( cxp, ColorTranslator.ToHtml( color ) );
      return JS.TRUE;
    }
    /// <summary>
    /// Uses the same parsing and error handling as the background setter, with the foreground
    /// defaults.
    /// </summary>
    private int Script_Prop_SetFGColor( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      try {
        string str = ( string )ScriptEngine.ConvertValue( cxp, rval );
        Color color;
        if( string.IsNullOrEmpty( str ) ) {
          if( parts is DBPartsOnForm ) {
            color = ( ( DBPartsOnForm )parts ).DefaultFGColor;
          } else {
            color = System.Drawing.SystemColors.ControlText;
          }
        } else {
          color = ColorTranslator.FromHtml( str );
        }
        DataGridViewCell cell = GetTargetCell( parts.Name );
        if( cell != null ) {
          cell.Style.ForeColor = color;
        } else if( control != null ) {
          control.ForeColor = color;
          control.BackColor = control.BackColor;
        }
        return JS.TRUE;
      } catch( Exception ) {
        return JS.FALSE;
      }
    }
  }

  /// <summary>
  /// Wherever PartsOnForm or the font and color setters cast parts, it must be a DBPartsOnForm.
  /// </summary>
  public class PartsOnFormScript : PartsScript {
    public static readonly string func_focus     = "focus";
    public static readonly string prop_font      = "font";
    public static readonly string prop_fontsize  = "fontsize";
    public static readonly string prop_alias     = "alias";
    public static readonly string prop_enabled   = "enabled";
    public static readonly string prop_visible   = "visible";
    public static readonly string prop_tabindex  = "tabindex";
    protected static readonly string event_changed   = "changed";

    public PartsOnFormScript( DBParts parts ) : base( parts ) {
    }
    public PartsOnFormScript( DataGridView v, DBParts parts ) : base( v, parts ) {
    }

    /// <summary>
    /// The base call comes first so the lists exist. Alias is given no setter, which makes it
    /// read-only to scripts.
    /// </summary>
    protected override void GetScriptBaseDefines(
      out List<JSFunctionSpec> function, out List<JSPropertySpec> property,
      out List<JSFunctionSpec> s_function, out List<JSPropertySpec> s_property ) {
      base.GetScriptBaseDefines( out function, out property, out s_function, out s_property );
      s_function.Add( new JSFunctionSpec( func_focus, new JSFunctionExecHandler( Script_Func_Focus ) ) );
      s_property.Add( new JSPropertySpec( prop_font,    new JSPropertyExecHandler( Script_Prop_GetFont ),      new JSPropertyExecHandler( Script_Prop_SetFont ) ) );
      s_property.Add( new JSPropertySpec( prop_fontsize, new JSPropertyExecHandler( Script_Prop_GetFontSize ), new JSPropertyExecHandler( Script_Prop_SetFontSize ) ) );
      s_property.Add( new JSPropertySpec( prop_alias,   new JSPropertyExecHandler( Script_Prop_GetAlias ),     null ) );
      s_property.Add( new JSPropertySpec( prop_enabled, new JSPropertyExecHandler( Script_Prop_GetEnabled ),   new JSPropertyExecHandler( Script_Prop_SetEnabled   ) ) );
      s_property.Add( new JSPropertySpec( prop_visible, new JSPropertyExecHandler( Script_Prop_GetVisible ),   new JSPropertyExecHandler( Script_Prop_SetVisible   ) ) );
      s_property.Add( new JSPropertySpec( prop_tabindex, new JSPropertyExecHandler( Script_Prop_GetTabIndex ),   new JSPropertyExecHandler( Script_Prop_SetTabIndex   ) ) );
    }

    protected DBPartsOnForm PartsOnForm {
      get { return ( DBPartsOnForm )parts; }
    }

    // 表の中で、編集の始まったセルがこの部品の列にあるとき true (共有の編集コントロールはそのときだけこの部品のもの)
    protected bool EditsOwnColumn() {
      // CurrentCell is checked first, so a grid with no current cell yields false rather than
      // throwing.
      return view.CurrentCell != null && view.CurrentCell.OwningColumn.Name == PartsOnForm.Name;
    }

    /// <summary>
    /// In a grid, this moves the current cell to the part's column instead of focusing a control.
    /// If no such cell exists nothing happens, and the control is not tried.
    /// </summary>
    private int Script_Func_Focus( IntPtr i1, IntPtr i2, uint argc, IntPtr argv, ref IntPtr rval ) {
      if( view != null ) {
        DataGridViewCell cell = GetTargetCell( parts.Name );
        if( cell != null ) {
          view.CurrentCell = cell;
        }
      } else if( control != null ) {
        control.Focus();
      }
      return JS.TRUE;
    }
    /// <summary>
    /// Reads InheritedStyle because a cell's own Style.Font stays null until it is set, while the
    /// inherited style resolves through the column and the grid.
    /// </summary>
    private int Script_Prop_GetFont( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      string font = string.Empty;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        font = cell.InheritedStyle.Font.Name;
      } else if( control != null ) {
        font = control.Font.Name;
      }
      rval = ScriptEngine.ConvertValue( cxp, font );
      return JS.TRUE;
    }
    /// <summary>
    /// A non-string value makes the cast throw. For a control, the family is stored on the part
    /// through FontName rather than on the control itself.
    /// </summary>
    private int Script_Prop_SetFont( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      string font = ( string )ScriptEngine.ConvertValue( cxp, rval );
      DataGridViewCell cell = GetTargetCell( parts.Name );
      Font f = null;
      if( cell != null ) {
        f = cell.InheritedStyle.Font;
        // Keeps the size and unit of the font the cell displays and changes only the family.
        cell.Style.Font = new Font( font, f.Size, f.Unit );
      } else if( control != null ) {
        f = control.Font;
        ( ( DBPartsOnForm )parts ).FontName = font;
      }
      return JS.TRUE;
    }
    /// <summary>
    /// Size is measured in the font's own Unit and returned to the script as a double.
    /// </summary>
    private int Script_Prop_GetFontSize( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      double font = 0d;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        font = cell.InheritedStyle.Font.Size;
      } else if( control != null ) {
        font = control.Font.Size;
      }
      rval = ScriptEngine.ConvertValue( cxp, font );
      return JS.TRUE;
    }
    /// <summary>
    /// Accepts a script number that arrives as a double or an int, so 10.5 becomes 10.5f and 12
    /// becomes 12f. Any other value returns JS.FALSE and leaves the font unchanged.
    /// </summary>
    private int Script_Prop_SetFontSize( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      object obj = ScriptEngine.ConvertValue( cxp, rval );
      float font;
      if( obj is double ) {
        font = ( float )( double )obj;
      } else if( obj is int ) {
        font = ( int )obj;
      } else {
        return JS.FALSE;
      }
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        // Font(string, float) measures in points, so a cell whose inherited font used another unit
        // switches to points here.
        cell.Style.Font = new Font( cell.InheritedStyle.Font.Name, font );
      } else if( control != null ) {
        ( ( DBPartsOnForm )parts ).FontSize = font;
      }
      return JS.TRUE;
    }
    private int Script_Prop_GetAlias( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      rval = ScriptEngine.ConvertValue( cxp, PartsOnForm.Alias );
      return JS.TRUE;
    }

    /// <summary>
    /// For a grid cell, enabled is the inverse of ReadOnly. With neither a cell nor a control, the
    /// script gets false.
    /// </summary>
    private int Script_Prop_GetEnabled( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      bool f = false;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        f = !cell.ReadOnly;
      } else if( control != null ) {
        f = control.Enabled;
      }
      rval = ScriptEngine.ConvertValue( cxp, f );
      return JS.TRUE;
    }

    /// <summary>
    /// The value must be a bool; a number or string makes the cast throw before anything changes.
    /// </summary>
    private int Script_Prop_SetEnabled( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      bool f = ( bool )ScriptEngine.ConvertValue( cxp, rval );
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell != null ) {
        cell.ReadOnly = !f;
      } else if( control != null ) {
        control.Enabled = f;
      }
      return JS.TRUE;
    }

    /// <summary>
    /// Visibility and tab order apply only to controls. Whenever a grid cell is found, the getter
    /// reports true and the setter does nothing.
    /// </summary>
    private int Script_Prop_GetVisible( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      bool f = true;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell == null && control != null ) {
        f = control.Visible;
      }
      rval = ScriptEngine.ConvertValue( cxp, f );
      return JS.TRUE;
    }

    private int Script_Prop_SetVisible( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      bool f = ( bool )ScriptEngine.ConvertValue( cxp, rval );
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell == null && control != null ) {
        control.Visible = f;
      }
      return JS.TRUE;
    }
    
    /// <summary>
    /// Reports 0 when a grid cell is found or when there is no control.
    /// </summary>
    private int Script_Prop_GetTabIndex( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      int idx = 0;
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell == null && control != null ) {
        idx = control.TabIndex;
      }
      rval = ScriptEngine.ConvertValue( cxp, idx );
      return JS.TRUE;
    }

    private int Script_Prop_SetTabIndex( IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval ) {
      // A non-numeric script value makes the conversion throw here.
      int idx = Convert.ToInt32( ScriptEngine.ConvertValue( cxp, rval ) );
      DataGridViewCell cell = GetTargetCell( parts.Name );
      if( cell == null && control != null ) {
        control.TabIndex = idx;
      }
      return JS.TRUE;
    }
  }
  
}
