/*
 * Checks that after Reset the jogging window lists ROB_1 and STN_1 and the host's info label shows
 * the controller name.
 */
using DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging;
using System.Windows.Forms;
using Xunit;
using static Pendant;

public class HostTests
{
	[Fact]
	public void StartShowsJoggingWindowWithActivatedUnitsAndControllerName()
	{
		TpuWndJogging window = Reset();
		Assert.Equal(new[] { "ROB_1", "STN_1" }, Entries(List(window, "lbUnits")));
		Assert.Equal("PaintSystem(Controller1)", Ui(() => Field<Label>(Host, "_info").Text));
	}
}
