/*
 * Lets the pendant keyboard cycle jog modes and open or close the jogging popup. Pressing the up
 * arrow while the down arrow is held steps backward through the configured jog modes, and down
 * while up is held steps forward. Each step runs as a job on the application's worker thread,
 * which takes motion master for the change if it does not already hold it and releases it only if
 * it took it. Entering the Reorient mode switches the jogged unit to the tool coordinate system,
 * and leaving it restores the system saved on entry.
 */
using System;
using DRAVEVIO.Robotics.Paint;
using DRAVEVIO.Robotics.Paint.Threading;
using DRAVEVIO.Robotics.Paint.TPU;
using DRAVEVIO.Robotics.Paint.TPU.Hardware;
using DRAVEVIO.Robotics.Paint.Logging;
using DRAVEVIO.Robotics.Paint.TPU.Controls;
using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
using DRAVEVIO.Robotics.Paint.Controller.IRC5;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	/// <summary>
	/// Keyboard hook up class for Jogging package.
	/// </summary>
	internal class TpuKeyboardHookUpJogging : TpuKeyboardHookupBase
	{
		#region Private Fields
		
		/// <summary>
		/// Fetched in Initialize; TpuKeyDown reads its mode and passes it to each job.
		/// </summary>
		private Controller.IRC5.Controller m_Controller;

		#endregion // Private Fields

		#region ITpuKeyboardHookup Implementation

		/// <summary>
		/// Initializes the TpuKeyboardHookupBase base.
		/// </summary>
		/// <param name="tpuApplication">Handle to TpuApplication object.</param>
		/// <param name="xmlElement">XmlElement containing associated configuration.</param>
		/// <returns>True at successful iniatilization, else false.</returns>
		public override Boolean Initialize(ITpuApplication tpuApplication, System.Xml.XmlElement xmlElement)
		{
			// The base class must initialize first; if it fails, the controller is not fetched.
			if (!base.Initialize(tpuApplication, xmlElement))
				return false;

			try
			{
				m_Controller = TpuWindowBaseRobot.GetController();
			}
			catch
			{
				return false;
			}

			try
			{
				m_Controller = TpuWindowBaseRobot.GetController();
			}
			catch
			{
				return false;
			}		

			return true;
		}

		/// <summary>
		/// Gets called when a keyboard button is pressed.
		/// </summary>
		/// <param name="tpuKey"></param>
		/// <returns>True if this hookup handles the key, else false.</returns>
		public override Boolean TpuKeyDown(TpuKeyEventArgs tpuKey)
		{
			try
			{
				// Keys are declined when the controller mode shares any flag bit with Manual.
				if ((m_Controller.Mode & ControllerMode.Manual) != 0)
					return false;

				TpuWindowBase tpuActiveChildWindow;
				TpuPopupBase tpuActiveParentPopup;

				// Handle toggle jogging.
				switch (tpuKey.KeyData)
				{
					// Arrow keys only queue a job, then fall through to the final return false, so
					// they are still reported as not handled.
					case enumKeys.UpArrow:
						if ((m_iTpuApplication.Hardware as TPU.Hardware.Hardware).Keyboard.IsKeypressed(enumKeys.DownArrow))
							m_iTpuApplication.WorkerThread.AddJob(new JobToggleJogMode(m_Controller, JogModeNavigation.Backward));
						break;
					case enumKeys.DownArrow:
						if ((m_iTpuApplication.Hardware as TPU.Hardware.Hardware).Keyboard.IsKeypressed(enumKeys.UpArrow))
							m_iTpuApplication.WorkerThread.AddJob(new JobToggleJogMode(m_Controller, JogModeNavigation.Forward));
						break;

					// Show or close the jogging popup.
					case enumKeys.T7:
						// T7 opens the jogging popup when the active child window has no popup and
						// closes it when that popup is the jogging one; any other popup is left
						// alone, and the key is reported handled in every case.
						tpuActiveChildWindow = m_iTpuApplication.ActiveScreen.TpuGetActiveChildWindow();
						if (tpuActiveChildWindow != null)
						{
							tpuActiveParentPopup = tpuActiveChildWindow.TpuGetActivePopupWindow();
							if (tpuActiveParentPopup == null)
							{
								tpuActiveChildWindow.TpuShowPopup(TpuPopupJogging.Instance, TpuPopupLocation.Auto);
							}
							else if (tpuActiveParentPopup is TpuPopupJogging)
							{
								(tpuActiveParentPopup as TpuPopupJogging).Done();							
							}
						}
						return true;
				}
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
			return false;
		}

		#endregion // ITpuKeyboardHookup Implementation

		#region Nested Types

		/// <summary>
		/// Jogging job (toggles betwenn the different jogging modes forward and backwards)
		/// </summary>
		private class JobToggleJogMode : WorkerThread.JobBase
		{
			/// <summary>
			/// Static so the value survives across job instances: saved by a job that enters
			/// Reorient and restored by a later job that leaves it.
			/// </summary>
			private static CoordinateSystem m_CoordinateSystem;
			/// <summary>
			/// ID of the jog mode last set by a job, used to tell whether the mode being left is
			/// Reorient.
			/// </summary>
			private static string m_strID = String.Empty;

			private Controller.IRC5.Controller m_Controller;
			private JogModeNavigation m_JogModeNavigation = JogModeNavigation.Forward;

			internal JobToggleJogMode(Controller.IRC5.Controller controller)
			{
				m_Controller = controller;
			}

            internal JobToggleJogMode(Controller.IRC5.Controller controller, JogModeNavigation jogModeNavigation)
            {
                m_JogModeNavigation = jogModeNavigation;
                m_Controller = controller;
            }

			public override void Main()
			{
				try
				{
                    if(m_Controller == null)
                        return;

				    List<Mode> jogModes = Configuration.Instance.JogModes;

				    // IndexOf gives -1 when the current mode is not in the list, so a forward step
				    // lands on index 0.
				    Int32 currentIndex = jogModes.IndexOf(Configuration.Instance.JogMode);

				    if (m_JogModeNavigation == JogModeNavigation.Forward)
                        currentIndex++;
				    else
                        currentIndex--;

				    // Wraps around both ends: with 3 modes, forward from index 2 gives 3, which
				    // wraps to 0; backward from 0 gives -1, which wraps to 2. With an empty list
				    // the index becomes 0 and the lookup below throws, which the outer catch logs.
				    if (currentIndex > (jogModes.Count-1))
                        currentIndex = 0;
				    else if (currentIndex < 0)
                        currentIndex = jogModes.Count - 1;

					// When the step lands on the current mode, as with a one-entry list, nothing
					// changes and master is not requested.
					if (Configuration.Instance.JogMode != jogModes[currentIndex])
					{
						// Master is requested only if not already held, and the finally block
						// releases it only in that case.
						Boolean bLocalMaster = !m_Controller.Motion.IsMaster;
						if (bLocalMaster && !m_Controller.Motion.RequestMaster())
						{
							Log.Msg(Log.Severity.Warning, GetType().ToString() + "::Main(): Failed to get motion master");
							return;
						}

						try
						{
							try
							{
								if (jogModes[currentIndex].ID.Equals("Reorient"))
								{
									// The current coordinate system is saved before Tool is
									// forced, so a later job leaving Reorient can restore it.
									m_CoordinateSystem = m_Controller.Motion.GetMechanicalUnit(m_Controller.Motion.Jogging.MechanicalUnit).CoordinateSystem;
									m_Controller.Motion.GetMechanicalUnit(m_Controller.Motion.Jogging.MechanicalUnit).CoordinateSystem = CoordinateSystem.Tool;
								}
								else if (m_strID.Equals("Reorient"))
								{
									m_Controller.Motion.GetMechanicalUnit(m_Controller.Motion.Jogging.MechanicalUnit).CoordinateSystem = m_CoordinateSystem;
								}
								// The ID is recorded only after the mode is set; if the coordinate
								// system change throws, neither is updated and the exception is
								// logged.
								Configuration.Instance.JogMode = jogModes[currentIndex];
								m_strID = jogModes[currentIndex].ID;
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
								m_Controller.Motion.ReleaseMaster();
							}
						}
					}
				}
				catch (Exception ex)
				{
					Log.Exception(ex);
				}
			}
		}

	    /// <summary>
	    /// Direction in which a JobToggleJogMode steps through the jog-mode list.
	    /// </summary>
	    public enum JogModeNavigation
        {
            Forward = 1,
            Backward = 2
        }

		#endregion // Nested Types
	}
}
