/*
 * Tests of the joystick calibration screen, run on the shared Pendant host after each Reset. A
 * test deletes the stored calibration file and changes the controller state, which brings the
 * screen up. It then holds joystick readings until the screen's bars show them, presses the Next
 * or Abort shortcuts and answers the popups. Last, it checks the text shown, the calibration the
 * configuration keeps, the file written and the jog command sent with the new calibration. One
 * test checks the jog mode indicator against the controller mode.
 */
using System.IO;
using System.Linq;
using DRAVEVIO.Robotics.Paint.Controller.IRC5;
using Calibration = DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick.Calibration;
using CalibrationMode = DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick.CalibrationMode;
using DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging;
using Xunit;
using static Pendant;

public class CalibrationTests
{
	/// <summary>
	/// A getter, so each use reads whatever calibration Configuration.Instance holds at that
	/// moment, before and after the screen replaces it.
	/// </summary>
	static Calibration Kept { get { return Configuration.Instance.Calibration; } }

	/// <summary>With no stored calibration, a state change brings the calibration screen.</summary>
	static TpuWndCalibrateJoystick Open()
	{
		// File.Delete does not throw when the file is already gone. It runs before the state
		// change, so the change finds no stored calibration.
		File.Delete(CalibrationFile);
		Robot.State = ControllerState.MotorsOff;
		WaitFor(() => Host.ActiveScreen is TpuWndCalibrateJoystick);
		return Ui(() => (TpuWndCalibrateJoystick) Host.ActiveScreen);
	}

	/// <summary>
	/// The viewer is a private field, read by reflection through the base types, and its text is
	/// read on the host's UI thread.
	/// </summary>
	static string Text(TpuWndCalibrateJoystick screen) { return Ui(() => Field<DRAVEVIO.Robotics.Paint.TPU.Controls.TpuHtmlViewer>(screen, "tpuHtmlViewer1").Html); }

	/// <summary>The joystick is held here until the jogging thread has fed the reading to the bars.</summary>
	static void Hold(TpuWndCalibrateJoystick screen, params int[] position)
	{
		Joystick.Position = position;
		// The bars hold the readings in reverse, so holding 1000, 1010, 1020, 1030 ends the wait
		// once m_Values is 1030, 1020, 1010, 1000. A null array counts as empty, because
		// SequenceEqual would throw on it before the bars have any values.
		WaitFor(() => position.Reverse().SequenceEqual(Field<int[]>(Field<Equalizer>(screen, "equalizer"), "m_Values") ?? new int[0]));
	}

	[Fact]
	public void IndicatorShowsTheJogModeIconInAutoAndManualReducedOnly()
	{
		Reset();
		TpuCtrlJogMode indicator = Ui(() => Find<TpuCtrlJogMode>(Host));
		// Image has no == overload, so the indicator must show the very image object of the
		// Axis1-3 mode that Reset selected.
		WaitFor(() => indicator.Image == ModeOf("Axis1-3").Image);
		Configuration.Instance.JogMode = ModeOf("Linear");
		WaitFor(() => indicator.Image == ModeOf("Linear").Image);
		Robot.Mode = ControllerMode.Manual;
		// In Manual the icon is cleared. Back in Auto, the Linear icon returns, so the mode chosen
		// before is kept across the mode change.
		WaitFor(() => indicator.Image == null);
		Robot.Mode = ControllerMode.Auto;
		WaitFor(() => indicator.Image == ModeOf("Linear").Image);
	}

	[Fact]
	public void StateChangeShowsCalibrationScreenOnlyWithoutStoredCalibration()
	{
		TpuWndJogging window = Reset();
		Robot.State = ControllerState.MotorsOff;
		// Reset has just written the calibration file, so this state change must leave the jogging
		// window active for the whole 600 ms.
		Holds(() => Host.ActiveScreen == window, 600);
		TpuWndCalibrateJoystick screen = Open();
		// While the calibration screen is up, the jogging window has emptied its unit list and no
		// longer subscribes to ROB_1's CoordinateSystemChanged.
		Assert.Equal(0, Ui(() => List(window, "lbUnits").Items.Count));
		Assert.DoesNotContain(window, Targets(Unit("ROB_1"), "CoordinateSystemChanged"));
		Shortcut("Next");
		Robot.State = ControllerState.MotorsOff;
		// After Next, a further state change while the screen is up must leave the calibration in
		// its ZeroPoint step for 600 ms.
		Holds(() => Kept.Mode == CalibrationMode.ZeroPoint, 600);
	}

	[Fact]
	public void CalibrationIsTakenFromTheStickSavedAndUsedForJogging()
	{
		Reset();
		TpuWndCalibrateJoystick screen = Open();
		Assert.Equal("Move both joysticks to their limits in every direction, then press Next.", Text(screen));
		Assert.False(Kept.Calibrated);
		// These two holds give each axis a low and a high reading, 1000 to 3000 for the first
		// axis, before Next ends the limit step.
		Hold(screen, 1000, 1010, 1020, 1030);
		Hold(screen, 3000, 3010, 3020, 3030);
		Shortcut("Next");
		Assert.StartsWith("Let go", Text(screen));
		// These readings are taken as the centres: 2000, 2010, 2020 and 2030.
		Hold(screen, 2000, 2010, 2020, 2030);
		Shortcut("Next");
		Assert.StartsWith("Calibration finished", Text(screen));
		Directory.CreateDirectory(CalibrationFile); // the file cannot be written: the screen stays
		Shortcut("Next");
		Answer("Yes");
		Assert.Same(screen, Ui(() => Host.ActiveScreen));
		// With the directory gone, the same Next and Yes save the file and return to jogging. The
		// file's text must equal the kept data for JOY-4A.
		Directory.Delete(CalibrationFile);
		Shortcut("Next");
		Answer("Yes");
		WaitFor(() => Host.ActiveScreen is TpuWndJogging);
		Assert.Equal(Kept.GetCalibrationData("JOY-4A"), File.ReadAllText(CalibrationFile));

		WaitFor(() => Configuration.Instance.JogMode.ID == "Axis1-3");
		// Against the new calibration, 3000 is the first axis at its limit and the other readings
		// sit at their centres. Axis1-3 therefore sends 2048 on the second entry and 0 on all
		// others.
		Joystick.Position = new[] { 3000, 2010, 2020, 2030 };
		Joystick.SwitchPressed = true;
		WaitFor(() => Settings.JogCommand.SequenceEqual(new[] { 0, 2048, 0, 0, 0, 0 }));
	}

	[Fact]
	public void AbortAndNoPutTheKeptCalibrationBackAndCancelStays()
	{
		Reset();
		Open();
		Shortcut("Abort");
		WaitFor(() => Host.ActiveScreen is TpuWndJogging);
		// Abort puts back the calibration that Reset set.
		Assert.Equal(Pendant.Calibration, Kept.GetCalibrationData("JOY-4A"));

		TpuWndCalibrateJoystick screen = Open();
		// Opening the screen replaces the kept calibration, so the test waits for that before
		// stepping.
		WaitFor(() => Kept.GetCalibrationData("JOY-4A") != Pendant.Calibration);
		Shortcut("Next");
		Shortcut("Next");
		// The third Next reaches the save question. Cancel closes the question and leaves the
		// screen active.
		Shortcut("Next");
		Answer("Cancel");
		Assert.Null(Popup);
		Assert.Same(screen, Ui(() => Host.ActiveScreen));
		Shortcut("Next");
		Answer("No");
		WaitFor(() => Host.ActiveScreen is TpuWndJogging);
		// No leaves without saving. The earlier calibration comes back, and the file deleted by
		// Open stays absent.
		Assert.Equal(Pendant.Calibration, Kept.GetCalibrationData("JOY-4A"));
		Assert.False(File.Exists(CalibrationFile));
	}
}
