/*
 * Jogging plug-in. Initialize runs on a thread pool thread: it hands the joystick to the shared
 * Configuration, loads saved calibration, connects the controller and starts a background loop.
 * Each pass of the loop waits up to the poll period or until a joystick event. In calibration mode
 * it feeds raw positions to the calibration. Otherwise, when jogging is enabled and the joystick
 * is calibrated, it normalizes the position, maps it through the current mode and sends a jog
 * command while holding master and not blocked. Joystick events take and release master and switch
 * the poll period; controller mode changes turn jogging off in simulate mode.
 */
namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	using System;
	using System.IO;
	using Xml = System.Xml;
	using System.Threading;
	using Environment = System.Environment;
	
	using DRAVEVIO.Robotics.Paint.TPU.Hardware;
	using DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick;
	using DRAVEVIO.Robotics.Paint.IO;
	using DRAVEVIO.Robotics.Paint.Resources;
	using Logging;
	using Threading;
	using M = DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
	
	public class ThreadJogging : DRAVEVIO.Robotics.Paint.Threading.Thread, ITpuPlugIn
	{
		// Robot controller:
		DRAVEVIO.Robotics.Paint.Controller.IRC5.Controller m_Controller = null;
		ITpuApplication m_iTpuApplication = null;
		/// <summary>
		/// Set by every joystick event so the loop reacts without waiting out the full period.
		/// </summary>
		AutoResetEvent m_eventJoystick = new AutoResetEvent(false);
		/// <summary>
		/// Jogging is enabled only while the controller is not in simulate mode.
		/// </summary>
		bool m_bJogging = false;/// Mode Changed signal from controller
		/// <summary>
		/// True once RequestMaster has succeeded; cleared on joystick switch-off or on entering
		/// simulate mode.
		/// </summary>
		bool m_HasMaster = false;
		/// <summary>
		/// Set when a Leftarm or Rightarm key is held at switch-on; no commands are sent while it
		/// is set.
		/// </summary>
		bool m_BlockJogging = false;
		
		Configuration m_JoggingConfiguration = Configuration.Instance;
		
		/// <summary>
		/// The idle period is 500 ms; the jogging period is read from the controller in Main and
		/// stays 0 if that read fails, which makes the loop skip its wait.
		/// </summary>
		int _idlePollRate = 500, _joggingPollRate, _pollRate;
		
		public ThreadJogging()
		{
			_pollRate = _idlePollRate;
			base.Name = "ThreadJogging";
		}
		
		/// <summary>
		/// Runs under the configuration's lock. A calibration file that exists but cannot be read
		/// or applied is deleted and the error logged.
		/// </summary>
		private void LoadCalibrationData(bool activateCalibrationScreen)
		{
			DRAVEVIO.Robotics.Paint.IO.FileServices.FileServices fileServices;
			Monitor.Enter(m_JoggingConfiguration);
			try{
				fileServices = ((DRAVEVIO.Robotics.Paint.TPU.Hardware.Hardware) m_iTpuApplication.Hardware).PersistentFileSystem;
				if (fileServices.FileExists("JoystickCalibrationData.xml"))
				{
					try
					{
						Stream file = fileServices.Get("JoystickCalibrationData.xml");
						m_JoggingConfiguration.Calibration.SetCalibrationData(DRAVEVIO.Robotics.Paint.IO.FileServices.File.ReadToEnd(file));
					}
					catch(Exception ex)
					{
						try{fileServices.DeleteFile("JoystickCalibrationData.xml");}catch{};
						DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
					}
				}
			}finally{Monitor.Exit(m_JoggingConfiguration);}
		}
		
		/// <summary>
		/// Tests the simulate bit; master is released if held, so the next joystick switch-on has
		/// to request it again.
		/// </summary>
		void m_Controller_ModeChanged(DRAVEVIO.Robotics.Paint.Controller.IRC5.Controller sender, DRAVEVIO.Robotics.Paint.Controller.IRC5.ControllerMode value, DRAVEVIO.Robotics.Paint.Controller.IRC5.AutoConditionRequest[] conditions)
		{
			try
			{
				// Disable jogging when simulate, #ITR7285
				if((value & DRAVEVIO.Robotics.Paint.Controller.IRC5.ControllerMode.Simulate) != 0)
				{
					m_bJogging = false;
					
					if (m_HasMaster)
						m_Controller.Motion.ReleaseMaster();
					
					m_HasMaster = false;
				}
				else
					m_bJogging = true;
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
		}		
		
		/// <summary>
		/// Loaded on first access and cached.
		/// </summary>
		private Resources LocalResources 
		{
			get
			{
				if (m_LocalResources == null)
				{
					m_LocalResources = ResourceManager.Instance.LoadResources("DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging");
				}
				return m_LocalResources;
			}
		} Resources m_LocalResources = null;
		
		protected override void Main()
		{
			try
			{
				// In CtrlOpMode the loop never starts.
				if (m_Controller.State == DRAVEVIO.Robotics.Paint.Controller.IRC5.ControllerState.CtrlOpMode)
					return;
				
				M.Jogging jogging = m_Controller.Motion.Jogging;
				DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick.Joystick joystick = (m_iTpuApplication.Hardware as DRAVEVIO.Robotics.Paint.TPU.Hardware.Hardware).Joystick;
				joystick.JoystickEvent +=new Handler<Joystick, JoystickEventType>(joystick_JoystickEvent);
				
				// Sent with each command; re-read from the controller when a send returns the code
				// checked below.
				int joggingChangeCount = 1;
				
				int[] SEND_JOG_DATA = new int[6];
				
				joystick.Calibration.Max = 2048;
				
				uint result;
				int timeTicksStart, timeTimeout;
				try
				{
					_joggingPollRate = jogging.PollRate;
				}
				catch(Exception ex)
				{
					DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
				}
				timeTicksStart = Environment.TickCount;
				
				while (true) // We never end this thread
				{
					try{
						// Calculate for how long this signal should be sent
						timeTimeout = _pollRate - (Environment.TickCount - timeTicksStart);
						if (timeTimeout > 0)		
							m_eventJoystick.WaitOne(timeTimeout, false);
						
						timeTicksStart = Environment.TickCount;
						
						// The jog path runs only outside calibration; during calibration, raw
						// positions go to the calibration and nothing is sent.
						if (m_JoggingConfiguration.Calibration.Mode == CalibrationMode.None)
						{
							if (m_bJogging)
							{
								int[] joystickPosition = joystick.Position;
								// An uncalibrated joystick sends nothing.
								if (m_JoggingConfiguration.Calibration.Calibrated)
								{
									// Normalize the values to a maximum range of 
									// 0..100
									m_JoggingConfiguration.Calibration.NomalizeData(ref joystickPosition);
									// Update jog matrix data
									m_JoggingConfiguration.UpdateJoggingVector(ref SEND_JOG_DATA, joystickPosition);
									
									try
									{
										// Send data to robot
										if (m_HasMaster && !m_BlockJogging)
										{
											// Send jogging data to Jogging object in execution
											result = jogging.SendJogCommand(SEND_JOG_DATA, joggingChangeCount);
											// On this result the change count is refreshed and
											// master requested again, so the next pass sends with
											// the new count.
											if(result == 0xC0042314)
											{
												joggingChangeCount = jogging.ChangeCount;
												// try to request master when jogging changed
												m_Controller.Motion.RequestMaster();
											}
										}
									}
									catch(Exception ex)
									{
										DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
									}
								}
							}
						}
						else
						{
							// Jogging is not enabled, performing calibration.
							int[] joystickPosition = joystick.Position;
							try
							{
								if (joystickPosition != null)
								{
									m_JoggingConfiguration.Calibration.Calibrate(joystickPosition);
								}
							}
							catch(Exception ex)
							{
								DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
							}
						}
					}
					catch(Exception ex)
					{
						DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
					}
				}
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
		}
		/// <summary>
		/// Removes the 400 centre and a 50 dead band on both sides: 470 becomes 20, 420 becomes 0,
		/// and 330 becomes -20.
		/// </summary>
		private void NormalizeJoystickPositions(ref int[] values) 
		{
			//# Remove offset and dead band:
			// Center: 400
			for(int x = 0; x < values.Length; x++) 
			{
				values[x] = values[x] - 400;
				if (values[x] < 0) 
				{
					// Dead band
					if (values[x] > -50) values[x] = 0; else values[x] = values[x] + 50;
				}else
					if (values[x] < 50) values[x] = 0; else values[x] = values[x] - 50;
				
			}
		}
		
		private static int[] _ZeroVector = new int[6] {0,0,0,0,0,0};
		
		/// <summary>
		/// Switch-off clears the master flag so the loop stops sending, sends a zero vector,
		/// releases master and returns to the idle period. Switch-on sets the block flag, switches
		/// to the jogging period and requests master only when jogging is enabled. Every event
		/// wakes the loop.
		/// </summary>
		private void joystick_JoystickEvent(Joystick sender, JoystickEventType value)
		{
			switch(value)
			{
				// Switch off jogging and release master.
				case JoystickEventType.SwitchOff:
					m_HasMaster = false;
					m_Controller.Motion.Jogging.SendJogCommand(_ZeroVector, m_Controller.Motion.Jogging.ChangeCount);
					m_Controller.Motion.ReleaseMaster();
					_pollRate = _idlePollRate;
						
					break;
					
				// Handles Switch On and Position Change on joystick.
				case JoystickEventType.SwitchOn: 
				
				
					// Flip the flag indicating if jogging is blocked.
					if (((m_iTpuApplication.Hardware as DRAVEVIO.Robotics.Paint.TPU.Hardware.Hardware).Keyboard.IsKeypressed(DRAVEVIO.Robotics.Paint.TPU.enumKeys.Leftarm) 
						|| (m_iTpuApplication.Hardware as DRAVEVIO.Robotics.Paint.TPU.Hardware.Hardware).Keyboard.IsKeypressed(DRAVEVIO.Robotics.Paint.TPU.enumKeys.Rightarm)))
						m_BlockJogging = true;
					else
						m_BlockJogging = false;
					
					_pollRate = _joggingPollRate;
					
					// Only request master if jogging is enabled.
					if (m_bJogging)
						if (m_Controller.Motion.RequestMaster())
							m_HasMaster = true;
						
						
					break;
			}
			m_eventJoystick.Set();
		}
		
		/// <summary>
		/// Runs in the background so Initialize returns at once. The joystick must be set before
		/// calibration is loaded, because Calibration throws without it, and the controller is
		/// fetched before the loop starts because Main uses it. The mode handler is then called
		/// once with the current mode to set the initial jogging flag.
		/// </summary>
		void ITpuPlugIn.Initialize(ITpuApplication iTpuApplication)
		{
			System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(_ =>
			{
			try{
			
			m_iTpuApplication = iTpuApplication;
			m_JoggingConfiguration.Joystick = (m_iTpuApplication.Hardware as DRAVEVIO.Robotics.Paint.TPU.Hardware.Hardware).Joystick;
			LoadCalibrationData(false); // no longer activate calibration screen, notify shortly, ignore failure!
			
			// Inform any listener
			ITpuStartup iTpuStartup = iTpuApplication as ITpuStartup;
			if (iTpuStartup != null) iTpuStartup.Trace("Connecting the controller");
				
			m_Controller = TpuWindowBaseRobot.GetController();
			
			if (iTpuStartup != null) iTpuStartup.Trace("Starting jogging thread");			
			
			try
			{
				// Start the jogging thread
				m_Controller.ModeChanged += new Handler<DRAVEVIO.Robotics.Paint.Controller.IRC5.Controller, DRAVEVIO.Robotics.Paint.Controller.IRC5.ControllerMode, DRAVEVIO.Robotics.Paint.Controller.IRC5.AutoConditionRequest[]>(m_Controller_ModeChanged);
				
				if (m_Controller.State != DRAVEVIO.Robotics.Paint.Controller.IRC5.ControllerState.CtrlOpMode)
					/// There is no reason at all to start this thread in control op panel mode.
					base.Start(); 
				
				m_Controller_ModeChanged(m_Controller, m_Controller.Mode, null);
				base.Priority = ThreadPriority.AboveNormal;
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
			}catch(Exception ex){DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);}
			}));
		}
	}	
}
