// Stand-in for the pendant application's controls, built on Windows Forms: lists are drop-down
// lists whose OnCursorChanged reports only the user's picks.
namespace DRAVEVIO.Robotics.Paint.TPU.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public enum BorderFrame { None, Around }

	public enum RectangleStyle { Lowered }

	public class TpuLabel : TpuControlBase
	{
		public StringAlignment Alignment { get; set; }
		public StringAlignment LineAlignment { get; set; }

		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

		protected override void OnPaint(PaintEventArgs e)
		{
			using (StringFormat format = new StringFormat { Alignment = Alignment, LineAlignment = LineAlignment })
			using (Brush brush = new SolidBrush(ForeColor))
				e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
		}
	}

	public class TpuPictureBox : TpuControlBase
	{
		Image _image;

		public Image Image { get { return _image; } set { _image = value; Invalidate(); } }
		public new bool Scale { get; set; }
		public ImageList ImageListOverlays { get; } = new ImageList();

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_image == null) return;
			if (Scale) e.Graphics.DrawImage(_image, ClientRectangle);
			else e.Graphics.DrawImage(_image, 0, 0);
		}
	}

	public class TpuRectangle : TpuControlBase
	{
		public Color Color { get; set; }
		public RectangleStyle Style { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			using (Pen pen = new Pen(Color)) e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
		}
	}

	public class TpuButton : TpuControlBase { }

	public class TpuScrollableControlBase : TpuControlBase
	{
		public enum enumScrollBars { None, Vertical }

		public enumScrollBars ScrollBars { get; set; }
	}

	/// <summary>Shows its text.</summary>
	public class TpuHtmlViewer : TpuScrollableControlBase
	{
		string _html = "";

		public TpuHtmlViewer(IContainer container) { }

		public string Html { get { return _html; } set { _html = value; Invalidate(); } }
		public string Path { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			using (Brush brush = new SolidBrush(ForeColor)) e.Graphics.DrawString(_html, Font, brush, ClientRectangle);
		}
	}

	public class TpuListBox : TpuControlBase
	{
		public delegate void TpuListBox_OnCursorChanged(int cursor);

		/// <summary>Raised when the user picks an entry, never when code sets the selection.</summary>
		public event TpuListBox_OnCursorChanged OnCursorChanged;

		public class TpuListBoxItem
		{
			public TpuListBoxItem(string text, object tag)
			{
				Text = text;
				Tag = tag;
			}

			public string Text { get; }
			public object Tag { get; }

			public override string ToString() { return Text; }
		}

		readonly ComboBox _list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };

		public TpuListBox()
		{
			Controls.Add(_list);
			_list.SelectionChangeCommitted += (sender, e) => OnCursorChanged?.Invoke(_list.SelectedIndex);
		}

		public ComboBox.ObjectCollection Items { get { return _list.Items; } }
		public int TpuNavigateUp { get; set; }
		public int TpuNavigateDown { get; set; }

		public TpuListBoxItem SelectedItem { get { return _list.SelectedItem as TpuListBoxItem; } }

		public string SelectedText
		{
			get { return SelectedItem == null ? "" : SelectedItem.Text; }
			set { Select(item => item.Text == value); }
		}

		public string GetEntry(int cursor) { return ((TpuListBoxItem) Items[cursor]).Text; }

		public T GetEntryTag<T>(int cursor) { return (T) ((TpuListBoxItem) Items[cursor]).Tag; }

		public T GetEnumEntry<T>(int cursor) { return GetEntryTag<T>(cursor); }

		public void FillEnumEntries(Type type, DRAVEVIO.Robotics.Paint.Resources.Resources resources)
		{
			foreach (Enum value in Enum.GetValues(type))
				Items.Add(new TpuListBoxItem(resources.GetString(value), value));
		}

		public void SetEnumSelection(Enum value) { Select(item => value.Equals(item.Tag)); }

		void Select(Predicate<TpuListBoxItem> match)
		{
			int index = -1;
			for (int i = 0; i < Items.Count && index < 0; i++)
				if (match((TpuListBoxItem) Items[i])) index = i;
			_list.SelectedIndex = index;
		}
	}
}

namespace DRAVEVIO.Robotics.Paint.TPU.Controls.Robot
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
	using DRAVEVIO.Robotics.Paint.Controller.IRC5.Rapid;

	public class TpuDataListBox : TpuListBox
	{
		public void SetDataSource(IList<Variable> variables)
		{
			Items.Clear();
			foreach (Variable variable in variables)
				Items.Add(new TpuListBoxItem(variable.Name, variable));
		}
	}

	/// <summary>Shows the unit's position; the stand-in has none to show and names the unit.</summary>
	public class TpuRobotPosition : TpuControlBase
	{
		MechanicalUnit _unit;

		public void SetMechanicalUnit(MechanicalUnit unit) { _unit = unit; Invalidate(); }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_unit != null)
				using (Brush brush = new SolidBrush(ForeColor)) e.Graphics.DrawString(_unit.Name, Font, brush, 2, 2);
		}
	}

	public class TpuSmallRobotPosition : TpuRobotPosition { }
}

namespace DRAVEVIO.Robotics.Paint.TPU.Controls.TpuShortcutBar
{
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>A shortcut of a screen; the host shows it as a button of its shortcut bar.</summary>
	public class TpuShortcut : Button
	{
		public TpuShortcut(string id)
		{
			ID = id;
			Text = id;
		}

		public string ID { get; }
	}

	public class TpuShortcutMenu : List<TpuShortcut>
	{
		public TpuShortcut GetItem(string id) { return Find(shortcut => shortcut.ID == id); }
	}
}
