// Stand-in for the teach-pendant application's plug-in interfaces and GUI base classes. The host
// form in TpuHost.cs does what the pendant application does for them.
namespace DRAVEVIO.Robotics.Paint.TPU
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;
	using DRAVEVIO.Robotics.Paint.Threading;
	using DRAVEVIO.Robotics.Paint.TPU.Controls.TpuShortcutBar;
	using IRC5 = DRAVEVIO.Robotics.Paint.Controller.IRC5;

	public enum enumKeys { UpArrow, DownArrow, T7, Leftarm, Rightarm }

	[Flags]
	public enum Buttons { Cancel = 1, Yes = 2, No = 4, Question = 8 }

	public enum TpuPopupLocation { Auto }

	public interface ITpuPlugIn
	{
		void Initialize(ITpuApplication iTpuApplication);
	}

	public interface ITpuApplication
	{
		object Hardware { get; }
		TpuWindowBase ActiveScreen { get; }
		WorkerThread WorkerThread { get; }
		void TpuShow(TpuWindowBase window);
		void SetInfoText(string text);
	}

	public interface ITpuStartup
	{
		void Trace(string text);
	}

	public class TpuKeyEventArgs : EventArgs
	{
		public TpuKeyEventArgs(enumKeys keyData) { KeyData = keyData; }
		public enumKeys KeyData { get; }
	}

	public abstract class TpuKeyboardHookupBase
	{
		protected ITpuApplication m_iTpuApplication;

		public virtual bool Initialize(ITpuApplication tpuApplication, XmlElement xmlElement)
		{
			m_iTpuApplication = tpuApplication;
			return true;
		}

		public abstract bool TpuKeyDown(TpuKeyEventArgs tpuKey);
	}

	public class DrawEventArgs : EventArgs
	{
		public DrawEventArgs(Graphics graphics, Rectangle clipRectangle) { Graphics = graphics; }

		public Graphics Graphics { get; }
	}

	/// <summary>Restricts a window in some controller modes or states; the stand-in restricts nothing.</summary>
	public abstract class AccessibilityHandler { }

	public class AccessibilityControllerMode : AccessibilityHandler
	{
		public AccessibilityControllerMode(IRC5.Controller controller, IRC5.ControllerMode mode) { }
	}

	public class AccessibilityRestrictorControllerState : AccessibilityHandler
	{
		public AccessibilityRestrictorControllerState(IRC5.Controller controller, IRC5.ControllerState state) { }
	}

	/// <summary>Base of the pendant's controls: flags the designer sets, and the resource folder.</summary>
	public class TpuControlBase : Control
	{
		public static readonly string ResourceFolder =
			Path.Combine(Path.GetDirectoryName(typeof(TpuControlBase).Assembly.Location), "Resources") + Path.DirectorySeparatorChar;

		public new bool DoubleBuffered { get { return base.DoubleBuffered; } set { base.DoubleBuffered = value; } }
		public bool Transparent { get; set; }
		public Controls.BorderFrame BorderFrame { get; set; }

		public void TpuInvalidate() { Invalidate(); }
	}

	/// <summary>Base of screens and popups.</summary>
	public class TpuGuiBase : UserControl
	{
		internal static TpuHost Host;

		public delegate void WorkHandler(object obj);

		internal class Job : WorkerThread.JobBase
		{
			readonly WorkHandler _handler;
			readonly object _obj;

			public Job(WorkHandler handler, object obj) { _handler = handler; _obj = obj; }

			public override void Main() { _handler(_obj); }
		}

		public Controls.BorderFrame BorderFrame { get; set; }

		/// <summary>The string table of this GUI's namespace.</summary>
		public DRAVEVIO.Robotics.Paint.Resources.Resources Resources
		{
			get { return DRAVEVIO.Robotics.Paint.Resources.ResourceManager.Instance.LoadResources(GetType().Namespace); }
		}

		/// <summary>The host's strings, which name controller values.</summary>
		public static DRAVEVIO.Robotics.Paint.Resources.Resources RobotResources
		{
			get { return DRAVEVIO.Robotics.Paint.Resources.ResourceManager.Instance.LoadResources("DRAVEVIO.Robotics.Paint.TPU"); }
		}

		public string GetString(string id) { return Resources.GetString(id); }

		protected void QueueJob(WorkHandler handler, object obj) { Host.WorkerThread.AddJob(new Job(handler, obj)); }

		public void TpuInvalidate() { Invalidate(); }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (BorderFrame == DRAVEVIO.Robotics.Paint.TPU.Controls.BorderFrame.Around) e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
		}
	}

	public class TpuWindowBase : TpuGuiBase
	{
		protected ITpuApplication m_iTpuApplication;
		protected bool _dismissable = true;

		public TpuShortcutMenu Menu { get; } = new TpuShortcutMenu();

		protected internal virtual bool TpuInitialize(ITpuApplication iTpuApplication, XmlNode xmlConfiguration)
		{
			m_iTpuApplication = iTpuApplication;
			foreach (XmlElement element in xmlConfiguration.SelectNodes("Shortcut"))
			{
				TpuShortcut shortcut = new TpuShortcut(element.GetAttribute("ID"));
				shortcut.Click += (sender, e) => OnTpuCommand(shortcut);
				Menu.Add(shortcut);
			}
			return true;
		}

		protected internal virtual void TpuActivate() { }
		protected internal virtual void TpuDeactivate() { }
		protected internal virtual object TpuInitializeData() { return null; }
		protected internal virtual void TpuInitializeDataFinished(object data) { }
		protected internal virtual void TpuDeinitializeData() { }
		protected internal virtual void TpuPopupFinished(TpuPopupBase tpuPopup) { }

		public virtual void OnTpuCommand(TpuShortcut sender) { }

		protected void EnableView(bool enable) { Enabled = enable; }

		protected void AddAccessibilityHandler(AccessibilityHandler handler) { }

		public void TpuShowPopup(TpuPopupBase popup) { Host.ShowPopup(this, popup); }

		public void TpuShowPopup(TpuPopupBase popup, TpuPopupLocation location) { Host.ShowPopup(this, popup); }

		protected void TpuFinishWindow() { Host.FinishWindow(this); }

		public TpuWindowBase TpuGetActiveChildWindow() { return this; }

		public TpuPopupBase TpuGetActivePopupWindow() { return Host.PopupOf(this); }
	}

	public class TpuWindowBaseRobot : TpuWindowBase
	{
		internal static IRC5.Controller ControllerInstance;

		public static IRC5.Controller GetController() { return ControllerInstance; }

		protected IRC5.Controller Controller { get { return ControllerInstance; } }
	}

	public class TpuPopupBase : TpuGuiBase
	{
		internal TpuWindowBase Owner;

		protected internal virtual void TpuActivate() { }
		protected internal virtual void TpuDeactivate() { }

		protected void TpuFinishPopup() { Host.FinishPopup(this); }
	}

	public class TpuPopupBaseRobot : TpuPopupBase
	{
		protected IRC5.Controller Controller { get { return TpuWindowBaseRobot.GetController(); } }
	}

	/// <summary>A question with a button for each of Yes, No and Cancel that it is given.</summary>
	public class TpuPopupMessage : TpuPopupBase
	{
		public TpuPopupMessage(string text, Buttons buttons, Buttons defaultButton)
		{
			Result = defaultButton;
			Size = new Size(240, 90);
			BackColor = Color.White;
			BorderStyle = BorderStyle.FixedSingle;
			Controls.Add(new Label { Text = text, Location = new Point(6, 6), Size = new Size(228, 40) });
			int x = 6;
			foreach (Buttons button in new[] { Buttons.Yes, Buttons.No, Buttons.Cancel })
			{
				if ((buttons & button) == 0) continue;
				Button control = new Button { Text = button.ToString(), Location = new Point(x, 54), Size = new Size(70, 26) };
				Buttons result = button;
				control.Click += (s, e) => { Result = result; TpuFinishPopup(); };
				Controls.Add(control);
				x += 76;
			}
		}

		public Buttons Result { get; private set; }
	}
}
