using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using EvreMex.DBForm;
using EvreMex.Tool;
using EvreMex.PartsState;

namespace EvreMex.FormEditor
{
	public class PartsListPanel : UserControl
	{
		private System.ComponentModel.IContainer components;
		private ListBox lstParts;
		private Point	mousepos = Point.Empty;
		public PartsListPanel()
		{
			InitializeComponent();

			// アイコンリストを追加
			int	units = PartsBase.PartsIcons.Images.Count;
			for( int i = 0; i < units; i++ )
			{
				lstParts.Items.Add(PartsBase.GetDataFromIndex(i));
			}
			lstParts.SelectedIndex = 0;
			ClientSize = new Size(ClientSize.Width, lstParts.ItemHeight * units);
		}
		public	PartsType	SelectedParts
		{
			get
			{
				return	(PartsType)lstParts.SelectedItem;
			}
		}
		private void lstParts_DrawItem(object sender, DrawItemEventArgs e)
		{
			if( (e.Bounds.Width == 0) || (e.Bounds.Height == 0) )	return;

			Graphics	g = e.Graphics;
			Color		c, c1;
			if( (e.State & DrawItemState.Selected) != 0 )
			{
				c1 = SystemColors.Control;
			}
			else
			{
				c1 = SystemColors.ControlLight;
			}
			c = ControlPaint.Light(c1, 0.8f);
			LinearGradientBrush
					lgb = new LinearGradientBrush(e.Bounds, c, c1, LinearGradientMode.Vertical);
			g.FillRectangle(lgb, e.Bounds);
			lgb.Dispose();
			if( ( (e.State & DrawItemState.Selected) != 0 )
			||	( (e.State & DrawItemState.HotLight) != 0 ) )
			{
				Rectangle	r = e.Bounds;
				r.Width--;
				r.Height--;
				Pen		p = new Pen(SystemColors.ControlDark);
				g.DrawRectangle( p, r );
				p.Dispose();
			}

			bool		disabled = ( (e.State & DrawItemState.Disabled) != 0 );
			PartsType	type = PartsBase.GetDataFromIndex(e.Index);
			Image		img = PartsBase.GetPartsIcon(type);
			if( img != null )
			{
				int	t = e.Bounds.Y + (e.Bounds.Height - img.Height) / 2;
				if( disabled )
				{
					ControlPaint.DrawImageDisabled( g, img, 3, t, Color.Transparent );
				}
				else
				{
					g.DrawImage(img, 3, t);
				}
			}

			string	buf = PartsBase.GetPartsName(type);

			StringFormat	sf = StringFormat.GenericDefault;
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;
			SolidBrush		brush = new SolidBrush(disabled ? SystemColors.GrayText : SystemColors.ControlText);
			RectangleF		rect = new RectangleF(23.0f, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
			g.DrawString(buf, lstParts.Font, brush, rect, sf);
			brush.Dispose();
		}
		private void lstParts_DoubleClick(object sender, EventArgs e)
		{
			Rectangle		r;
			EditorForm		ef = FormUtility.MainForm.ActiveMdiChild as EditorForm;
			if( ef == null )
			{
				return;
			}
			PartsBase		last_parts = ef.partslist.LastTopParts;
			if( last_parts != null )
			{
				r = last_parts.partsrect;
				r.Offset(10, 10);
			}
			else
			{
				r = new Rectangle(0, 0, 100, 50);
			}
			ef.partslist.AppendParts((PartsType)lstParts.SelectedItem, r);
		}
		private void lstParts_MouseDown(object sender, MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Left )
			{
				ListBox	lb = (ListBox)sender;
				if( lb.IndexFromPoint(e.X, e.Y) != -1 )
				{
					this.mousepos.X = e.X;
					this.mousepos.Y = e.Y;
					return;
				}
			}
			else
			{
				mousepos = Point.Empty;
			}
		}
		private void lstParts_MouseUp(object sender, MouseEventArgs e)
		{
			this.mousepos = Point.Empty;
		}
		private void lstParts_MouseMove(object sender, MouseEventArgs e)
		{
			if( mousepos != Point.Empty )
			{
				Rectangle	r = new Rectangle( mousepos.X - SystemInformation.DragSize.Width / 2
										 , mousepos.Y - SystemInformation.DragSize.Height / 2
										 , SystemInformation.DragSize.Width, SystemInformation.DragSize.Height );
				if( !r.Contains(e.X, e.Y) )
				{
					ListBox	lb = (ListBox)sender;
					int	z = lb.IndexFromPoint(mousepos);
					if( z == -1 )	return;

					PartsType	data = (PartsType)lb.Items[z];
					lb.DoDragDrop( data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll );
					mousepos = Point.Empty;
				}
			}
		}
		private void lstParts_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			//マウスの右ボタンか ESC キーが押されていたらキャンセル
			if ((e.KeyState & 2) != 0 || e.EscapePressed)
			{
				//ドラッグを中止する
				e.Action = DragAction.Cancel;
			}
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartsListPanel));
			this.lstParts = new ListBox();
			this.SuspendLayout();
			// 
			// lstParts
			// 
			this.lstParts.BackColor = SystemColors.Control;
			this.lstParts.BorderStyle = BorderStyle.None;
			resources.ApplyResources(this.lstParts, "lstParts");
			this.lstParts.DrawMode = DrawMode.OwnerDrawFixed;
			this.lstParts.FormattingEnabled = true;
			this.lstParts.Name = "lstParts";
			this.lstParts.QueryContinueDrag += new QueryContinueDragEventHandler(this.lstParts_QueryContinueDrag);
			this.lstParts.MouseUp += new MouseEventHandler(this.lstParts_MouseUp);
			this.lstParts.DrawItem += new DrawItemEventHandler(this.lstParts_DrawItem);
			this.lstParts.DoubleClick += new EventHandler(this.lstParts_DoubleClick);
			this.lstParts.MouseMove += new MouseEventHandler(this.lstParts_MouseMove);
			this.lstParts.MouseDown += new MouseEventHandler(this.lstParts_MouseDown);
			// 
			// PartsListPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.lstParts);
			this.Name = "PartsListPanel";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
