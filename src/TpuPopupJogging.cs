using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Paint.Controller.IRC5;
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Rapid;
using DRAVEVIO.Robotics.Paint.Logging;
using DRAVEVIO.Robotics.Paint.TPU.Controls.Internal;

namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	/// <summary>
	/// Popupmenu for jogging.
	/// </summary>
	public partial class TpuPopupJogging : TPU.TpuPopupBaseRobot
	{
		#region Fields

		MechanicalUnit m_MechanicalUnit;
		private static TpuPopupJogging m_Instance;
		/// <summary>
		/// Moves on at each activation and deactivation; tells the current initialization job.
		/// </summary>
		int m_Activations;

		#endregion

		#region Instance

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static TpuPopupJogging Instance
		{
			// Lazily creates one shared popup; the check and the assignment are not locked, so the
			// first access is expected from a single thread.
			get
			{
				try
				{
					if (m_Instance == null)
						m_Instance = new TpuPopupJogging();
					return m_Instance;
				}
				catch (Exception ex)
				{
					// The rethrow keeps only the text of the original exception, not its type.
					throw new Exception(ex.ToString());
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TpuPopupJogging"/> class.
		/// </summary>
		TpuPopupJogging()
			: base()
		{
			try
			{
				InitializeComponent();

				BorderFrame = TPU.Controls.BorderFrame.Around;

				// Up from the first list and down from the last go to each other, so cursor
				// navigation wraps around the five lists.
				lbUnits.TpuNavigateUp = lbWObjs.TabIndex;

				lbWObjs.TpuNavigateDown = lbUnits.TabIndex;

				// Runs once at construction; because the instance is shared, later showings rely
				// on the base class for z-order.
				BringToFront();
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		#endregion

		/// <summary>
		/// Perform finish operation
		/// </summary>
		public void Done()
		{
			try
			{
				TpuFinishPopup();
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Deactivates the TPU.
		/// </summary>
		protected override void TpuDeactivate()
		{
			try
			{
				// The base is deactivated first, then the handlers are removed, so late events
				// cannot refill lists that are cleared below.
				base.TpuDeactivate();

				m_Activations++;
				Configuration.Instance.JoggingModeChanged -= Instance_JoggingModeChanged;
				Configuration.Instance.UnitChanged -= Instance_UnitChanged;
				if (m_MechanicalUnit != null)
				{
					m_MechanicalUnit.CoordinateSystemChanged -= m_MechanicalUnit_CoordinateSystemChanged;
				}

				try
				{
					// Guarded on its own so a failure detaching the position view still lets the
					// lists below be cleared and disabled.
					tpuSmallRobotPosition.SetMechanicalUnit(null);
				}
				catch (Exception ex)
				{
					Log.Exception(ex);
				}

				lbUnits.Items.Clear();
				lbUnits.Enabled = false;
				lbUnits.Invalidate();

				lbModes.Items.Clear();
				lbModes.Enabled = false;
				lbModes.Invalidate();

				lbFrames.Items.Clear();
				lbFrames.Enabled = false;
				lbFrames.Invalidate();

				lbTools.Items.Clear();
				lbTools.Enabled = false;
				lbTools.Invalidate();

				lbWObjs.Items.Clear();
				lbWObjs.Enabled = false;
				lbWObjs.Invalidate();
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Activates the TPU.
		/// </summary>
		protected override void TpuActivate()
		{
			try
			{
				base.TpuActivate();

				// Controller data is read from a queued job so activation does not block the UI
				// thread.
				QueueJob(InitializeData, ++m_Activations);
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Initializes the data.
		/// </summary>
		/// <param name="obj">The obj.</param>
		private void InitializeData(object obj)
		{
			try
			{
				// A job queued before the popup was last closed subscribes nothing.
				if (!obj.Equals(m_Activations))
				{
					return;
				}
				// Mode events are hooked before the unit list is posted and unit events after, and
				// TpuDeactivate removes both, so every activation subscribes exactly once.
				Configuration.Instance.JoggingModeChanged += Instance_JoggingModeChanged;

				// Both values are read on the job thread and handed to FillUnits, which runs on
				// the UI thread through BeginInvoke.
				BeginInvoke(new Handler<IList<MechanicalUnit>, string>(FillUnits),
                            Controller.Motion.MechanicalUnits,
                            Controller.Motion.Jogging.MechanicalUnit);

				Configuration.Instance.UnitChanged += Instance_UnitChanged;
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Fills the units.
		/// </summary>
		/// <param name="lstMechanicalUnits">The LST mechanical units.</param>
		private void FillUnits(IList<MechanicalUnit> lstMechanicalUnits, string selectedText)
		{
			try
			{
				if (!lbUnits.Enabled)
				{
					lbUnits.Enabled = true;
				}
				lbUnits.Items.Clear();

				foreach (MechanicalUnit m in lstMechanicalUnits)
				{
					// Units that are not activated are left out, so the selected name set below
					// matches nothing when the jogging unit is not activated.
					if (m.Activated)
					{
						lbUnits.Items.Add(new TPU.Controls.TpuListBox.TpuListBoxItem(m.Name, m));
					}
				}

				lbUnits.SelectedText = selectedText;
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the OnCursorChanged event of the lbUnits control.
		/// </summary>
		/// <param name="cursor">The cursor.</param>
		private void lbUnits_OnCursorChanged(int cursor)
		{
			MechanicalUnit unit;
			// Nothing is done while no item is selected.
			unit = lbUnits.SelectedItem?.Tag as MechanicalUnit;
			if (unit == null)
			{
				return;
			}
			try
			{
				bool own_motion_master = !Controller.Motion.IsMaster;
				if (own_motion_master)
				{
					if (!Controller.Motion.RequestMaster())
					{
						Log.Msg(Log.Severity.INFORMATION, this.GetType() + "::lbUnits_OnCursorChanged(...): Failed to get motion master");
						return;
					}
				}
				try
				{
					// The unit is selected by its display name, which FillUnits takes from
					// MechanicalUnit.Name.
					Controller.Motion.Jogging.MechanicalUnit = lbUnits.GetEntry(cursor);
				}
				catch (Exception exc)
				{
					Log.Exception(exc);
				}
				finally
				{
					if (own_motion_master)
					{
						Controller.Motion.ReleaseMaster();
					}
				}
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the UnitChanged event of the Instance control.
		/// </summary>
		/// <param name="value">The value.</param>
		private void Instance_UnitChanged(Configuration sender, MechanicalUnit value)
		{
			try
			{
				// Configuration events can arrive off the UI thread; the call is posted again with
				// the same arguments and returns at once.
				if (InvokeRequired)
				{
					BeginInvoke(new Handler<Configuration, MechanicalUnit>(Instance_UnitChanged), sender, value);
					return;
				}
				if (sender == null)
				{
					return;
				}
				// The mode list is synced from sender.JogMode before the null check on value, so a
				// unit change with no unit still updates the selected mode.
				Instance_JoggingModeChanged(sender, sender.JogMode);

				if (value == null)
				{
					return;
				}
				// Unhooks the previous unit before replacing it, so a unit that is swapped out
				// stops driving the frame list and is not subscribed twice when selected again.
				if (m_MechanicalUnit != null)
				{
					m_MechanicalUnit.CoordinateSystemChanged -= m_MechanicalUnit_CoordinateSystemChanged;
				}
				m_MechanicalUnit = value;
				if (m_MechanicalUnit != null)
				{
					lbUnits.SelectedText = m_MechanicalUnit.Name;
				}

				try
				{
					tpuSmallRobotPosition.SetMechanicalUnit(m_MechanicalUnit);
				}
				catch (Exception exc)
				{
					Log.Exception(exc);
				}

				// Only Manipulator and Positioner units get frame, mode, tool and work object lists;
				// any other type leaves those four lists empty and disabled.
				if ((m_MechanicalUnit != null) && ((m_MechanicalUnit.Type == UnitType.Manipulator)
                        || (m_MechanicalUnit.Type == UnitType.Positioner)))
				{
					// FillFrames runs here on the UI thread, while modes, tools and work objects
					// are read through queued jobs and marshalled back with BeginInvoke.
					FillFrames();
					QueueJob(GetJogModes, sender);
					QueueJob(GetTools, null);
					QueueJob(GetWorkobjects, null);

					// Subscribed after the lists are filled or queued and only for the unit types
					// above, so the unhooking at the top of this handler finds a subscription only
					// on those units.
					m_MechanicalUnit.CoordinateSystemChanged += new Handler<MechanicalUnit, CoordinateSystem>(m_MechanicalUnit_CoordinateSystemChanged);
				}
				else
				{
					lbFrames.Items.Clear();
					lbFrames.Enabled = false;
					lbFrames.TpuInvalidate();

					lbModes.Items.Clear();
					lbModes.Enabled = false;
					lbModes.TpuInvalidate();

					lbTools.Items.Clear();
					lbTools.Enabled = false;
					lbTools.TpuInvalidate();

					lbWObjs.Items.Clear();
					lbWObjs.Enabled = false;
					lbWObjs.TpuInvalidate();
				}
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the MechanicalUnitChanged event of the jogging control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="value">The value.</param>
		void Jogging_MechanicalUnitChanged(DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion.Jogging sender, string value)
		{
			// Compares by name and writes only on a difference, so setting SelectedText does not
			// run again for the same unit.
			if (!lbUnits.SelectedText.Equals(Controller.Motion.Jogging.MechanicalUnit))
			{
				lbUnits.SelectedText = Controller.Motion.Jogging.MechanicalUnit;
			}
		}

		/// <summary>
		/// Gets the jog modes.
		/// </summary>
		/// <param name="obj">The obj.</param>
		private void GetJogModes(object obj)
		{
			try
			{
				Configuration c = obj as Configuration;
				if (c != null)
				{
					BeginInvoke(new Handler<List<Mode>>(this.FillJogModes), c.JogModes);
				}
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Fills the jog modes.
		/// </summary>
		/// <param name="lstModes">The LST modes.</param>
		private void FillJogModes(List<Mode> lstModes)
		{
			try
			{
				if (!lbModes.Enabled)
				{
					lbModes.Enabled = true;
				}
				lbModes.Items.Clear();
				foreach (Mode mode in lstModes)
				{
					lbModes.Items.Add(new TPU.Controls.TpuListBox.TpuListBoxItem(GetString(mode.ID), mode));
				}
				lbModes.SelectedText = GetString(Configuration.Instance.JogMode.ID);
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the OnCursorChanged event of the lbJogModes control.
		/// </summary>
		/// <param name="cursor">The cursor.</param>
		private void lbJogModes_OnCursorChanged(int cursor)
		{
			try
			{
				// Compares against the tag already selected so that moving the cursor to the
				// current mode makes no master request and no write.
				if (Configuration.Instance.JogMode != lbModes.GetEntryTag<Mode>(cursor))
				{
					// Master is taken only when this panel does not already hold it, and released
					// in the finally only in that case, so a master held by a caller is left
					// alone.
					bool own_motion_master = !Controller.Motion.IsMaster;
					if (own_motion_master)
					{
						if (!Controller.Motion.RequestMaster())
						{
							Log.Msg(Log.Severity.INFORMATION, this.GetType() + "::lbJogModes_OnCursorChanged(...): Failed to get motion master");
							// Without master the change is dropped and only logged; the list box
							// keeps showing the operator's choice until a mode-changed event moves
							// it back.
							return;
						}
					}
					try
					{
						Configuration.Instance.JogMode = lbModes.GetEntryTag<Mode>(cursor);
					}
					catch (Exception exc)
					{
						Log.Exception(exc);
					}
					finally
					{
						if (own_motion_master)
						{
							Controller.Motion.ReleaseMaster();
						}
					}
				}
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the JoggingModeChanged event of the Instance control.
		/// </summary>
		/// <param name="value">The value.</param>
		private void Instance_JoggingModeChanged(Configuration sender, Mode value)
		{
			try
			{
				if (InvokeRequired)
				{
					BeginInvoke(new Handler<Configuration, Mode>(Instance_JoggingModeChanged), sender, value);
					return;
				}
				// value is not checked for null here; a null mode throws and is logged.
				lbModes.SelectedText = GetString(value.ID);
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Fills the frames.
		/// </summary>
		private void FillFrames()
		{
			try
			{
				// Called from Instance_UnitChanged, which already runs on the UI thread, so the
				// posting path runs only when FillFrames is called from another thread.
				if (InvokeRequired)
				{
					BeginInvoke(new Handler(this.FillFrames));
					return;
				}
				if (!lbFrames.Enabled)
				{
					lbFrames.Enabled = true;
				}

				lbFrames.Items.Clear();

				// Frame names come from the CoordinateSystem enum through RobotResources, and the
				// selection below and m_MechanicalUnit_CoordinateSystemChanged select by the same
				// RobotResources string, so the display text is the match key and a renamed
				// resource breaks selection.
				lbFrames.FillEnumEntries(typeof(CoordinateSystem), RobotResources);

				lbFrames.SelectedText = RobotResources.GetString(Configuration.Instance.Unit.CoordinateSystem);
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the OnCursorChanged event of the lbFrame control.
		/// </summary>
		/// <param name="cursor">The cursor.</param>
		private void lbFrame_OnCursorChanged(int cursor)
		{
			try
			{
				bool own_motion_master = !Controller.Motion.IsMaster;
				if (own_motion_master)
				{
					if (!Controller.Motion.RequestMaster())
					{
						Log.Msg(Log.Severity.INFORMATION, this.GetType() + "::lbFrame_OnCursorChanged(...): Failed to get motion master");
						return;
					}
				}
				try
				{
					Configuration.Instance.Unit.CoordinateSystem = lbFrames.GetEnumEntry<CoordinateSystem>(cursor);
				}
				catch (Exception exc)
				{
					Log.Exception(exc);
				}
				finally
				{
					if (own_motion_master)
					{
						Controller.Motion.ReleaseMaster();
					}
				}
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the CoordinateSystemChanged event of the m_MechanicalUnit control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="value">The value.</param>
		private void m_MechanicalUnit_CoordinateSystemChanged(MechanicalUnit sender, CoordinateSystem value)
		{
			try
			{
				if (InvokeRequired)
				{
					BeginInvoke(new Handler<MechanicalUnit, CoordinateSystem>(m_MechanicalUnit_CoordinateSystemChanged), sender, value);
					return;
				}
				lbFrames.SelectedText = RobotResources.GetString(value);
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Gets the tools.
		/// </summary>
		/// <param name="obj">The obj.</param>
		private void GetTools(object obj)
		{
			try
			{
				// Runs as a queued job and reads m_MechanicalUnit when it runs, so a unit change
				// in between lists the tools of the newer unit's task.
				BeginInvoke(new Handler<IList<Variable>>(this.FillTools), Controller.Rapid.GetTask(m_MechanicalUnit.Task).GetVariables("tooldata"));
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Fills the tools.
		/// </summary>
		/// <param name="lstTools">The LST tools.</param>
		private void FillTools(IList<Variable> lstTools)
		{
			try
			{
				if (!lbTools.Enabled)
				{
					lbTools.Enabled = true;
				}
				lbTools.Items.Clear();

				lbTools.SetDataSource(lstTools);

				// The selection is set after the data source so the current tool's name can match
				// an entry; a tool missing from the task's tooldata list matches nothing.
				lbTools.SelectedText = Configuration.Instance.Unit.Tool;
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the OnCursorChanged event of the lbTools control.
		/// </summary>
		/// <param name="cursor">The cursor.</param>
		private void lbTools_OnCursorChanged(int cursor)
		{
			try
			{
				bool own_motion_master = !Controller.Motion.IsMaster;
				if (own_motion_master)
				{
					if (!Controller.Motion.RequestMaster())
					{
						Log.Msg(Log.Severity.INFORMATION, this.GetType() + "::lbTools_OnCursorChanged(...): Failed to get motion master");
						return;
					}
				}
				try
				{
					Configuration.Instance.Unit.Tool = lbTools.GetEntry(cursor);
				}
				catch (Exception exc)
				{
					Log.Exception(exc);
				}
				finally
				{
					if (own_motion_master)
					{
						Controller.Motion.ReleaseMaster();
					}
				}
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Gets the workobjects.
		/// </summary>
		/// <param name="obj">The obj.</param>
		private void GetWorkobjects(object obj)
		{
			try
			{
				// Same as GetTools: the work objects come from the task of whatever unit
				// m_MechanicalUnit holds when the job runs.
				BeginInvoke(new Handler<IList<Variable>>(this.FillWorkobjects), Controller.Rapid.GetTask(m_MechanicalUnit.Task).GetVariables("wobjdata"));
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Fills the workobjects.
		/// </summary>
		/// <param name="lstWorkobjects">The LST workobjects.</param>
		private void FillWorkobjects(IList<Variable> lstWorkobjects)
		{
			try
			{
				if (!lbWObjs.Enabled)
				{
					lbWObjs.Enabled = true;
				}
				lbWObjs.Items.Clear();

				lbWObjs.SetDataSource(lstWorkobjects);

				// Set after the data source for the same reason as in FillTools, using the work
				// object name from the configuration.
				lbWObjs.SelectedText = Configuration.Instance.Unit.Workobject;
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}

		/// <summary>
		/// Handles the OnCursorChanged event of the lbWObjs control.
		/// </summary>
		/// <param name="cursor">The cursor.</param>
		private void lbWObjs_OnCursorChanged(int cursor)
		{
			try
			{
				bool own_motion_master = !Controller.Motion.IsMaster;
				if (own_motion_master)
				{
					if (!Controller.Motion.RequestMaster())
					{
						Log.Msg(Log.Severity.INFORMATION, this.GetType() + "::lbWObjs_OnCursorChanged(...): Failed to get motion master");
						return;
					}
				}
				try
				{
					Configuration.Instance.Unit.Workobject = lbWObjs.GetEntry(cursor);
				}
				catch (Exception exc)
				{
					Log.Exception(exc);
				}
				finally
				{
					if (own_motion_master)
					{
						Controller.Motion.ReleaseMaster();
					}
				}
			}
			catch (Exception exc)
			{
				Log.Exception(exc);
			}
		}
	}
}
