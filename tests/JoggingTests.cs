/*
 * Tests of joystick jogging on the shared Pendant host. Each test resets the host, sets joystick
 * readings and the enabling switch on the hardware, then polls, through WaitFor or Holds, the jog
 * command and mastership the controller's Jogging settings record. Polling is needed because the
 * jogging thread picks up readings on its own. A few tests call the Mode and Configuration objects
 * directly, or start the jogging plug-in against the host to check how the stored calibration file
 * is read.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Paint.Controller.IRC5;
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
using DRAVEVIO.Robotics.Paint.TPU;
using DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging;
using Xunit;
using static Pendant;

public class JoggingTests
{
	/// <summary>
	/// The command expected when nothing moves: all six entries zero.
	/// </summary>
	static readonly int[] Zero = new int[6];
	// Axis1-3 maps joystick 1 up to axis 2 and joystick 1 left to axis 1; full deflection is 2048,
	// half of it 25 % of that through the response curve.
	static readonly int[] Deflected = { 4096, 1024, 2048, 2048 };
	/// <summary>
	/// With Pendant's calibration (0 to 4096, centre 2048), 4096 on the first reading is full
	/// deflection and gives 2048 on axis 2. The second reading, 1024, is half way and gives 512
	/// with its sign turned on axis 1. The centred last two give 0.
	/// </summary>
	static readonly int[] DeflectedVector = { -512, 2048, 0, 0, 0, 0 };

	/// <summary>
	/// Compares the last command the controller's Jogging settings hold, entry by entry.
	/// </summary>
	static bool Sent(int[] vector) { return Settings.JogCommand.SequenceEqual(vector); }

	[Fact]
	public void DeflectedJoystickWithSwitchHeldJogsAndSwitchOffStops()
	{
		Reset();
		Joystick.Position = Deflected;
		Joystick.SwitchPressed = true;
		// The wait needs both the vector and mastership, so jogging also takes the motion master.
		WaitFor(() => Sent(DeflectedVector) && Robot.Motion.IsMaster);
		Joystick.SwitchPressed = false;
		// Letting go of the switch must send zeros and give mastership back.
		WaitFor(() => Sent(Zero) && !Robot.Motion.IsMaster);
	}

	[Fact]
	public void ModeMapsAxesInvertsNegativeEntriesAndNeedsEveryMappedAxis()
	{
		int[] vector = new int[6];
		ModeOf("Linear").UpdateJoggingVector(ref vector, new[] { 100, 200, 300, 400 });
		// Linear copies readings 1 and 3 to entries 1 and 3 and negates reading 2; the fourth
		// reading is not used.
		Assert.Equal(new[] { 100, -200, 300, 0, 0, 0 }, vector);
		ModeOf("Axis4-6").UpdateJoggingVector(ref vector, new[] { 100, 200, 300 });
		// Axis4-6 puts reading 2 on entry 4, reading 1 on entry 5 and reading 3 on entry 6. The
		// first three entries, left by the Linear call, come back as zero, so each call rewrites
		// the whole vector.
		Assert.Equal(new[] { 0, 0, 0, 200, 100, 300 }, vector);
		// Linear with only two readings must throw exactly Exception, since Assert.Throws does not
		// accept derived types.
		Assert.Throws<Exception>(() => ModeOf("Linear").UpdateJoggingVector(ref vector, new[] { 100, 200 }));
	}

	[Fact]
	public void LinearAndReorientOnlyForUnitsWithEnoughAxes()
	{
		Reset();
		Assert.Equal(new[] { "Axis1-3", "Axis4-6", "Linear", "Reorient" }, Configuration.Instance.JogModes.Select(m => m.ID));
		Settings.MechanicalUnit = "STN_1";
		WaitFor(() => Configuration.Instance.Unit.Name == "STN_1");
		// STN_1 offers only the two axis modes, while ROB_1 above also offers Linear and Reorient.
		Assert.Equal(new[] { "Axis1-3", "Axis4-6" }, Configuration.Instance.JogModes.Select(m => m.ID));
	}

	[Fact]
	public void ModeIsRememberedPerUnitAndPositionerKeepsItsMode()
	{
		Reset();
		Configuration.Instance.JogMode = ModeOf("Linear");
		// Choosing a mode in Configuration writes it to the controller unit at once, with no wait.
		Assert.Equal(JoggingMode.Linear, Unit("ROB_1").JoggingMode);
		Settings.MechanicalUnit = "STN_1";
		WaitFor(() => Configuration.Instance.Unit.Name == "STN_1");
		Mode positionerMode = Configuration.Instance.JogMode;
		Assert.Equal(JoggingMode.AxisByAxis, positionerMode.JoggingMode);
		Configuration.Instance.JogMode = ModeOf(positionerMode.ID == "Axis1-3" ? "Axis4-6" : "Axis1-3");
		// STN_1 stays axis-by-axis. Setting the other axis mode is not taken, and the very same
		// Mode object stays selected.
		Assert.Same(positionerMode, Configuration.Instance.JogMode);
		Settings.MechanicalUnit = "ROB_1";
		WaitFor(() => Configuration.Instance.Unit.Name == "ROB_1");
		// Back on ROB_1, the Linear choice made before the switch returns.
		Assert.Equal("Linear", Configuration.Instance.JogMode.ID);
	}

	[Fact]
	public void ControllerChangesReachSubscribersWhoGetTheCurrentValueAtOnce()
	{
		Reset();
		string unit = null;
		Mode mode = null;
		int modeCalls = 0;
		DRAVEVIO.Robotics.Paint.Handler<Configuration, MechanicalUnit> onUnit = (s, u) => unit = u.Name;
		DRAVEVIO.Robotics.Paint.Handler<Configuration, Mode> onMode = (s, m) => { mode = m; modeCalls++; };
		Configuration.Instance.UnitChanged += onUnit;
		Configuration.Instance.JoggingModeChanged += onMode;
		try
		{
			// Both values are set before any change, so adding a handler calls it at once with the
			// current unit and mode.
			Assert.Equal("ROB_1", unit);
			Assert.Equal("Axis1-3", mode.ID);
			Settings.MechanicalUnit = "STN_1";
			// Checked without waiting, so the handler has run by the time the controller's setter
			// returns.
			Assert.Equal("STN_1", unit);
			modeCalls = 0;
			Unit("STN_1").JoggingMode = JoggingMode.AxisByAxis;
			// Exactly one call for one mode change, after the count is cleared from the calls made
			// before.
			Assert.Equal(1, modeCalls);
		}
		finally
		{
			// Configuration is shared by all tests, so the handlers are removed even when an
			// assertion fails.
			Configuration.Instance.UnitChanged -= onUnit;
			Configuration.Instance.JoggingModeChanged -= onMode;
		}
	}

	[Fact]
	public void RejectedCommandTakesNewChangeCountAndNextPollGoesThrough()
	{
		Reset();
		Joystick.Position = Deflected;
		Joystick.SwitchPressed = true;
		WaitFor(() => Sent(DeflectedVector));
		int count = Settings.ChangeCount;
		// The other size is chosen whatever the current one is, so ChangeCount is sure to move.
		Settings.IncrementalSize = IncrementalSize.Small == Settings.IncrementalSize ? IncrementalSize.Large : IncrementalSize.Small;
		Assert.NotEqual(count, Settings.ChangeCount);
		Joystick.Position = new[] { 2048, 2048, 4096, 2048 };
		// Only the third reading is at full deflection, giving 2048 on entry 3. The command must
		// still reach the controller after the change count moved.
		WaitFor(() => Sent(new[] { 0, 0, 2048, 0, 0, 0 }));
	}

	[Fact]
	public void NothingIsSentInSimulateWithArmKeyHeldOrUncalibrated()
	{
		Reset();
		Joystick.Position = Deflected;
		Joystick.SwitchPressed = true;
		WaitFor(() => Sent(DeflectedVector) && Robot.Motion.IsMaster);
		Robot.Mode = ControllerMode.ManualReduced | ControllerMode.Simulate;
		// Adding Simulate drops mastership at once.
		Assert.False(Robot.Motion.IsMaster);
		Joystick.Position = (int[]) Rest.Clone();
		// The stick is back at rest, yet the last command must stay the deflected one for 1200 ms,
		// so nothing new is sent.
		Holds(() => Sent(DeflectedVector));

		Reset();
		// F1 stands for the Leftarm pendant key in the host's key map. While it is held, the
		// deflected joystick must only give zeros. The next Reset releases it.
		Key(Keys.F1, true);
		Joystick.Position = Deflected;
		Joystick.SwitchPressed = true;
		Holds(() => Sent(Zero));

		Reset();
		// With the calibration data reset, the same deflection must also give only zeros.
		Configuration.Instance.Calibration.ResetCalibrationData();
		Joystick.Position = Deflected;
		Joystick.SwitchPressed = true;
		Holds(() => Sent(Zero));
	}

	[Fact]
	public void StoredCalibrationIsAppliedAtStartAndUnreadableOneDeleted()
	{
		Reset();
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		// A synchronized writer, because the plug-in's threads write to it while the test reads
		// it.
		Console.SetError(TextWriter.Synchronized(log));
		Robot.State = ControllerState.CtrlOpMode; // so that the extra plug-ins start no thread
		try
		{
			// Differs from the calibration Reset set only in the centre, so the wait below proves
			// the file was read.
			string stored = Pendant.Calibration.Replace("Centre=\"2048\"", "Centre=\"2000\"");
			File.WriteAllText(CalibrationFile, stored);
			((ITpuPlugIn) new ThreadJogging()).Initialize(Host);
			WaitFor(() => Configuration.Instance.Calibration.GetCalibrationData("JOY-4A") == stored);

			// Cut-off XML, which cannot be parsed.
			File.WriteAllText(CalibrationFile, "<JoystickCalibration><Axis Min=");
			((ITpuPlugIn) new ThreadJogging()).Initialize(Host);
			WaitFor(() => !File.Exists(CalibrationFile) && log.ToString().Contains("XmlException"));
			// The unreadable file is deleted and logged, and the calibration read before is kept.
			Assert.Equal(stored, Configuration.Instance.Calibration.GetCalibrationData("JOY-4A"));
			// Three pieces mean the message was logged twice, once for each plug-in started here.
			WaitFor(() => log.ToString().Split(new[] { "Starting jogging thread" }, StringSplitOptions.None).Length == 3);
			Thread.Sleep(300);
		}
		finally
		{
			Console.SetError(error);
			// Restores the file and state the other tests expect, even after a failure.
			File.WriteAllText(CalibrationFile, Pendant.Calibration);
			Robot.State = ControllerState.MotorsOff;
		}
	}
}
