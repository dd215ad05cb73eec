/*
 * Tests of the pendant keys: Pendant.Key hands keys to the host's HandleKey, which maps them to
 * pendant keys, presses them on the keyboard and offers each press to the keyboard hookups.
 * Holding one arrow key and pressing the other steps the jog mode, and T7 opens and closes the
 * jogging popup. Two of the tests also hold the worker thread so the popup is closed before its
 * data has arrived.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Paint.Controller.IRC5;
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
using DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging;
using Xunit;
using static Pendant;

public class KeyboardTests
{
	/// <summary>Holds one arrow key and presses the other: Down pressed steps forward, Up back.</summary>
	static void Step(bool forward)
	{
		// The keys are let go in reverse order, so both arrow keys end released.
		Keys held = forward ? Keys.Up : Keys.Down, pressed = forward ? Keys.Down : Keys.Up;
		Key(held, true);
		Key(pressed, true);
		Key(pressed, false);
		Key(held, false);
	}

	static void WaitForMode(string id, CoordinateSystem frame)
	{
		// The mode and ROB_1's frame must match together, since Reorient also changes the frame.
		WaitFor(() => Configuration.Instance.JogMode.ID == id && Unit("ROB_1").CoordinateSystem == frame);
	}

	[Fact]
	public void BothArrowKeysStepToTheNextJogModeEverywhere()
	{
		TpuWndJogging window = Reset();
		Step(true);
		WaitFor(() => Configuration.Instance.JogMode.ID == "Axis4-6" && List(window, "lbModes").SelectedText == "Axis 4 - 6");
		// Stepping the mode must not take the motion master.
		Assert.False(Robot.Motion.IsMaster);
	}

	[Fact]
	public void StepsWrapBothWaysAndReorientSwapsToToolFrameAndBack()
	{
		Reset();
		Configuration.Instance.JogMode = ModeOf("Linear");
		Step(true);
		// The modes run Axis1-3, Axis4-6, Linear, Reorient. Forward from Linear reaches Reorient
		// in the Tool frame, and forward again wraps to Axis1-3 with World back.
		WaitForMode("Reorient", CoordinateSystem.Tool);
		Step(true);
		WaitForMode("Axis1-3", CoordinateSystem.World);
		Step(false);
		WaitForMode("Reorient", CoordinateSystem.Tool);
		Step(false);
		WaitForMode("Linear", CoordinateSystem.World);
	}

	[Fact]
	public void ArrowKeysAreNotHandledInManualMode()
	{
		Reset();
		Robot.Mode = ControllerMode.Manual;
		Step(true);
		// Waits for queued jobs and their posts to the UI thread, so a late mode change would show
		// before the check.
		Settle();
		Assert.Equal("Axis1-3", Configuration.Instance.JogMode.ID);
	}

	[Fact]
	public void T7OpensTheJoggingPopupWhichWritesPicksAndT7ClosesIt()
	{
		Reset();
		Key(Keys.F7, true);
		Key(Keys.F7, false);
		TpuPopupJogging popup = TpuPopupJogging.Instance;
		Assert.Same(popup, Popup);
		string[] lists = { "lbUnits", "lbModes", "lbFrames", "lbTools", "lbWObjs" };
		// The lists are filled by the popup's data job, so the test waits for them.
		WaitFor(() => List(popup, "lbWObjs").Items.Count == 2 && List(popup, "lbModes").Items.Count == 4);
		Settle();
		Assert.Equal(new[] { "ROB_1", "Axis 1 - 3", "World", "tool0", "wobj0" }, Ui(() => lists.Select(n => List(popup, n).SelectedText).ToArray()));
		Pick(List(popup, "lbTools"), "tPaintGun");
		Assert.Equal("tPaintGun", Unit("ROB_1").Tool);
		Pick(List(popup, "lbModes"), "Linear");
		Assert.Equal(JoggingMode.Linear, Unit("ROB_1").JoggingMode);

		Key(Keys.F7, true);
		Key(Keys.F7, false);
		Assert.Null(Popup);
		// Closing empties and disables all five lists and drops the popup's handler on ROB_1.
		Assert.True(Ui(() => lists.All(n => List(popup, n).Items.Count == 0 && !List(popup, n).Enabled)));
		Assert.DoesNotContain(popup, Targets(Unit("ROB_1"), "CoordinateSystemChanged"));
	}

	[Fact]
	public void JoggingPopupClosedBeforeItsDataCameListensOnceWhenOpenedAgain()
	{
		Reset();
		TpuPopupJogging popup = TpuPopupJogging.Instance;
		ManualResetEvent go = HoldWorker();
		Key(Keys.F7, true);
		// The worker is held, so the popup's data job waits. The second press closes the popup
		// before its data has arrived.
		Key(Keys.F7, true);
		Assert.Null(Popup);
		go.Set();
		Settle();
		// Once the held job runs, the closed popup must neither subscribe to the unit change nor
		// fill its lists.
		Assert.DoesNotContain(popup, Targets(Configuration.Instance, "_unitChanged"));
		Assert.Equal(0, Ui(() => List(popup, "lbWObjs").Items.Count));

		Key(Keys.F7, true);
		WaitFor(() => List(popup, "lbWObjs").Items.Count == 2);
		Settle();
		// Opened again, it subscribes exactly once.
		Assert.Single(Targets(Configuration.Instance, "_unitChanged"), popup);
	}
}
