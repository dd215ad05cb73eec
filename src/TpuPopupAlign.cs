using System;

using DRAVEVIO.Robotics.Paint;
using DRAVEVIO.Robotics.Paint.TPU;
using DRAVEVIO.Robotics.Paint.TPU.Controls;
using DRAVEVIO.Robotics.Paint.Logging;
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;

namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	/// <summary>
	/// Popup dialog for aligning a unit.
	/// </summary>
	public partial class TpuPopupAlign : TpuPopupBaseRobot
	{
		#region Private Fields

		private JoggingMode _joggingMode;
		private MechanicalUnit _unit;

		#endregion

		#region Public Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public TpuPopupAlign()
		{
			InitializeComponent();
			// Called in the constructor, so the list shows the unit's frame at creation time, not
			// at each activation.
			FillFrames();
		}

		#endregion // Public Constructor
		#region Event handling

		/// <summary>
		/// Handles the OnEnter event for the done butoon. Finishes the popup.
		/// </summary>
		/// <param name="sender">TpuButton sender of event.</param>
		/// <param name="value">KeyEventArgs instance.</param>
		private void btnDone_OnEnter(TpuButton sender, TpuKeyEventArgs value)
		{
			this.TpuFinishPopup();
		}

		/// <summary>
		/// Overriden from base class
		/// </summary>
		protected override void TpuActivate()
		{
			// Must do this first!
			base.TpuActivate();

			// Get current settings so we can restore them when quiting this window..
			_unit = Configuration.Instance.Unit;
			if (_unit == null)
			{
				return;
			}

			// Master is requested only when not already held, and released only in that case.
			Boolean bLocalMaster = !Controller.Motion.IsMaster;
			if (bLocalMaster)
			{
				Controller.Motion.RequestMaster();
			}

			// Saved before being overwritten with Reorient below, so TpuDeactivate can put the
			// unit's jogging mode back.
			_joggingMode = _unit.JoggingMode;
			foreach (Mode item in Configuration.Instance.JogModes)
			{
				// Selects the Axis4-6 entry as the jog mode while aligning; if none exists, the
				// jog mode is left unchanged.
				if (item.ID.Equals("Axis4-6"))
				{
					Configuration.Instance.JogMode = item;
					break;
				}
			}
			_unit.JoggingMode = JoggingMode.Reorient;

			if (bLocalMaster)
			{
				Controller.Motion.ReleaseMaster();
			}

			// Posted to run after activation finishes; it reads _unit, which is non-null when this
			// line is reached.
			this.BeginInvoke(new Handler(SetTool));
		}

		/// <summary>
		/// Set the string for the current tool.
		/// </summary>
		private void SetTool()
		{
			lblCurrentTool.Text = string.Format(Resources.GetString("CurrentTool"), _unit.Tool);
		}

		/// <summary>
		/// Overriden from base class
		/// </summary>
		protected override void TpuDeactivate()
		{
			// A null unit at activation means nothing was saved, so there is nothing to restore.
			if (_unit == null)
			{
				base.TpuDeactivate();
				return;
			}

			Boolean bLocalMaster = !Controller.Motion.IsMaster;
			if (bLocalMaster)
			{
				Controller.Motion.RequestMaster();
			}

			_unit.JoggingMode = _joggingMode;

			if (bLocalMaster)
			{
				Controller.Motion.ReleaseMaster();
			}

			// Must do this last!
			base.TpuDeactivate();
		}

		/// <summary>
		/// Fill the listbox with all available reference frames.
		/// </summary>
		private void FillFrames()
		{
			try
			{
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new Handler(FillFrames));
					return;
				}

				lbFrames.Items.Clear();
				lbFrames.FillEnumEntries(typeof(DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion.CoordinateSystem), RobotResources);
				lbFrames.SelectedText = RobotResources.GetString(Configuration.Instance.Unit.CoordinateSystem);
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		/// <summary>
		/// Change reference frame.
		/// </summary>
		/// <param name="cursor">Index of selected item in list box.</param>
		private void lbFrame_OnCursorChanged(Int32 cursor)
		{
			try
			{
				// Master is held only while the frame is written, and released in finally even if
				// the write throws.
				Boolean bLocalMaster = !Controller.Motion.IsMaster;
				if (bLocalMaster && !Controller.Motion.RequestMaster())
				{
					Log.Msg(Log.Severity.Warning, GetType().ToString() + "::lbFrame_OnCursorChanged(...): Failed to get motion master");
					return;
				}

				try
				{
					try
					{
						Configuration.Instance.Unit.CoordinateSystem = lbFrames.GetEnumEntry<CoordinateSystem>(cursor);
					}
					catch (Exception ex)
					{
						Log.Exception(ex);
					}
				}
				finally
				{
					if (bLocalMaster)
					{
						Controller.Motion.ReleaseMaster();
					}
				}
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		#endregion // Event handling
	}
}
