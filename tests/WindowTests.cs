/*
 * Tests of the jogging window and the align popup on the shared Pendant host. After Reset they
 * read private lists and labels by reflection on the UI thread and make picks as a user would
 * through Pendant.Pick. They then check that each pick is written to the controller unit and that
 * changes made on the controller come back into the lists.
 */
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
using DRAVEVIO.Robotics.Paint.TPU.Controls;
using DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Pendant;

public class WindowTests
{
	/// <summary>
	/// Reads a private label's text on the UI thread.
	/// </summary>
	static string Label(object owner, string name) { return Ui(() => Field<TpuLabel>(owner, name).Text); }

	[Fact]
	public void JoggingWindowShowsTheUnitAndWritesPicksToTheController()
	{
		TpuWndJogging window = Reset();
		Assert.True(Ui(() => window.Enabled));
		Assert.Equal(new[] { "Axis 1 - 3", "Axis 4 - 6", "Linear", "Reorient" }, Entries(List(window, "lbModes")));
		Assert.Equal(new[] { "World", "Base", "Tool", "WorkObject" }, Entries(List(window, "lbFrames")));
		Assert.Equal(new[] { "tool0", "tPaintGun" }, Entries(List(window, "lbTools")));
		Assert.Equal(new[] { "wobj0", "wobjCarBody" }, Entries(List(window, "lbWObjs")));
		Assert.Equal(new[] { "None", "Small", "Medium", "Large" }, Entries(List(window, "lbSteps")));
		Assert.Equal(new[] { "ROB_1", "World", "tool0", "wobj0", Settings.IncrementalSize.ToString() },
			Ui(() => new[] { "lbUnits", "lbFrames", "lbTools", "lbWObjs", "lbSteps" }.Select(n => List(window, n).SelectedText).ToArray()));
		// Under Axis1-3, joystick 1 up drives axis 2, joystick 1 left axis 1 and joystick 2 up
		// axis 3; joystick 2 left drives nothing.
		Assert.Equal(new[] { "2", "1", "3", "-" }, new[] { "lblJoystick1Up", "lblJoystick1Left", "lblJoystick2Up", "lblJoystick2Left" }.Select(n => Label(window, n)));

		Pick(List(window, "lbModes"), "Linear");
		Assert.Equal(JoggingMode.Linear, Unit("ROB_1").JoggingMode);
		Assert.Equal("Linear", Configuration.Instance.JogMode.ID);
		// Linear relabels joystick 1 up as X.
		Assert.Equal("X", Label(window, "lblJoystick1Up"));
		Pick(List(window, "lbFrames"), "Base");
		Assert.Equal(CoordinateSystem.Base, Unit("ROB_1").CoordinateSystem);
		Pick(List(window, "lbTools"), "tPaintGun");
		Assert.Equal("tPaintGun", Unit("ROB_1").Tool);
		Pick(List(window, "lbWObjs"), "wobjCarBody");
		Assert.Equal("wobjCarBody", Unit("ROB_1").Workobject);
		Pick(List(window, "lbSteps"), "Large");
		Assert.Equal(IncrementalSize.Large, Settings.IncrementalSize);

		Unit("ROB_1").CoordinateSystem = CoordinateSystem.Tool;
		Settings.IncrementalSize = IncrementalSize.Small;
		// Changes made on the controller reach the window's selections without a pick.
		WaitFor(() => List(window, "lbFrames").SelectedText == "Tool" && List(window, "lbSteps").SelectedText == "Small");

		Pick(List(window, "lbUnits"), "STN_1");
		Assert.Equal("STN_1", Settings.MechanicalUnit);
		// Switching to STN_1 leaves only the two axis modes.
		WaitFor(() => List(window, "lbModes").Items.Count == 2);
	}

	[Fact]
	public void UnitTypeDecidesTheListsAndAlign()
	{
		TpuWndJogging window = Reset();
		// Reads the shortcut state; it is called through Ui or inside WaitFor, so it runs on the
		// UI thread.
		System.Func<bool> align = () => window.Menu.GetItem("Align").Enabled;
		Assert.False(Ui(align));
		Settings.MechanicalUnit = "STN_1";
		WaitFor(() => align() && List(window, "lbModes").Items.Count == 2);
		// Lets STN_1's data jobs finish before the next unit change.
		Settle();
		Settings.MechanicalUnit = "TRACK_1";
		// TRACK_1 disables Align and empties and disables the frame, mode, tool and work object
		// lists.
		WaitFor(() => !align() && new[] { "lbFrames", "lbModes", "lbTools", "lbWObjs" }.All(n => List(window, n).Items.Count == 0 && !List(window, n).Enabled));
	}

	[Fact]
	public void AlignPopupReorientsThePositionerUntilFinished()
	{
		TpuWndJogging window = Reset();
		Settings.MechanicalUnit = "STN_1";
		Unit("STN_1").CoordinateSystem = CoordinateSystem.Base;
		WaitFor(() => window.Menu.GetItem("Align").Enabled);
		Shortcut("Align");
		TpuPopupAlign popup = (TpuPopupAlign) Popup;
		WaitFor(() => Label(popup, "lblCurrentTool") == "Current tool: tool0");
		Assert.Equal("Base", Ui(() => List(popup, "lbFrames").SelectedText));
		// Opening the popup puts STN_1 into Reorient and shows its current frame.
		Assert.Equal(JoggingMode.Reorient, Unit("STN_1").JoggingMode);
		Pick(List(popup, "lbFrames"), "WorkObject");
		Assert.Equal(CoordinateSystem.WorkObject, Unit("STN_1").CoordinateSystem);
		Key(Keys.Escape, true);
		Assert.Null(Popup);
		// Escape finishes the top popup, which puts STN_1 back to axis-by-axis.
		Assert.Equal(JoggingMode.AxisByAxis, Unit("STN_1").JoggingMode);
	}
}
