/*
 * Shows the image of the active jog mode in a picture box, but only while the robot controller is
 * in Auto or ManualReduced mode; in any other mode the image is cleared. Initialize fetches the
 * controller and subscribes to its mode and state events and to the configuration's jog-mode
 * event. Each handler first re-posts itself onto the control's UI thread with BeginInvoke. The
 * mode handler stores the mode in a field that the jog-mode handler reads, so a mode change
 * redraws through that handler. State changes can also bring up a joystick calibration window when
 * no calibration file is stored.
 */
using System;

using DRAVEVIO.Robotics.Paint.TPU;
using DRAVEVIO.Robotics.Paint.TPU.Controls;
using DRAVEVIO.Robotics.Paint.TPU.Controls.Internal;
using DRAVEVIO.Robotics.Paint.TPU.Controls.Robot;
using DRAVEVIO.Robotics.Paint.Logging;
using DRAVEVIO.Robotics.Paint.Controller.IRC5;

namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	/// <summary>
	/// ITpuPlugIn implementation for TpuCtrlJogMode
	/// </summary>
	public class TpuCtrlJogMode : TpuPictureBox, ITpuPlugIn
	{
		#region Private Fields

		/// <summary>
		/// Controller whose events drive this control; if GetController returns null, Initialize
		/// stops before subscribing.
		/// </summary>
		private Controller.IRC5.Controller _controller;
		/// <summary>
		/// Last mode reported by ModeChanged; Instance_JoggingModeChanged shows an image only when
		/// this is Auto or ManualReduced.
		/// </summary>
		private ControllerMode _controllerMode;
		private ITpuApplication _iTpuApplication;
		/// <summary>
		/// Created the first time it is needed in the state handler and then reused, so repeated
		/// state changes show the same window instance.
		/// </summary>
		private TpuWndCalibrateJoystick _tpuWndCalibrateJoystick;

		#endregion // Private Fields

		#region ITpuPlugIn Implementation

		void ITpuPlugIn.Initialize(ITpuApplication iTpuApplication)
		{
			try
			{
				_iTpuApplication = iTpuApplication;

				// Get representation for Controller instance.
				_controller = TpuWindowBaseRobot.GetController();
				if (_controller == null)
				{
					// Thrown only to reach the outer catch, which logs it, so no event
					// subscriptions are made in that case.
					throw new Exception(GetType().ToString() + "TpuWindowBaseRobot.GetController() _controller == null");
				}

				// A failure while subscribing is logged here, and any subscriptions made before
				// the failure stay in place.
				try
				{
					// Subscribe on Controller.ModeChanged events.
					_controller.ModeChanged += new DRAVEVIO.Robotics.Paint.Handler<Controller.IRC5.Controller, ControllerMode, AutoConditionRequest[]>(_controller_ModeChanged);
					// Subscribe on Controller.StateChanged events.
					_controller.StateChanged += new DRAVEVIO.Robotics.Paint.Handler<Controller.IRC5.Controller, ControllerState>(_controller_StateChanged);
					// Subscribe on Configuration.JoggingModeChanged events.
					Configuration.Instance.JoggingModeChanged += new DRAVEVIO.Robotics.Paint.Handler<Configuration, Mode>(Instance_JoggingModeChanged);
				}
				catch (Exception ex)
				{
					Log.Exception(ex);
				}
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		#endregion // ITpuPlugIn Implementation

		#region Event Handling

		/// <summary>
		/// Controller state change indications.
		/// </summary>
		/// <param name="sender">Controller sender of indication.</param>
		/// <param name="value">New state.</param>
		private void _controller_StateChanged(Controller.IRC5.Controller sender, ControllerState value)
		{
			try
			{
				// Events may arrive on a non-UI thread; the call is re-posted to the UI thread
				// with the same arguments and this invocation returns at once.
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new DRAVEVIO.Robotics.Paint.Handler<Controller.IRC5.Controller, ControllerState>(_controller_StateChanged), new object[] { sender, value });
					return;
				}

				// Make sure there is no calibration file.
				if (Configuration.Instance.Calibration.CalibrationFileExists((_iTpuApplication.Hardware as TPU.Hardware.Hardware).PersistentFileSystem))
				{
					// A stored calibration file means no calibration window is shown, whatever the
					// controller mode.
					Log.Msg(Log.Severity.Debug, GetType().ToString() + ". Calibration file exists.");
					return;
				}

				// Make sure we are in the right controller mode.
				if (sender.Mode == ControllerMode.Auto || sender.Mode == ControllerMode.ManualReduced)
				{
					// Make sure joystick position exists.
					if ((Configuration.Instance.Joystick != null) && (Configuration.Instance.Joystick.Position != null) && (Configuration.Instance.Joystick.Position.Length > 0 ) && (Configuration.Instance.Joystick.ID.Length > 0) && (Configuration.Instance.Joystick.Position != null))
					{
						// Reached only when a joystick entry with a non-empty position and ID is
						// configured.
						if (_tpuWndCalibrateJoystick == null)
						{
							_tpuWndCalibrateJoystick = new TpuWndCalibrateJoystick(false);
						}
						// Skips TpuShow when the window is already the active screen, so repeated
						// state changes do not show it again.
						if ((_iTpuApplication != null) && (_iTpuApplication.ActiveScreen != _tpuWndCalibrateJoystick))
						{
							_iTpuApplication.TpuShow(_tpuWndCalibrateJoystick);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}
		/// <summary>
		/// Controller mode change indications.
		/// </summary>
		/// <param name="sender">Controller sender of indication.</param>
		/// <param name="value">New mode.</param>
		/// <param name="conditions">Array of auto condition request(s).</param>
		private void _controller_ModeChanged(Controller.IRC5.Controller sender, ControllerMode value, AutoConditionRequest[] conditions)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DRAVEVIO.Robotics.Paint.Handler<Controller.IRC5.Controller, ControllerMode, AutoConditionRequest[]>(_controller_ModeChanged), new object[] { sender, value, conditions });
				return;
			}
			try
			{
				// Stored before the call below, because Instance_JoggingModeChanged decides from
				// this field whether to show the image.
				_controllerMode = value;

				if ((value == ControllerMode.Auto) || (value == ControllerMode.ManualReduced))
				{
				    // Redraws with the configuration's current jog mode, as if that mode had just
				    // changed.
				    Instance_JoggingModeChanged(Configuration.Instance, Configuration.Instance.JogMode);
				}
				else
				{
				    this.Image = null;
				}
				this.TpuInvalidate();
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		/// <summary>
		/// Jogging Mode change event
		/// </summary>
		/// <param name="value">Jog mode.</param>
		private void Instance_JoggingModeChanged(Configuration sender, Mode value)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DRAVEVIO.Robotics.Paint.Handler<Configuration, Mode>(Instance_JoggingModeChanged), new object[] { sender, value });
				return;
			}
			try
			{
			    // A null mode clears the image regardless of controller mode.
			    if (value != null)
                {
				    if (_controllerMode == ControllerMode.Auto || _controllerMode == ControllerMode.ManualReduced)
				    {						
						this.ImageListOverlays.Images.Clear();
				        this.Image = value.Image;
				    }
				    else
				    {
				        this.Image = null;
				    }
                }
                else
                {
                    this.Image = null;
                }
				this.TpuInvalidate();
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		#endregion // Event Handling

		#region Public Constructor

		/// <summary>
		/// Constructor takes no params but sets default controller mode and transparent color.
		/// </summary>
		public TpuCtrlJogMode()
		{
			// NoMode keeps the image empty until the first ModeChanged event reports Auto or
			// ManualReduced.
			_controllerMode = ControllerMode.NoMode;
			this.Transparent = true;
		}

		#endregion // Public Constructor
	}
}
