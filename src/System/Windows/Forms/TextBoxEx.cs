/*
 * Adds two features to the text box: drag-and-drop of the selected text, and a gray hint text
 * drawn while the box is empty and unfocused. A second class wraps the box for use on tool strips.
 * A left press inside the selection sets DragMode instead of moving the caret, and the next mouse
 * move starts DoDragDrop. OnDragEnter, OnDragLeave and OnDragDrop use SelfDD to tell whether the
 * drop lands back in the same box. WndProc paints the hint or the drop marker after the normal
 * paint, at the point that OnDragOver keeps current.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Windows.Forms
{
	[Description("TextBox with Drag-n-drop and background text")]
	public class TextBoxEx : TextBox
	{
		/// <summary>
		/// These are window message and key-state values, checked in WndProc and in OnDragOver.
		/// </summary>
		const int WM_PAINT = 0x000F;
		const int WM_LBUTTONDOWN = 0x0201;
		const int WM_LBUTTONUP = 0x0202;
		const int MK_CONTROL = 0x0008;

		/// <summary>
		/// DragMode is set while a left press that began inside the selection is held. SelfDD is
		/// set while the current drag is over this same box, so this box moves the text itself.
		/// </summary>
		bool DragMode, SelfDD;
		int CaretHeight;
		Point DragCharPosition;
		string BackText;

		public TextBoxEx()
		{
			// This is the height of the drop marker line. OnFontChanged keeps it in step with the
			// font.
			CaretHeight = (int) Font.GetHeight();
		}

		[Category("Appearance")]
		[Description("Text displayed when text box is empty and has no focus")]
		public string BackgroundText
		{
			get { return BackText; }
			set
			{
				BackText = value;
				// The box is repainted only when the hint is visible, which is when the text is
				// empty.
				if(Text.Length==0) Invalidate();
			}
		}

		protected override void WndProc(ref Message m)
		{
			if(m.Msg==WM_LBUTTONDOWN)
			{
				int i = GetCharIndexFromPosition(PointToClient(MousePosition));
				// A press inside the selection is not passed to the base. For example, index 3
				// with the selection running from 2 to 4 starts DragMode, so the selection is not
				// collapsed by the click.
				if(i>=SelectionStart && i<SelectionStart + SelectionLength)
				{
					DragMode = true;
					if(!Focused) Focus();
					return;
				}
			}
			else if(m.Msg==WM_LBUTTONUP)
			{
				if(DragMode)
				{
					int i = GetCharIndexFromPosition(PointToClient(MousePosition));
					// If the button comes up with no drag in between, the caret goes where the
					// button was released, as a plain click would have placed it.
					SelectionStart = i;
					SelectionLength = 0;
				}
				DragMode = false;
			}
			base.WndProc(ref m);
			// This drawing runs after the base paint so that it lies on top of the box's own
			// output.
			if(m.Msg==WM_PAINT)
			{
				if(!Focused && Text.Length==0 && BackText!=null)
				{
					using(Graphics g = Graphics.FromHwnd(Handle))
					using(Brush brush = new SolidBrush(SystemColors.ControlDark))
						g.DrawString(BackText, Font, brush, GetPositionFromCharIndex(0));
				}
				else if(DragMode)
				{
					using(Graphics g = Graphics.FromHwnd(Handle))
					using(Pen pen = new Pen(SystemColors.Highlight))
						g.DrawLine(pen, DragCharPosition, DragCharPosition + new Size(0,CaretHeight));
				}
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			CaretHeight = (int) Font.GetHeight();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// SelfDD is set before the drag starts. OnDragLeave clears it if the pointer leaves
			// the box. If a Move ends with SelfDD clear, the text went to another target, so this
			// box deletes the selection itself.
			if(DragMode && AllowDrop && SelectionLength>0)
			{
				SelfDD = true;
				DragDropEffects dde = DoDragDrop(SelectedText, DragDropEffects.Copy | DragDropEffects.Move);
				if(dde==DragDropEffects.Move && !SelfDD)
				{
					int	i = SelectionStart;
					Text = Text.Substring(0, i) + Text.Substring(i + SelectionLength);
					SelectionStart = i;
				}
			}
			base.OnMouseMove (e);
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			SelfDD = DragMode;
			if(!ReadOnly && Enabled && drgevent.Data.GetDataPresent(DataFormats.Text))
				drgevent.Effect = DragMode ? DragDropEffects.Move : DragDropEffects.Copy;
			base.OnDragEnter (drgevent);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			SelfDD = false;
			base.OnDragLeave (e);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			if(drgevent.Data.GetDataPresent(DataFormats.Text))
			{
				int is0 = SelectionStart;
				int is1 = is0 + SelectionLength;
				int i = GetCharIndexFromPosition(PointToClient(MousePosition));
				// GetCharIndexFromPosition does not go past the last character, so a drop on the
				// last character is taken as the end. In "abcdef", index 5 becomes 6.
				if(i==Text.Length-1) i++;
				// A drop strictly inside the selection is ignored. A drop at its start or end edge
				// is accepted.
				if(i<=is0 || i>=is1)
				{
					string s = drgevent.Data.GetData(DataFormats.Text) as string;

					string t = Text;
					// For a self move the selection is cut first and the drop index is shifted.
					// For example, moving "bc" (at 1) of "abcdef" to 6 gives "adef" with i=4, and
					// then "adefbc".
					if(SelfDD && (drgevent.Effect & DragDropEffects.Move)>0)
					{
						int j = SelectionLength;
						t = t.Substring(0, is0) + t.Substring(is0 + j);
						if(is0<i) i-=j;
					}
					Text = t.Substring(0, i) + s + t.Substring(i);
					SelectionStart = i;
					SelectionLength = s.Length;
				}
			}
			base.OnDragDrop(drgevent);
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			if(ReadOnly || !Enabled)
				drgevent.Effect = DragDropEffects.None;
			else
			{
				// A drag from this box moves the text unless Ctrl is held. A drag from anywhere
				// else always copies.
				if(SelfDD && (drgevent.KeyState & MK_CONTROL)==0)
					drgevent.Effect = DragDropEffects.Move;
				else
					drgevent.Effect = DragDropEffects.Copy;

				Point p = GetPositionFromCharIndex(GetCharIndexFromPosition(PointToClient(MousePosition)));
				// The box is repainted only when the marker moves to another character position,
				// so the marker is not redrawn on every drag-over event.
				if(p!=DragCharPosition)
				{
					DragCharPosition = p;
					Invalidate();
				}
			}
			base.OnDragOver (drgevent);
		}

		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
		{
			// A drag ends on a drop or a cancel (Escape); the repaint wipes the drop marker.
			if(qcdevent.Action!=DragAction.Continue)
			{
				DragMode = false;
				Invalidate();
			}
			base.OnQueryContinueDrag (qcdevent);
		}
	}

	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
	[Description("ToolStrip TextBox with background text")]
	public class ToolStripTextBoxEx : ToolStripControlHost
	{
		/// <summary>
		/// The hosted TextBoxEx's TextChanged is routed through OnTextChanged below.
		/// </summary>
		public ToolStripTextBoxEx() : base(new TextBoxEx())
		{
			Control.TextChanged += new EventHandler(TextBox_TextChanged);
		}

		/// <summary>
		/// The box's text when TextChanged was last raised: raised once for each text of the box,
		/// as the framework's host does (Mono's host does not pass the box's TextChanged on).
		/// </summary>
		string RaisedText = "";

		void TextBox_TextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// The event is raised only when the text differs from the last text raised. Two calls
			// with the same text "ab" raise it once.
			if(RaisedText==Control.Text) return;
			RaisedText = Control.Text;
			base.OnTextChanged(e);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBoxEx TextBox { get { return Control as TextBoxEx; } }

		[Category("Appearance")]
		public BorderStyle BorderStyle
		{
        get { return TextBox.BorderStyle; }
        set { TextBox.BorderStyle = value; }
		}

		[Category("Appearance")]
		[Description("Text displayed when text box is empty and has no focus")]
		public string BackgroundText
		{
			get { return TextBox.BackgroundText; }
			set { TextBox.BackgroundText = value; }
		}

		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
		{
			System.Drawing.Size s = base.GetPreferredSize (constrainingSize);
			// The preferred width is kept at a minimum of 100 pixels.
			if(s.Width<100) s.Width = 100;
			return s;
		}

		public void SelectAll()
		{
			TextBox.SelectAll();
		}
	}
}
