// Stand-in for the robot controller (a device): it keeps the jogging settings and the last jog
// command it was sent, raises the events the plug-in listens to, and simulates no motion.
namespace DRAVEVIO.Robotics.Paint.Controller.IRC5
{
	using System;
	using System.Collections.Generic;
	using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
	using DRAVEVIO.Robotics.Paint.Controller.IRC5.Rapid;

	[Flags]
	public enum ControllerMode { NoMode = 0, Auto = 1, ManualReduced = 2, Manual = 4, AutoTest = 8, Simulate = 16 }

	public enum ControllerState { Init, MotorsOff, AutoMotors, CtrlOpMode }

	public class AutoConditionRequest { }

	public class Controller
	{
		readonly string _name;
		ControllerMode _mode;
		ControllerState _state;

		public Controller(string systemName, string name)
		{
			SystemName = systemName;
			_name = name;
		}

		public string SystemName { get; }
		public string GetName() { return _name; }
		public MotionDomain Motion { get; } = new MotionDomain();
		public RapidDomain Rapid { get; } = new RapidDomain();

		public event Handler<Controller, ControllerMode, AutoConditionRequest[]> ModeChanged;
		public event Handler<Controller, ControllerState> StateChanged;

		public ControllerMode Mode
		{
			get { return _mode; }
			set { _mode = value; ModeChanged?.Invoke(this, value, new AutoConditionRequest[0]); }
		}

		public ControllerState State
		{
			get { return _state; }
			set { _state = value; StateChanged?.Invoke(this, value); }
		}
	}

	/// <summary>The controller's motion domain: its units, jogging and the motion master.</summary>
	public class MotionDomain
	{
		readonly List<MechanicalUnit> _units = new List<MechanicalUnit>();

		public IList<MechanicalUnit> MechanicalUnits { get { return _units.AsReadOnly(); } }
		public Jogging Jogging { get; } = new Jogging();
		public bool IsMaster { get; private set; }

		public void AddMechanicalUnit(MechanicalUnit unit)
		{
			unit.Jogging = Jogging;
			_units.Add(unit);
		}

		public MechanicalUnit GetMechanicalUnit(string name) { return _units.Find(u => u.Name == name); }

		public bool RequestMaster() { return IsMaster = true; }

		public void ReleaseMaster() { IsMaster = false; }
	}

	public class RapidDomain
	{
		readonly Dictionary<string, Task> _tasks = new Dictionary<string, Task>();

		public Task GetTask(string name)
		{
			Task task;
			if (!_tasks.TryGetValue(name, out task))
				_tasks[name] = task = new Task();
			return task;
		}
	}
}

namespace DRAVEVIO.Robotics.Paint.Controller.IRC5.Rapid
{
	using System.Collections.Generic;

	/// <summary>A RAPID task with its data declarations.</summary>
	public class Task
	{
		readonly List<KeyValuePair<string, Variable>> _variables = new List<KeyValuePair<string, Variable>>();

		public void AddVariable(string dataType, string name) { _variables.Add(new KeyValuePair<string, Variable>(dataType, new Variable(name))); }

		public IList<Variable> GetVariables(string dataType)
		{
			return _variables.FindAll(v => v.Key == dataType).ConvertAll(v => v.Value);
		}
	}

	public class Variable
	{
		public Variable(string name) { Name = name; }
		public string Name { get; }
	}
}

namespace DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion
{
	using System.Collections.Generic;

	public enum JoggingMode { AxisByAxis, Linear, Reorient }
	public enum UnitType { Manipulator, Positioner, External }
	public enum CoordinateSystem { World, Base, Tool, WorkObject }
	public enum IncrementalSize { None, Small, Medium, Large }

	/// <summary>Jogging settings; every change moves ChangeCount, as the controller does.</summary>
	public class Jogging
	{
		public const uint JogSettingsChanged = 0xC0042314;

		string _unit = "";
		IncrementalSize _incrementalSize;

		public event Handler<Jogging, string> MechanicalUnitChanged;
		public event Handler<Jogging, IncrementalSize> IncrementalSizeChanged;

		public int PollRate { get; } = 100;
		public int ChangeCount { get; private set; } = 1;
		/// <summary>The jog vector the controller currently executes.</summary>
		public int[] JogCommand { get; private set; } = new int[6];

		public string MechanicalUnit
		{
			get { return _unit; }
			set { _unit = value; Changed(); MechanicalUnitChanged?.Invoke(this, value); }
		}

		public IncrementalSize IncrementalSize
		{
			get { return _incrementalSize; }
			set { _incrementalSize = value; Changed(); IncrementalSizeChanged?.Invoke(this, value); }
		}

		internal void Changed() { ChangeCount++; }

		public uint SendJogCommand(int[] vector, int changeCount)
		{
			if (changeCount != ChangeCount)
				return JogSettingsChanged;
			JogCommand = (int[]) vector.Clone();
			return 0;
		}
	}

	public class MechanicalUnit
	{
		JoggingMode _joggingMode;
		CoordinateSystem _coordinateSystem;
		string _tool, _workobject;

		public MechanicalUnit(string name, UnitType type, int axes, string task, bool activated, string tool, string workobject)
		{
			Name = name;
			Type = type;
			Task = task;
			Activated = activated;
			_tool = tool;
			_workobject = workobject;
			List<int> numbers = new List<int>();
			for (int i = 1; i <= axes; i++) numbers.Add(i);
			Axes = numbers.AsReadOnly();
		}

		internal Jogging Jogging;

		public string Name { get; }
		public UnitType Type { get; }
		public bool Activated { get; }
		public string Task { get; }
		public IList<int> Axes { get; }

		public event Handler<MechanicalUnit, JoggingMode> JoggingModeChanged;
		public event Handler<MechanicalUnit, CoordinateSystem> CoordinateSystemChanged;

		public JoggingMode JoggingMode
		{
			get { return _joggingMode; }
			set { _joggingMode = value; Changed(JoggingModeChanged, value); }
		}

		public CoordinateSystem CoordinateSystem
		{
			get { return _coordinateSystem; }
			set { _coordinateSystem = value; Changed(CoordinateSystemChanged, value); }
		}

		public string Tool
		{
			get { return _tool; }
			set { _tool = value; Changed<string>(null, value); }
		}

		public string Workobject
		{
			get { return _workobject; }
			set { _workobject = value; Changed<string>(null, value); }
		}

		void Changed<T>(Handler<MechanicalUnit, T> handler, T value)
		{
			if (Jogging != null) Jogging.Changed();
			handler?.Invoke(this, value);
		}
	}
}
