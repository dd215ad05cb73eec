// The start: does the host's part (the controller with its units, the pendant hardware, the host
// window with its configuration, which loads the jogging plug-ins) and runs.
namespace Example
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using DRAVEVIO.Robotics.Paint.Controller.IRC5;
	using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
	using DRAVEVIO.Robotics.Paint.IO.FileServices;
	using DRAVEVIO.Robotics.Paint.TPU;
	using DRAVEVIO.Robotics.Paint.TPU.Hardware;
	using DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick;

	public static class Program
	{
		const string PlugIn = "DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging";

		public const string HostConfiguration =
			"<Tpu>" +
			"<PlugIn Class='" + PlugIn + ".ThreadJogging' Assembly='" + PlugIn + "'/>" +
			"<PlugIn Class='" + PlugIn + ".TpuCtrlJogMode' Assembly='" + PlugIn + "'/>" +
			"<KeyboardHookup Class='" + PlugIn + ".TpuKeyboardHookUpJogging' Assembly='" + PlugIn + "'/>" +
			"<Window Class='" + PlugIn + ".TpuWndJogging' Assembly='" + PlugIn + "' Start='true'><Shortcut ID='Align'/></Window>" +
			"<Window Class='" + PlugIn + ".TpuWndCalibrateJoystick' Assembly='" + PlugIn + "'><Shortcut ID='Next'/><Shortcut ID='Abort'/></Window>" +
			"</Tpu>";

		[STAThread]
		static void Main()
		{
			Application.Run(CreateHost(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Persistent")));
		}

		/// <summary>Builds the controller, the hardware and the host, whose persistent files lie in the folder.</summary>
		public static TpuHost CreateHost(string persistentFolder)
		{
			Controller controller = new Controller("PaintSystem", "Controller1");
			controller.Motion.AddMechanicalUnit(new MechanicalUnit("ROB_1", UnitType.Manipulator, 6, "T_ROB1", true, "tool0", "wobj0"));
			controller.Motion.AddMechanicalUnit(new MechanicalUnit("STN_1", UnitType.Positioner, 2, "T_ROB1", true, "tool0", "wobj0"));
			controller.Motion.AddMechanicalUnit(new MechanicalUnit("TRACK_1", UnitType.External, 1, "T_ROB1", false, "tool0", "wobj0"));
			controller.Rapid.GetTask("T_ROB1").AddVariable("tooldata", "tool0");
			controller.Rapid.GetTask("T_ROB1").AddVariable("tooldata", "tPaintGun");
			controller.Rapid.GetTask("T_ROB1").AddVariable("wobjdata", "wobj0");
			controller.Rapid.GetTask("T_ROB1").AddVariable("wobjdata", "wobjCarBody");
			controller.Motion.Jogging.MechanicalUnit = "ROB_1";

			// A 4-axis joystick at rest: raw 12-bit readings in the middle of their range.
			Joystick joystick = new Joystick("JOY-4A", new[] { 2048, 2048, 2048, 2048 });
			Hardware hardware = new Hardware(joystick, new Keyboard(), new FileServices(persistentFolder));

			TpuHost host = new TpuHost(controller, hardware, HostConfiguration);
			// Coming up, the controller reports its mode and then a state change.
			host.Shown += (sender, e) =>
			{
				controller.Mode = ControllerMode.ManualReduced;
				controller.State = ControllerState.MotorsOff;
			};
			return host;
		}
	}
}
