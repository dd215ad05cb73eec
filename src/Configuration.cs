/*
 * Keeps one shared jogging setup: the list of jog modes read from an XML file in the Resources
 * folder beside the assembly, and the mechanical unit that the controller's jogging object
 * currently targets. It remembers a chosen Mode per unit name, so each unit keeps its own mode
 * when the unit is switched. The controller's unit-change and jog-mode-change notifications are
 * passed on through this class's own events, and it is hooked into those controller sources only
 * while it has subscribers. The jogging thread calls UpdateJoggingVector to turn joystick axes
 * into jog data. Joystick must be set before Calibration is read.
 */
namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using Xml = System.Xml;
	using System.Reflection;
	
	using DRAVEVIO.Robotics.Paint.IO;
	using DRAVEVIO.Robotics.Paint.TPU;
	using M = DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
	using DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick;
	using DRAVEVIO.Robotics.Paint.Logging;
	
	public class Configuration
	{
		/// <summary>
		/// Backing delegates for the custom events; null means no subscribers, and that also
		/// decides whether the class is attached to the controller's events.
		/// </summary>
		private event Handler<Configuration, M.MechanicalUnit> _unitChanged;
		private event Handler<Configuration, Mode> _joggingModeChanged;
		
		/// <summary>
		/// Created on first read of Instance.
		/// </summary>
		private static Configuration _configuration;
		
		Joystick _joystick = null;
		
		M.Jogging _jogging = null;
		/// <summary>
		/// Keyed by mechanical unit name; entries outlive unit switches, so switching back to a
		/// unit restores the mode stored for it.
		/// </summary>
		Dictionary<string, Mode> _dictJogModes = null;
		List<Mode> _lstModes = null;
		/// <summary>
		/// Null until Unit is first read or the controller reports a unit change; JogMode and
		/// JogModes read this field directly and do not trigger the lazy lookup.
		/// </summary>
		M.MechanicalUnit _mechanicalUnit;	// Cached reference;
		
		public List<Mode> AllModes { get { return _lstModes; } }
		
		public DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick.Joystick Joystick
		{
			get { return _joystick; }
			// Stores the joystick, then replaces its calibration curve with the ResponseCurve
			// element from the resource XML; a missing file or node, or a null joystick, throws
			// inside the try and is silently swallowed, leaving the existing curve.
			set
			{
				_joystick = value;
				
				try
				{
					// Select the resource file specific for the selected robot
					string moduleLocation = Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName;
					moduleLocation = Path.GetDirectoryName(moduleLocation) + @"\Resources\";
					
					Xml.XmlDocument xmlDocument = new Xml.XmlDocument();
					xmlDocument.Load(moduleLocation + "DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging.xml");
					_joystick.Calibration.Curve = new Curve((Xml.XmlElement) xmlDocument.SelectSingleNode("/Configuration/Joystick/ResponseCurve"));
				}catch{};
			}
		}
		
		public M.MechanicalUnit Unit
		{
			get 
			{
				if (_mechanicalUnit == null)
				{
					// Resolved lazily from the unit name that the controller's jogging object
					// holds.
					_mechanicalUnit = TpuWindowBaseRobot.GetController().Motion.GetMechanicalUnit(_jogging.MechanicalUnit);
				}
				return _mechanicalUnit; 
			}
			// Only writes the name to the controller; the cached unit and the events follow when
			// the controller raises MechanicalUnitChanged, which is handled only while UnitChanged
			// has subscribers. A null value is ignored.
			set
			{
				if (value != null)
					_jogging.MechanicalUnit = value.Name;
			}
		}
		
		public event Handler<Configuration, M.MechanicalUnit> UnitChanged
		{
			add
			{
				// The first subscriber attaches the controller handler; later subscribers only
				// join the delegate.
				if (_unitChanged == null || _unitChanged.GetInvocationList().Length < 1)
				{
					_jogging.MechanicalUnitChanged += new Handler<M.Jogging, string>(m_Jogging_MechanicalUnitChanged);
				}
				
				_unitChanged += value;
				// Protect event from faulting display of mode panel!
				try
				{
					// A new subscriber is called at once with the current unit so it can set up
					// its display; its exception is logged so the subscription still stands.
					value(this, Unit);
				}
				catch (Exception ex)
				{
					DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
				}
				
			}
			
			remove
			{
				_unitChanged -= value;
				// The last subscriber detaches the handler; removal through a new delegate
				// instance works because delegates compare equal by target and method.
				if (_unitChanged == null || _unitChanged.GetInvocationList().Length < 1)
				{
					_jogging.MechanicalUnitChanged -= new Handler<M.Jogging, string>(m_Jogging_MechanicalUnitChanged);
				}
			}
		}
		
		/// <summary>
		/// Moves the jog-mode subscription from the old unit to the new one and refreshes the
		/// cache, then raises UnitChanged and JoggingModeChanged, the latter with the new unit's
		/// stored or actual mode.
		/// </summary>
		private void m_Jogging_MechanicalUnitChanged(M.Jogging sender, string value)
		{
			try
			{
				// Note that _mechanicalUnit points at the previous
				// unit at this time!
				if (_joggingModeChanged != null)
				{
					// Must happen before the cache is overwritten, since afterwards the old unit
					// reference is gone and its handler could not be removed.
					_mechanicalUnit.JoggingModeChanged -= new Handler<M.MechanicalUnit, M.JoggingMode>(_unit_JoggingModeChanged);
				}
				
				_mechanicalUnit = TpuWindowBaseRobot.GetController().Motion.GetMechanicalUnit(value);
				
				if (_joggingModeChanged != null)
				{
					_mechanicalUnit.JoggingModeChanged += new Handler<M.MechanicalUnit, M.JoggingMode>(_unit_JoggingModeChanged);
				}
				
				if (_unitChanged != null)
					_unitChanged(this, TpuWindowBaseRobot.GetController().Motion.GetMechanicalUnit(value));
				
				if (_joggingModeChanged != null)
					_joggingModeChanged(this, JogMode);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
		}
		
		/// <summary>
		/// Changes are immediatly notified through OnJogModeChanged.
		/// </summary>
		public Mode JogMode 
		{
			get
			{
				if (_mechanicalUnit == null)
					return null;
				
				// A mode stored for this unit takes precedence over the mode the robot reports.
				if (_dictJogModes.ContainsKey(_mechanicalUnit.Name)) 
				{
					// Return the stored value
					return _dictJogModes[_mechanicalUnit.Name];
				}
				else
				{
					// Get the actual jog mode from the robot
					M.JoggingMode mode = _mechanicalUnit.JoggingMode;
					// The first Mode whose JoggingMode matches the robot's is cached and returned;
					// if none match, for example with an empty mode list, null is returned and
					// nothing is cached.
					foreach(Mode m in AllModes)
					{
						if (m.JoggingMode == mode)
						{
							_dictJogModes[_mechanicalUnit.Name] = m;
							return m;
						}
					}
				}
				
				return null;
			}
			// Stores the mode for the current unit and then either writes it to the robot or, if
			// the robot already has it, only raises the event. A failed write is logged, and the
			// event is still raised with the requested mode.
			set 
			{
				if (_mechanicalUnit == null)
					throw new Exception("TPU.Screens.Jogging.Configuration::SetJogMode(...): Invalid parameter: unit == null");
				
				if (value == null)
					throw new Exception("TPU.Screens.Jogging.Configuration::SetJogMode(...): Invalid parameter: mode == null");
				
				// External units and positioners are left unchanged: nothing is stored and no
				// event is raised.
				if ((Unit.Type == M.UnitType.External)  || (Unit.Type == M.UnitType.Positioner)) return;
				
				
				/// change state immediately
				if (_dictJogModes.ContainsKey(_mechanicalUnit.Name))
				{
					// Don't use Unit.JoggingMode (might trigger an endless loop sequence of events);
					_dictJogModes[_mechanicalUnit.Name] = value;
				}
				else
				{
					_dictJogModes.Add(_mechanicalUnit.Name, value);
				}
				
				try
				{
					// Don't set the robot in jog mode, but just notify the change
					if (_mechanicalUnit.JoggingMode == value.JoggingMode)
					{
						FireJogModeChanged(value);
						return;
					}
					
					// The robot may answer with its own JoggingModeChanged, which reaches
					// _unit_JoggingModeChanged and raises the event again with the stored mode.
					_mechanicalUnit.JoggingMode = value.JoggingMode; // Don't use JogMode field, that will trigger an endless loop
				}
				catch(Exception ex)
				{
					DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
				}
				FireJogModeChanged(value);
			}
		}
		/// <summary>
		/// Keeps a throwing subscriber from breaking the setter.
		/// </summary>
		private void FireJogModeChanged(Mode value)
		{
			try
			{
				if (_joggingModeChanged != null)
					_joggingModeChanged(this, value);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
		}
	
			
		
		public event Handler<Configuration, Mode> JoggingModeChanged
		{
			add 
			{
				// Same pattern as UnitChanged; reading Unit here resolves the unit lazily if
				// needed, and the new subscriber is called at once with the current mode.
				if (_joggingModeChanged == null || _joggingModeChanged.GetInvocationList().Length < 1)
				{
					Unit.JoggingModeChanged += new Handler<M.MechanicalUnit, M.JoggingMode>(_unit_JoggingModeChanged);
				}
				
				_joggingModeChanged += value;
				/// protect call from exception, this callback invocation will block actually jogging!
				/// catch, log and ignore
				try
				{
					value(this, JogMode);
				}
				catch (Exception ex)
				{
					DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
				}
			}
			remove
			{
				_joggingModeChanged -= value;
				if (_joggingModeChanged == null || _joggingModeChanged.GetInvocationList().Length < 1)
				{
					_mechanicalUnit.JoggingModeChanged -= new Handler<M.MechanicalUnit, M.JoggingMode>(_unit_JoggingModeChanged);
				}
			}
		}
		
		/// <summary>
		/// Ignores the raw controller value and reports JogMode, so a mode stored in the dictionary
		/// wins over what the robot reports.
		/// </summary>
		private void _unit_JoggingModeChanged(M.MechanicalUnit sender, M.JoggingMode value)
		{
			try
			{
				if (_joggingModeChanged != null)
					_joggingModeChanged(this, JogMode);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
		}
		
		/// <summary>
		/// AxisByAxis modes are always offered; Linear and Reorient only when the current unit has
		/// at least MinAxis axes, so MinAxis 6 on a 4-axis unit drops them. Modes of any other type
		/// are left out. Needs a resolved unit.
		/// </summary>
		public List<Mode> JogModes 
		{
			get 
			{
				List<Mode> lstMode = new List<Mode>();
				
				foreach(Mode m in AllModes)
				{
					if (m.JoggingMode == M.JoggingMode.AxisByAxis)
					{
						lstMode.Add(m);
					}
					else
						if (m.JoggingMode == M.JoggingMode.Linear)
					{
						if (_mechanicalUnit.Axes.Count >= m.MinAxis)
						{
							lstMode.Add(m);
						}
					}
						else
							if (m.JoggingMode == M.JoggingMode.Reorient)
					{
						if (_mechanicalUnit.Axes.Count >= m.MinAxis)
						{
							lstMode.Add(m);
						}
					}
				}
				
				return lstMode;
			}
		}
	
		/// <summary>
		/// A Mode element that fails to parse is logged and skipped. If the file itself cannot be
		/// loaded, the exception is logged and the mode list, dictionary and jogging reference stay
		/// null.
		/// </summary>
		private Configuration()
		{
			try
			{
				
				// Select the resource file specific for the selected robot
				string moduleLocation = Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName;
				moduleLocation = Path.GetDirectoryName(moduleLocation) + @"\Resources\";
				
				Xml.XmlDocument xmlDocument = new Xml.XmlDocument();
				xmlDocument.Load(moduleLocation + "DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging.xml");
				_lstModes = new List<Mode>();
				foreach(Xml.XmlElement elt in xmlDocument.SelectNodes("/Configuration/Jogging/Modes/Mode"))
				{
					try
					{
						Mode m = new Mode(elt);
						_lstModes.Add(m);
					}
					catch(Exception ex)
					{
						DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
					}
				}

				_dictJogModes = new Dictionary<string, Mode>();
				_jogging = TpuWindowBaseRobot.GetController().Motion.Jogging;
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
		}
		
		public static Configuration Instance
		{
			get { 
				if (_configuration == null) {
					_configuration = new Configuration();
				}
				return _configuration; 
			}
		}
		
		/// <summary>
		/// With no current mode the vector is zeroed, so no motion is requested; otherwise the work
		/// is passed to the mode's own mapping.
		/// </summary>
		internal void UpdateJoggingVector(ref int[] joggingVector, int[] joystickPosition)
		{
			Mode joggingMode = JogMode;
			if (joggingMode == null)
			{
				for(int i = 0; i < joggingVector.Length; i++) 
				{
					joggingVector[i] = 0;
				}
				return;
			}
			
			joggingMode.UpdateJoggingVector(ref joggingVector, joystickPosition);
		}		
		
		/// <summary>
		/// Throws until Joystick has been set.
		/// </summary>
		public Calibration Calibration
		{
			get 
			{ 
				if (Joystick == null)
					throw new Exception(GetType().ToString() + "Calibration{get}: Joystick instance not set yet.");
				
				return Joystick.Calibration;
			}
		}
	}
}
