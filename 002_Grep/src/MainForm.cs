/*
 * Searches .vv database files in a folder for records whose text fields contain every typed
 * keyword, lists the hits in a tree grouped by file and table, and previews a selected record with
 * the keywords shown in red. The search button validates the input and stores the target kind,
 * field names or attribute mask, and keywords in fields. It then starts the BackgroundWorker,
 * whose DoWork stops earlier threads, queues the file paths and starts up to ten search threads.
 * Each search thread queries one file and adds its rows through AppendTree, then starts a
 * successor in its own slot for the next queued file; when the queue is empty, the slot is set to
 * null instead. Tree and progress bar changes from these threads go through Invoke, while
 * filequeue and the threads array are shared by all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using EvreMex.Database;
using EvreMex.Plugin;

namespace Grep
{
	public partial class MainForm : Form
	{
        /// <summary>
        /// Upper bound on concurrent search chains; w_DoWork creates fewer when fewer files are
        /// found.
        /// </summary>
        private const int thread_max = 10;
		/// <summary>
		/// Chooses which fields are searched: fields named by the user (Item), fields whose alias
		/// matches a typed name (ItemAlias), or fields tagged with attribute flags (Attribute).
		/// </summary>
		private enum TargetType { Item, ItemAlias, Attribute };
		/// <summary>
		/// Combo box entry wrapping a TargetType; ToString supplies the localized text the ComboBox
		/// displays.
		/// </summary>
		private class TargetData
		{
			public TargetType ttype;
			override public string ToString()
			{
				switch ( ttype )
				{
				case TargetType.Item:
					return Properties.Resources.str_Item;
				case TargetType.ItemAlias:
					return Properties.Resources.str_ItemAlias;
				case TargetType.Attribute:
					return Properties.Resources.str_Attribute;
				default:
					return base.ToString();
				}
			}
			public TargetData( TargetType targettype )
			{
				this.ttype = targettype;
			}
		}
		/// <summary>
		/// Combo box entry wrapping a DBAttrType flag mask; ToString joins the names of the set
		/// flags with ", " in the order Title, Category, SubCategory, so Title|SubCategory shows
		/// the title text, a comma, then the main text.
		/// </summary>
		private class AttrData
		{
			public DBAttrType atype;
			public AttrData( DBAttrType atype )
			{
				this.atype = atype;
			}
			override public string ToString()
			{
				string type = string.Empty;
				if ( ( atype & DBAttrType.Title ) != 0 )
				{
					type += EvreMex.Plugin.Properties.Resources.str_AttrTitle;
				}
				if ( ( atype & DBAttrType.Category ) != 0 )
				{
					// A separator is added only when an earlier flag already contributed text, so
					// a single flag shows no comma.
					if ( !string.IsNullOrEmpty( type ) )
					{
						type += ", ";
					}
					type += EvreMex.Plugin.Properties.Resources.str_AttrCategory;
				}
				if ( ( atype & DBAttrType.SubCategory ) != 0 )
				{
					if ( !string.IsNullOrEmpty( type ) )
					{
						type += ", ";
					}
					type += EvreMex.Plugin.Properties.Resources.str_AttrMain;
				}
				return type;
			}
		}

		/// <summary>
		/// Search parameters written by btnSearch_Click on the UI thread before the worker starts
		/// and read by every search thread; fieldname is null for Attribute searches and holds
		/// comma-separated names otherwise.
		/// </summary>
		private TargetType targettype = TargetType.Item;
		private DBAttrType attrtype;
		private string fieldname;
		private string[] keyword;

        /// <summary>
        /// Argument handed to each search thread: its slot index in threads and the file to search;
        /// a successor thread reuses the same object with only path replaced.
        /// </summary>
        private class SearchData
        {
            public int thread_pos;
            public String path;

            public SearchData(int pos, String path)
            {
                this.path = path;
                thread_pos = pos;
            }
        }
        /// <summary>
        /// Paths still to search; Dequeue is called under a lock on the queue, and Dequeue on an
        /// empty queue throws InvalidOperationException, which ends a chain.
        /// </summary>
        private Queue<String> filequeue;
        /// <summary>
        /// One slot per search chain; a null slot means that chain has finished or was aborted.
        /// </summary>
        private Thread[] threads;

		public MainForm()
		{
			InitializeComponent();
            txtPreview.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            // Replaces the designer-assigned image list; AppendTree relies on indices 0, 1 and 2
            // meaning file, table and record nodes.
            ImageList imglist = new ImageList();
            imglist.Images.Add( Properties.Resources.img_vvfile );
            imglist.Images.Add( Properties.Resources.img_card );
            imglist.Images.Add( Properties.Resources.img_item );
            tree.ImageList = imglist;
			// Insertion order matters because index 0, Attribute, becomes the default selection
			// below.
			cmbTarget.Items.Add( new TargetData( TargetType.Attribute ) );
			cmbTarget.Items.Add( new TargetData( TargetType.Item ) );
			cmbTarget.Items.Add( new TargetData( TargetType.ItemAlias ) );
			cmbTarget.SelectedIndex = 0;
			// The first entry, with all three flags set, is the default attribute selection.
			cmbAttribute.Items.Add( new AttrData( DBAttrType.Title | DBAttrType.Category | DBAttrType.SubCategory ) );
			cmbAttribute.Items.Add( new AttrData( DBAttrType.Category ) );
			cmbAttribute.Items.Add( new AttrData( DBAttrType.Title ) );
			cmbAttribute.Items.Add( new AttrData( DBAttrType.SubCategory ) );
			cmbAttribute.Items.Add( new AttrData( DBAttrType.Title | DBAttrType.Category ) );
			cmbAttribute.Items.Add( new AttrData( DBAttrType.Category | DBAttrType.SubCategory ) );
			cmbAttribute.Items.Add( new AttrData( DBAttrType.Title | DBAttrType.SubCategory ) );
			cmbAttribute.SelectedIndex = 0;
			// Called directly so the visibility of cmbAttribute and txtItem matches the initial
			// target selection.
			cmbTarget_SelectedIndexChanged( cmbTarget, null );
			// Sizes the preview box before the panel has raised its own Resize event.
			split_Panel2_Resize( split.Panel2, null );
			// Normalizes to exactly one trailing backslash: both "C:\Docs" and "C:\Docs\" become
			// "C:\Docs\".
			txtFolder.Text = Environment.GetFolderPath( Environment.SpecialFolder.Personal ).TrimEnd( '\\' ) + "\\";
		}

		private void cmbTarget_SelectedIndexChanged( object sender, EventArgs e )
		{
			TargetData data = (TargetData)cmbTarget.SelectedItem;
			// Exactly one of the two inputs is shown: the attribute picker for Attribute, the
			// free-text name box otherwise.
			cmbAttribute.Visible = ( data.ttype == TargetType.Attribute );
			txtItem.Visible = !( data.ttype == TargetType.Attribute );
		}

		private void btnFolder_Click( object sender, EventArgs e )
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.SelectedPath = txtFolder.Text;
			dlg.Description = Properties.Resources.str_SelFolder;
            dlg.ShowNewFolderButton = false;
			DialogResult ret = dlg.ShowDialog();
			// Cancelling leaves the current folder text unchanged.
			if ( ret == DialogResult.Cancel )
			{
				return;
			}
			txtFolder.Text = dlg.SelectedPath.TrimEnd( '\\' ) + "\\";
		}

		private void btnSearch_Click( object sender, EventArgs e )
		{
			if ( ( (TargetData)cmbTarget.SelectedItem ).ttype != TargetType.Attribute )
			{
				// The trimmed value only decides emptiness, so input of only spaces is rejected
				// with a message.
				fieldname = txtItem.Text.Trim( ' ' );
				if ( string.IsNullOrEmpty( fieldname ) )
				{
					MessageBox.Show( Properties.Resources.str_NoTargetName, EvreMex.Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
					return;
				}
				fieldname = txtItem.Text;
			}
			else
			{
				AttrData data = (AttrData)cmbAttribute.SelectedItem;
				attrtype = data.atype;
                fieldname = null;
			}
			// Splitting on spaces drops empty entries, so "foo  bar" yields ["foo", "bar"]; a
			// record must contain both in one field.
			keyword = txtKeyword.Text.Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
			if ( keyword.Length == 0 )
			{
				MessageBox.Show( Properties.Resources.str_NoKeyword, EvreMex.Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				return;
			}
			// Read here so the search threads see the target selected at click time.
			targettype = ( (TargetData)cmbTarget.SelectedItem ).ttype;
			// The tree is cleared before the worker starts and again by the worker once old
			// search threads have stopped, so results from a previous search never mix with new ones.
			tree.Nodes.Clear();
			w.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on the worker thread: stops any threads left from a previous search, queues every
		/// .vv file, then starts one search thread per queue slot.
		/// </summary>
		private void w_DoWork( object sender, DoWorkEventArgs e )
		{
            // With the subfolder box checked the whole directory tree under txtFolder is scanned;
            // otherwise only its top level.
            String[] files = Directory.GetFiles(txtFolder.Text, "*.vv", chkSubFolder.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            // All old threads are aborted first and then all are joined, so none of them is still
            // running when threads and filequeue are replaced; an aborted thread nulls its own
            // slot in its ThreadAbortException handler.
            if (threads != null)
            {
                for (int i = 0; i < threads.Length; i++)
                {
                    if (threads[i] != null)
                    {
                        threads[i].Abort();
                    }
                }

                for (int i = 0; i < threads.Length; i++)
                {
                    if (threads[i] != null)
                    {
                        threads[i].Join();
                    }
                }
            }

            // The maximum equals the file count; each finished file adds one to the bar's value.
            SetProgressMaxValue(files.Length);
            if (tree.InvokeRequired)
                tree.Invoke(new MethodInvoker(tree.Nodes.Clear));
            else
                tree.Nodes.Clear();
            filequeue = new Queue<string>();
            for (int i = 0; i < files.Length; i++)
            {
                filequeue.Enqueue(files[i]);
            }

            // Thread count is the smaller of the file count and thread_max; with zero files no
            // thread is started.
            if (files.Length < thread_max)
            {
                threads = new Thread[files.Length];
            }
            else
            {
                threads = new Thread[thread_max];
            }
            for (int i = 0; i < threads.Length; i++)
            {
                threads[i] = new Thread(SearchThread);

                SearchData dat;
                // Each slot starts with the next queued file; with 25 files, 10 threads take the
                // first 10 and their successors take the remaining 15.
                lock (filequeue)
                {
                    dat = new SearchData(i, filequeue.Dequeue());
                }
                threads[i].Start(dat);
            }
		}

		/// <summary>
		/// Only TEXT, VARYING and BLOB subtype 1 (text blob) columns are searched; other types are
		/// never added to the query.
		/// </summary>
		private bool IsTextField( FbFieldData data )
		{
			return ( data.type == "TEXT" ) ||
				( data.type == "VARYING" ) ||
				( ( data.type == "BLOB" ) && ( data.blobtype == 1 ) );
		}

        /// <summary>
        /// Searches one file, then replaces itself in its slot with a new thread for the next
        /// queued file.
        /// </summary>
        private void SearchThread(object o)
        {
            SearchData dat = (SearchData)o;

            try
            {
                Firebird db = null;
                try
                {
                    db = new Firebird(dat.path);
                    // For each base table a list of field names to match is built according to
                    // targettype, then one query is run if the list is not empty.
                    IList<String> tables = db.EnumBaseTable();

                    foreach (String tablename in tables)
                    {
                        FirebirdTable table = new FirebirdTable(db, tablename);
                        String tableAliasName = table.Alias;
                        FbFieldData[] fields = table.GetTableFields();
                        List<String> targets = new List<String>();
                        // ItemAlias: each text field's alias is compared exactly, case included,
                        // with the comma-separated names, and the real field name is added at most
                        // once.
                        if (targettype == TargetType.ItemAlias)
                        {
                            String[] aname = fieldname.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (FbFieldData field in fields)
                            {
                                if (IsTextField(field))
                                {
                                    foreach (String name in aname)
                                    {
                                        if (table.GetAliasName(field.fieldname) == name)
                                        {
                                            targets.Add(field.fieldname);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (targettype == TargetType.Attribute)
                        {
                            // Attribute: GetAttributedParts maps flags to field names, and a text
                            // field is added when its name equals one of them ignoring case.
                            Dictionary<DBAttrType, String> attrs = table.GetAttributedParts(attrtype);
                            foreach (FbFieldData field in fields)
                            {
                                foreach (KeyValuePair<DBAttrType, String> pair in attrs)
                                {
                                    if (IsTextField(field) && String.Compare(field.fieldname, pair.Value, true) == 0)
                                    {
                                        targets.Add(pair.Value);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Item: each typed name is compared with text fields ignoring case,
                            // and the name as typed is added when one matches.
                            String[] aname = fieldname.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (String name in aname)
                            {
                                foreach (FbFieldData field in fields)
                                {
                                    if (IsTextField(field) && String.Compare(name, field.fieldname, true) == 0)
                                    {
                                        targets.Add(name);
                                        break;
                                    }
                                }
                            }
                        }
                        if (targets.Count != 0)
                        {
                            // Keywords are ANDed within a field and fields are ORed; for fields A,
                            // B and keywords x, y the text is "select * from T where A LIKE '%x%'
                            // AND A LIKE '%y%' OR B LIKE '%x%' AND B LIKE '%y%';". Because AND
                            // binds tighter than OR, a row matches when one field contains every
                            // keyword.
                            StringBuilder command = new StringBuilder("select * from ");
                            command.Append(table.TableName);
                            command.Append(" where ");
                            bool first = true;
                            foreach (String target in targets)
                            {
                                if (!first)
                                {
                                    command.Append(" OR ");
                                }
                                bool first2 = true;
                                foreach (String word in keyword)
                                {
                                    if (!first2)
                                    {
                                        command.Append(" AND ");
                                    }
                                    command.Append(target);
                                    command.Append(" LIKE '%");
                                    // Doubling single quotes keeps a keyword containing ' inside
                                    // the string literal; % and _ in a keyword still act as LIKE
                                    // wildcards.
                                    command.Append(word.Replace("'", "''"));
                                    command.Append("%'");
                                    first2 = false;
                                }
                                first = false;
                            }
                            command.Append(";");

                            IFbResult ret = null;
                            try
                            {
                                ret = db.ExecCommand(command.ToString());
                                foreach (Hashtable result in ret)
                                {
                                    AppendTree(dat.path, table.TableName, tableAliasName, result);
                                }
                            }
                            finally
                            {
                                // The result is closed even when AppendTree throws while rows are
                                // being read.
                                if (ret != null)
                                {
                                    ret.Close();
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // An abort is rethrown so the outer handler nulls the slot; any other error,
                    // such as an unreadable file or a failed query, silently ends this file and
                    // the chain moves on.
                    throw;
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (db != null)
                    {
                        db.Dispose();
                    }
                }


                // set other thread
                threads[dat.thread_pos] = new Thread(SearchThread);
                // When the queue is empty this Dequeue throws InvalidOperationException, caught
                // below, so the slot becomes null and the unstarted thread just created is
                // dropped.
                lock (filequeue) { dat.path = filequeue.Dequeue(); }
                threads[dat.thread_pos].Start(dat);
            }
            catch (ThreadAbortException)
            {
                // Reached when a new search aborts this thread.
                threads[dat.thread_pos] = null;
            }
            catch (InvalidOperationException)
            {
                threads[dat.thread_pos] = null;
            }

            // Check for last thread
            Boolean isLast = true;
            // When every slot is null this was the last chain, so the bar resets to 0; otherwise
            // it advances by one finished file.
            for (int i = 0; i < threads.Length; i++)
            {
                if (threads[i] != null)
                {
                    isLast = false;
                    break;
                }
            }
            if (isLast)
            {
                SetProgressValue(0);
            }
            else
            {
                SetProgressValue(pgb.Value + 1);
            }
        }

		/// <summary>
		/// Invoke runs AppendTree on the UI thread and blocks the calling search thread until the
		/// node is added.
		/// </summary>
		delegate void AppendTreeHandler( string path, string tablename, string aliasname, Hashtable data );
		private void AppendTree( string path, string tablename, string aliasname, Hashtable data )
		{
			if ( tree.InvokeRequired )
			{
				tree.Invoke( new AppendTreeHandler( AppendTree ), path, tablename, aliasname, data );
				return;
			}
			TreeNode root;
			// Nodes are keyed by Name: the file path at the root, the table name below it, and the
			// record id at the third level, so rows from the same file and table are grouped under
			// reused nodes.
			if ( !tree.Nodes.ContainsKey( path ) )
			{
				root = new TreeNode();
				root.Name = path;
				root.Text = Path.GetFileName( path );
				root.SelectedImageIndex = root.ImageIndex = root.StateImageIndex = 0;
				tree.Nodes.Add( root );
			}
			else
			{
				root = tree.Nodes[path];
			}
			TreeNode node2;
			if ( !root.Nodes.ContainsKey( tablename ) )
			{
				node2 = new TreeNode();
				node2.Name = tablename;
				node2.Text = string.Format( "{0}({1})", aliasname, tablename );
				node2.SelectedImageIndex = node2.ImageIndex = node2.StateImageIndex = 1;
				root.Nodes.Add( node2 );
			}
			else
			{
				node2 = root.Nodes[tablename];
			}
			TreeNode node3 = new TreeNode();
			// The row must contain the FirebirdTable.str_id key; the id serves as both key and
			// label, and the whole row is kept in Tag for the preview.
			node3.Name = data[FirebirdTable.str_id].ToString();
			node3.Text = node3.Name;
			node3.Tag = data;
			node3.SelectedImageIndex = node3.ImageIndex = node3.StateImageIndex = 2;
			node2.Nodes.Add( node3 );
		}

		delegate void SetValueHandler( int value );
		/// <summary>
		/// These setters may be called from search threads and use Invoke to reach the UI thread.
		/// </summary>
		public void SetProgressMaxValue( int value )
		{
			if ( pgb.InvokeRequired )
			{
				pgb.Invoke( new SetValueHandler( SetProgressMaxValue ), value );
				return;
			}
			pgb.Maximum = value;
		}

		public void SetProgressValue( int value )
		{
			if ( pgb.InvokeRequired )
			{
				pgb.Invoke( new SetValueHandler( SetProgressValue ), value );
				return;
			}
			pgb.Value = value;
		}

		private void tree_AfterSelect( object sender, TreeViewEventArgs e )
		{
			// Only record nodes carry a Hashtable Tag, so selecting a file or table node leaves
			// the preview unchanged.
			if ( tree.SelectedNode.Tag is Hashtable )
			{
				StringBuilder stb = new StringBuilder();
				Hashtable ht = (Hashtable)( tree.SelectedNode.Tag );
				bool first = true;
				// Writes one "key :value" line per column; a null value leaves the text after the
				// colon empty.
				foreach ( DictionaryEntry de in ht )
				{
					if ( !first )
					{
						stb.AppendLine();
					}
					stb.Append( de.Key.ToString() );
					stb.Append( " :" );
					if ( de.Value != null )
					{
						stb.Append( de.Value.ToString() );
					}
					first = false;
				}
				txtPreview.Text = stb.ToString();
				// Every case-sensitive occurrence is coloured red and the search resumes after the
				// match, so "ab" in "abab" is coloured at 0 and 2.
				foreach ( string key in keyword )
				{
					int pos = 0;
					int end = key.Length;
					while ( true )
					{
						pos = txtPreview.Find( key, pos, RichTextBoxFinds.MatchCase );
						if ( pos == -1 )
						{
							break;
						}
						txtPreview.Select( pos, end );
						txtPreview.SelectionColor = Color.Red;
						pos += end;
					}
				}
				// Clears the selection and scrolls the preview back to its start.
				txtPreview.Select( 0, 0 );
				txtPreview.ScrollToCaret();
			}
		}

		/// <summary>
		/// Set by tree_MouseDown and consumed by the Before handlers: a double click on a node
		/// whose Name is an existing file opens that file with the shell instead of expanding or
		/// collapsing it.
		/// </summary>
		bool _doubleClicked;

		private void tree_BeforeExpand( object sender, TreeViewCancelEventArgs e )
		{
			if ( _doubleClicked && File.Exists( e.Node.Name ) )
			{
				e.Cancel = true;
				_doubleClicked = false;
				Process.Start( e.Node.Name );
			}
		}

		/// <summary>
		/// Any other mouse press clears the flag, so only a left double click arms it.
		/// </summary>
		private void tree_MouseDown( object sender, MouseEventArgs e )
		{
			if ( ( e.Button == MouseButtons.Left ) && ( e.Clicks == 2 ) )
			{
				_doubleClicked = true;
			}
			else
			{
				_doubleClicked = false;
			}
		}

		private void tree_BeforeCollapse( object sender, TreeViewCancelEventArgs e )
		{
			if ( _doubleClicked && File.Exists( e.Node.Name ) )
			{
				e.Cancel = true;
				_doubleClicked = false;
				Process.Start( e.Node.Name );
			}
		}

		private void split_Panel2_Resize( object sender, EventArgs e )
		{
            // A 2-pixel inset on each side leaves room for the border painted in
            // split_Panel2_Paint. ClientSize is read because Mono reports SplitterPanel.Width and
            // Height as 0 until the form is shown, and the constructor calls this handler before.
            txtPreview.Bounds = new Rectangle(2, 2, split.Panel2.ClientSize.Width - 2 - 2, split.Panel2.ClientSize.Height - 2 - 2);
		}

		/// <summary>
		/// Draws a text-box style frame when visual styles are available, otherwise a 3D border;
		/// the 2-pixel inset set in split_Panel2_Resize keeps it visible around the preview.
		/// </summary>
		private void split_Panel2_Paint( object sender, PaintEventArgs e )
		{
			if ( TextBoxRenderer.IsSupported )
			{
				TextBoxRenderer.DrawTextBox( e.Graphics, split.Panel2.ClientRectangle, TextBoxState.Normal );
			}
			else
			{
				System.Windows.Forms.ControlPaint.DrawBorder3D( e.Graphics, split.Panel2.ClientRectangle );
			}
		}
	}
}
