using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EvreMex.Shortcuts;

namespace EvreMex
{
	/// <summary>
	/// ショートカットキー編集フォームも表します。
	/// </summary>
	public partial class KeyConfigForm : Form
	{
		private ListView lstShortcut;        // ショートカットキーリストビュー
		private MouseGesture gesture;        // マウスジェスチャー
		private ShortcutData sdata;          // データ

		/// <summary>
		/// ショートカットキー編集フォームのコンストラクタです。
		/// </summary>
		/// <param name="lv">ListView</param>
		public KeyConfigForm( ListView lv )
		{
			InitializeComponent();
			// The list view must have a selected item, and its Tag must hold a ShortcutData.
			this.lstShortcut = lv;
			this.gesture = new MouseGesture();
			ListViewItem item = lstShortcut.SelectedItems[0];
			this.sdata = (ShortcutData)item.Tag;
			lblKeyRes.Text = ShortcutExecutor.ConvertToString((Shortcut)sdata.key);
			lblKeyRes.Tag = sdata.key;
			lblMouseRes.Text = MouseGesture.ConvertToString(sdata.gesture);
			this.Text = item.Text;
		}

		/// <summary>
		/// キーを押下したときに発生します。
		/// </summary>
		/// <param name="e">イベント引数</param>
		protected override void OnKeyDown( KeyEventArgs e )
		{
			Keys key = e.KeyCode;
			// Pressing only a modifier still gives a KeyCode, so modifier-only combinations go
			// through this check too.
			if (key != Keys.None)
			{
				if (e.Shift) key |= Keys.Shift;
				if (e.Control) key |= Keys.Control;
				if (e.Alt) key |= Keys.Alt;

				// The combination is accepted only if it matches a defined Shortcut value.
				// Otherwise the label and Tag keep their previous key.
				Shortcut s = (Shortcut)key;
				// 使えるキーで置き換えるように
				foreach (Shortcut s2 in Enum.GetValues(typeof(Shortcut)))
				{
					if (s2 == s)
					{
						lblKeyRes.Text = ShortcutExecutor.ConvertToString( (Shortcut)key );
						lblKeyRes.Tag = key;
					}
				}
			}
			base.OnKeyDown( e );
		}

		/// <summary>
		/// マウスアイコンの再描画要求が来たときに呼ばれる
		/// イベントハンドラです。
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouse_Paint( object sender, PaintEventArgs e )
		{
			Rectangle rect = lblMouse.ClientRectangle;
			rect.Width = rect.Width - 1;
			rect.Height = rect.Height - 1;
			GraphicsPath gp = new GraphicsPath();
			gp.AddArc( rect.X, rect.Y, 6, 6, 180f, 90f );
			gp.AddLine( rect.X + 3, rect.Y, rect.Right - 3, rect.Y );
			gp.AddArc( rect.Right - 6, rect.Y, 6, 6, -90, 90 );
			gp.AddLine( rect.Right, rect.Y + 3, rect.Right, rect.Bottom - 3 );
			gp.AddArc( rect.Right - 6, rect.Bottom - 6, 6, 6, 0, 90 );
			gp.AddLine( rect.Right - 3, rect.Bottom, rect.X + 3, rect.Bottom );
			gp.AddArc( rect.X, rect.Bottom - 6, 6, 6, 90f, 90f );
			gp.AddLine( rect.X, rect.Bottom - 3, rect.X, rect.Y + 3 );
			gp.CloseFigure();

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			e.Graphics.DrawPath( SystemPens.WindowFrame, gp );
		}

		/// <summary>
		/// マウスボタンが押下されたときに発生するイベントを
		/// 処理するメソッドです。
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouse_MouseDown( object sender, MouseEventArgs e )
		{
			// Capture keeps move and up events coming to this label while the pointer is dragged
			// outside it. Begin starts a new gesture each time.
			gesture.Begin();
			lblMouse.Capture = true;
		}

		/// <summary>
		/// マウスを移動したときに発生するイベントを
		/// 処理するメソッドです。
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouse_MouseMove( object sender, MouseEventArgs e )
		{
			if (lblMouse.Capture)
			{
				gesture.Moving( e.Location );
				lblMouseRes.Text = gesture.ToString();
			}
		}

		/// <summary>
		/// マウスボタンが上がったときに発生するイベントを処理するメソッドです
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouse_MouseUp( object sender, MouseEventArgs e )
		{
			if (lblMouse.Capture)
			{
				lblMouse.Capture = false;
			}
		}

		/// <summary>
		/// マウスボタンが押下されたときに発生するイベントを
		/// 処理するメソッドです。
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouseRes_MouseDown( object sender, MouseEventArgs e )
		{
			gesture.Begin();
			lblMouseRes.Capture = true;
		}

		/// <summary>
		/// マウスを移動したときに発生するイベントを
		/// 処理するメソッドです。
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouseRes_MouseMove( object sender, MouseEventArgs e )
		{
			if (lblMouseRes.Capture)
			{
				gesture.Moving( e.Location );
				lblMouseRes.Text = gesture.ToString();
			}
		}

		/// <summary>
		/// マウスアイコンをダブルクリックしたときに発生するイベントを
		/// 処理するメソッドです。
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouse_DoubleClick( object sender, EventArgs e )
		{
			// A double click calls Begin with no movement, which leaves the gesture empty.
			gesture.Begin();
			lblMouseRes.Text = gesture.ToString();
		}

		/// <summary>
		/// マウスジェスチャー表示欄をダブルクリックしたときに発生する
		/// イベントを処理するメソッドです。
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouseRes_DoubleClick( object sender, EventArgs e )
		{
			gesture.Begin();
			lblMouseRes.Text = gesture.ToString();
		}

		/// <summary>
		/// マウスボタンが上がったときに発生するイベントを処理するメソッドです
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void lblMouseRes_MouseUp( object sender, MouseEventArgs e )
		{
			if (lblMouseRes.Capture)
			{
				lblMouseRes.Capture = false;
			}
		}

		/// <summary>
		/// ２つのマウスジェスチャー表現が同一かどうかを調べます
		/// </summary>
		/// <param name="l1">ジェスチャー表現１</param>
		/// <param name="l2">ジェスチャー表現２</param>
		/// <returns>同一であれば、はい</returns>
		private bool EqualGesture( List<MoveDirection> l1, List<MoveDirection> l2 )
		{
			// Lists are equal only if they have the same length and the same directions in the
			// same order. Two empty lists count as equal.
			IEnumerator<MoveDirection> e1 = l1.GetEnumerator();
			IEnumerator<MoveDirection> e2 = l2.GetEnumerator();
			bool f1, f2;
			while (true)
			{
				f1 = e1.MoveNext();
				f2 = e2.MoveNext();
				if (f1 != f2) return false;
				if (!f1) return true;
				if (e1.Current != e2.Current) return false;
			}
		}

		/// <summary>
		/// OKボタンを押下したときに発生するイベントを処理するメソッドです
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void btnOK_Click( object sender, EventArgs e )
		{
			// The Tag is set in the constructor and in OnKeyDown, so it always holds a Keys value.
			// Keys.None means no key was chosen, and the dialog closes as Cancel without saving
			// the gesture.
			Keys key = (Keys)lblKeyRes.Tag;
			if (key != Keys.None)
			{
				// 既に同じキーが登録されている場合は登録しない
				ListViewItem li = null;
				foreach (ListViewItem item in lstShortcut.Items)
				{
					if (item.Tag == sdata)
					{
						li = item;
					}
					else
					{
						ShortcutData item_sdata = (ShortcutData)item.Tag;
						// Returning here leaves the dialog open with nothing changed. This happens
						// when the key or a non-empty gesture is already used by another row.
						if (item_sdata.key == key
							|| gesture.Data.Count > 0 && EqualGesture( item_sdata.gesture, gesture.Data ))
						{
							return;
						}
					}
				}
				// li is the row whose Tag is this sdata, which is the row that was selected when
				// the dialog opened.
				li.SubItems[1].Text = lblKeyRes.Text;
				li.SubItems[2].Text = lblMouseRes.Text;
				// A changed gesture's list is stored as is, so sdata then refers to the same list as
				// this form's gesture object; an unchanged one stays.
				if (lblMouseRes.Text != MouseGesture.ConvertToString(sdata.gesture))
				{
					sdata.gesture = gesture.Data;
				}
				sdata.key = key;
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.Cancel;
			}
			Close();
		}

		/// <summary>
		/// Cancelボタンを押下したときに発生するイベントを処理するメソッドです
		/// </summary>
		/// <param name="sender">イベント発生の原因</param>
		/// <param name="e">イベント引数</param>
		private void btnCancel_Click( object sender, EventArgs e )
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
