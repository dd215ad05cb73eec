// Stand-in for the teach-pendant application (the host program): a Windows Forms window that
// loads the plug-ins, keyboard hookups and screens named in its XML configuration, shows one
// screen at a time with its shortcut bar, shows popups over it and hands key presses on.
namespace DRAVEVIO.Robotics.Paint.TPU
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using DRAVEVIO.Robotics.Paint.Threading;
	using DRAVEVIO.Robotics.Paint.TPU.Controls.TpuShortcutBar;
	using IRC5 = DRAVEVIO.Robotics.Paint.Controller.IRC5;

	public class TpuHost : Form, ITpuApplication, ITpuStartup
	{
		/// <summary>Keys of this window's keyboard and the pendant keys they stand for.</summary>
		static readonly Dictionary<Keys, enumKeys> KeyMap = new Dictionary<Keys, enumKeys>
		{
			{ Keys.Up, enumKeys.UpArrow }, { Keys.Down, enumKeys.DownArrow }, { Keys.F7, enumKeys.T7 },
			{ Keys.F1, enumKeys.Leftarm }, { Keys.F2, enumKeys.Rightarm },
		};

		readonly Hardware.Hardware _hardware;
		readonly List<TpuKeyboardHookupBase> _hookups = new List<TpuKeyboardHookupBase>();
		readonly Dictionary<Type, XmlElement> _windowConfigurations = new Dictionary<Type, XmlElement>();
		readonly HashSet<TpuWindowBase> _initialized = new HashSet<TpuWindowBase>();
		readonly List<TpuWindowBase> _screens = new List<TpuWindowBase>();
		readonly List<TpuPopupBase> _popups = new List<TpuPopupBase>();
		readonly Label _info = new Label { Dock = DockStyle.Top, Height = 20, BackColor = Color.LightSteelBlue };
		readonly Panel _screen = new Panel { Location = new Point(0, 20), Size = new Size(320, 192) };
		readonly FlowLayoutPanel _shortcutBar = new FlowLayoutPanel { Location = new Point(0, 212), Size = new Size(320, 30) };
		readonly FlowLayoutPanel _statusArea = new FlowLayoutPanel { Location = new Point(0, 242), Size = new Size(320, 36), BackColor = Color.Gainsboro };

		public TpuHost(IRC5.Controller controller, Hardware.Hardware hardware, string configuration)
		{
			TpuWindowBaseRobot.ControllerInstance = controller;
			TpuGuiBase.Host = this;
			_hardware = hardware;
			Text = "TPU";
			ClientSize = new Size(320, 278);
			KeyPreview = true;
			Controls.AddRange(new Control[] { _screen, _shortcutBar, _statusArea, _info });

			XmlDocument document = new XmlDocument();
			document.LoadXml(configuration);
			TpuWindowBase start = null;
			foreach (XmlElement element in document.DocumentElement.ChildNodes)
			{
				Type type = Type.GetType(element.GetAttribute("Class") + ", " + element.GetAttribute("Assembly"), true);
				switch (element.Name)
				{
					case "PlugIn":
						object plugIn = Activator.CreateInstance(type);
						if (plugIn is Control)
						{
							((Control) plugIn).Size = new Size(32, 32);
							_statusArea.Controls.Add((Control) plugIn);
						}
						((ITpuPlugIn) plugIn).Initialize(this);
						break;
					case "KeyboardHookup":
						TpuKeyboardHookupBase hookup = (TpuKeyboardHookupBase) Activator.CreateInstance(type);
						if (hookup.Initialize(this, element)) _hookups.Add(hookup);
						break;
					case "Window":
						_windowConfigurations[type] = element;
						if (element.GetAttribute("Start") == "true") start = (TpuWindowBase) Activator.CreateInstance(type);
						break;
				}
			}
			if (start != null) TpuShow(start);
		}

		public object Hardware { get { return _hardware; } }
		public WorkerThread WorkerThread { get; } = new WorkerThread();
		public TpuWindowBase ActiveScreen { get { return _screens.Count > 0 ? _screens[_screens.Count - 1] : null; } }

		public void SetInfoText(string text) { OnUi(() => _info.Text = text); }

		public void Trace(string text) { Logging.Log.Msg(Logging.Log.Severity.INFORMATION, text); }

		/// <summary>Shows the window as the screen, over the one shown before; the active one anew.</summary>
		public void TpuShow(TpuWindowBase window)
		{
			OnUi(() =>
			{
				if (!_initialized.Contains(window))
				{
					_initialized.Add(window);
					window.TpuInitialize(this, _windowConfigurations[window.GetType()]);
				}
				Leave(ActiveScreen);
				_screens.Remove(window);
				_screens.Add(window);
				Enter(window);
			});
		}

		internal void FinishWindow(TpuWindowBase window)
		{
			OnUi(() =>
			{
				if (window != ActiveScreen) return;
				Leave(window);
				_screens.Remove(window);
				if (ActiveScreen != null) Enter(ActiveScreen);
			});
		}

		void Enter(TpuWindowBase window)
		{
			_screen.Controls.Add(window);
			_shortcutBar.Controls.AddRange(window.Menu.ToArray());
			IntPtr handle = window.Handle;
			window.TpuActivate();
			WorkerThread.AddJob(new TpuGuiBase.Job(obj =>
			{
				object data = window.TpuInitializeData();
				window.BeginInvoke(new Action(() => window.TpuInitializeDataFinished(data)));
			}, null));
		}

		void Leave(TpuWindowBase window)
		{
			if (window == null) return;
			window.TpuDeactivate();
			window.TpuDeinitializeData();
			_screen.Controls.Remove(window);
			_shortcutBar.Controls.Clear();
			Focus(); // the keys come to this window, not to a control taken away above
		}


		internal void ShowPopup(TpuWindowBase owner, TpuPopupBase popup)
		{
			OnUi(() =>
			{
				popup.Owner = owner;
				_popups.Add(popup);
				popup.Location = new Point(_screen.Left + (_screen.Width - popup.Width) / 2, _screen.Top + (_screen.Height - popup.Height) / 2);
				Controls.Add(popup);
				popup.BringToFront();
				IntPtr handle = popup.Handle;
				popup.TpuActivate();
			});
		}

		internal void FinishPopup(TpuPopupBase popup)
		{
			OnUi(() =>
			{
				if (!_popups.Remove(popup)) return;
				Controls.Remove(popup);
				popup.TpuDeactivate();
				popup.Owner.TpuPopupFinished(popup);
			});
		}

		internal TpuPopupBase PopupOf(TpuWindowBase window)
		{
			return _popups.FindLast(popup => popup.Owner == window);
		}

		/// <summary>
		/// A key of this window going down or up: Escape finishes the top popup, pendant keys go to
		/// the keyboard and, going down, to the keyboard hookups. True when the key was used.
		/// </summary>
		public bool HandleKey(Keys key, bool down)
		{
			if (key == Keys.Escape && down && _popups.Count > 0)
			{
				FinishPopup(_popups[_popups.Count - 1]);
				return true;
			}
			enumKeys tpuKey;
			if (!KeyMap.TryGetValue(key, out tpuKey)) return false;
			if (!down)
			{
				_hardware.Keyboard.Release(tpuKey);
				return true;
			}
			_hardware.Keyboard.Press(tpuKey);
			foreach (TpuKeyboardHookupBase hookup in _hookups)
				if (hookup.TpuKeyDown(new TpuKeyEventArgs(tpuKey))) break;
			return true;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return HandleKey(keyData, true) || base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			HandleKey(e.KeyCode, false);
			base.OnKeyUp(e);
		}

		void OnUi(Action action)
		{
			if (InvokeRequired) Invoke(action);
			else action();
		}
	}
}
