// The host as the example builds it, run once for all tests on its own UI thread, and what the
// tests do as a user would: pick list entries, press keys and shortcuts, drive the joystick.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Paint.Controller.IRC5;
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
using DRAVEVIO.Robotics.Paint.TPU;
using DRAVEVIO.Robotics.Paint.TPU.Controls;
using DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging;
using Xunit;
using HW = DRAVEVIO.Robotics.Paint.TPU.Hardware;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Pendant
{
	/// <summary>Raw readings 0..4096 with the centre at 2048, for the four axes.</summary>
	public const string Calibration = "<JoystickCalibration ID=\"JOY-4A\">" +
		"<Axis Min=\"0\" Centre=\"2048\" Max=\"4096\"/><Axis Min=\"0\" Centre=\"2048\" Max=\"4096\"/>" +
		"<Axis Min=\"0\" Centre=\"2048\" Max=\"4096\"/><Axis Min=\"0\" Centre=\"2048\" Max=\"4096\"/></JoystickCalibration>";
	public static readonly int[] Rest = { 2048, 2048, 2048, 2048 };

	public static readonly string Folder = Path.Combine(Path.GetTempPath(), "jogging-tests-" + Guid.NewGuid().ToString("N"));
	public static readonly string CalibrationFile = Path.Combine(Folder, "JoystickCalibrationData.xml");
	public static readonly TpuHost Host;

	static Pendant()
	{
		Directory.CreateDirectory(Folder);
		File.WriteAllText(CalibrationFile, Calibration);
		ManualResetEvent shown = new ManualResetEvent(false);
		TpuHost host = null;
		string folder = Folder; // the UI thread may not touch this class while it is being set up
		Thread ui = new Thread(() =>
		{
			host = Example.Program.CreateHost(folder);
			host.Shown += (s, e) => shown.Set();
			Application.Run(host);
		}) { IsBackground = true };
		ui.SetApartmentState(ApartmentState.STA);
		ui.Start();
		Assert.True(shown.WaitOne(60000), "the host did not come up");
		Host = host;
		WaitFor(() => Configuration.Instance.Joystick != null && Configuration.Instance.Calibration.Calibrated);
	}

	public static Controller Robot { get { return TpuWindowBaseRobot.GetController(); } }
	public static Jogging Settings { get { return Robot.Motion.Jogging; } }
	public static MechanicalUnit Unit(string name) { return Robot.Motion.GetMechanicalUnit(name); }
	public static HW.Hardware Hardware { get { return (HW.Hardware) Host.Hardware; } }
	public static HW.Joystick.Joystick Joystick { get { return Hardware.Joystick; } }
	public static Mode ModeOf(string id) { return Configuration.Instance.AllModes.Find(m => m.ID == id); }

	public static T Ui<T>(Func<T> func) { return (T) Host.Invoke(func); }
	public static void Ui(Action action) { Host.Invoke(action); }

	/// <summary>A worker-thread job that runs the action.</summary>
	class Job : DRAVEVIO.Robotics.Paint.Threading.WorkerThread.JobBase
	{
		readonly Action _action;
		public Job(Action action) { _action = action; }
		public override void Main() { _action(); }
	}

	/// <summary>Holds the worker thread, so jobs queued now wait, until the event given back is set.</summary>
	public static ManualResetEvent HoldWorker()
	{
		ManualResetEvent go = new ManualResetEvent(false);
		Host.WorkerThread.AddJob(new Job(() => go.WaitOne(10000)));
		return go;
	}

	/// <summary>The objects whose handlers the event's field holds.</summary>
	public static object[] Targets(object owner, string name)
	{
		Delegate handlers = Field<Delegate>(owner, name);
		return handlers == null ? new object[0] : Array.ConvertAll(handlers.GetInvocationList(), h => h.Target);
	}

	/// <summary>Waits until the jobs queued so far and what they posted to the UI thread have run.</summary>
	public static void Settle()
	{
		ManualResetEvent done = new ManualResetEvent(false);
		Host.WorkerThread.AddJob(new Job(() => done.Set()));
		Assert.True(done.WaitOne(10000));
		Ui(() => { });
	}

	public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
	{
		DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
		while (!(Host == null ? condition() : Ui(condition)))
		{
			Assert.True(DateTime.Now < end, "condition not met in time");
			Thread.Sleep(20);
		}
	}

	/// <summary>The condition holds all through the time given.</summary>
	public static void Holds(Func<bool> condition, int milliseconds = 1200)
	{
		DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
		while (DateTime.Now < end)
		{
			Assert.True(Ui(condition));
			Thread.Sleep(50);
		}
	}

	public static T Field<T>(object owner, string name)
	{
		for (Type type = owner.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (field != null) return (T) field.GetValue(owner);
		}
		throw new MissingFieldException(name);
	}

	public static TpuListBox List(object owner, string name) { return Field<TpuListBox>(owner, name); }

	public static List<string> Entries(TpuListBox list)
	{
		return Ui(() =>
		{
			List<string> entries = new List<string>();
			foreach (TpuListBox.TpuListBoxItem item in list.Items) entries.Add(item.Text);
			return entries;
		});
	}

	/// <summary>The user picks the entry with this text.</summary>
	public static void Pick(TpuListBox list, string text)
	{
		Ui(() =>
		{
			ComboBox combo = (ComboBox) list.Controls[0];
			combo.SelectedIndex = Entries(list).IndexOf(text);
			typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo, new object[] { EventArgs.Empty });
		});
	}

	public static void Key(Keys key, bool down) { Ui(() => Host.HandleKey(key, down)); }

	/// <summary>The user presses the button of the top popup that has this text.</summary>
	public static void Answer(string text)
	{
		Ui(() => { foreach (Control c in Host.ActiveScreen.TpuGetActivePopupWindow().Controls) if (c is Button && c.Text == text) ((Button) c).PerformClick(); });
	}

	public static void Shortcut(string id) { Ui(() => Host.ActiveScreen.Menu.GetItem(id).PerformClick()); }

	public static TpuPopupBase Popup { get { return Ui(() => Host.ActiveScreen.TpuGetActivePopupWindow()); } }

	public static T Find<T>(Control parent) where T : Control
	{
		foreach (Control child in parent.Controls)
		{
			T found = child as T ?? Find<T>(child);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// Back to the start: the jogging window alone, ManualReduced, ROB_1 in Axis1-3, the stored
	/// calibration, the joystick at rest with its switch off and no key held.
	/// </summary>
	public static TpuWndJogging Reset()
	{
		if (Joystick.SwitchPressed) Joystick.SwitchPressed = false;
		foreach (Keys key in new[] { Keys.Up, Keys.Down, Keys.F1, Keys.F2 }) Key(key, false);
		while (Popup != null) Key(Keys.Escape, true);
		if (Ui(() => Host.ActiveScreen is TpuWndCalibrateJoystick)) Shortcut("Abort");
		Robot.Mode = ControllerMode.ManualReduced;
		if (Directory.Exists(CalibrationFile)) Directory.Delete(CalibrationFile);
		File.WriteAllText(CalibrationFile, Calibration);
		Configuration.Instance.Calibration.SetCalibrationData(Calibration);
		Joystick.Position = (int[]) Rest.Clone();
		Settings.MechanicalUnit = "ROB_1";
		TpuWndJogging window = Ui(() => (TpuWndJogging) Host.ActiveScreen);
		WaitFor(() => List(window, "lbModes").Items.Count == 4);
		Settle();
		Unit("ROB_1").CoordinateSystem = CoordinateSystem.World;
		Unit("ROB_1").Tool = "tool0";
		Unit("ROB_1").Workobject = "wobj0";
		Configuration.Instance.JogMode = ModeOf("Axis1-3");
		WaitFor(() => List(window, "lbModes").SelectedText == "Axis 1 - 3");
		return window;
	}
}
