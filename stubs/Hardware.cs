// Stand-in for the pendant's hardware (a device): the joystick, whose readings and enabling switch
// are set by whoever drives it, the keyboard as the host reports it, and the flash file system.
// Calibration is a small working replacement: it learns each axis's range and centre and turns raw
// readings into jog values through the response curve.
namespace DRAVEVIO.Robotics.Paint.TPU.Hardware
{
	using System.Collections.Generic;
	using DRAVEVIO.Robotics.Paint.IO.FileServices;

	public class Hardware
	{
		public Hardware(Joystick.Joystick joystick, Keyboard keyboard, FileServices persistentFileSystem)
		{
			Joystick = joystick;
			Keyboard = keyboard;
			PersistentFileSystem = persistentFileSystem;
		}

		public Joystick.Joystick Joystick { get; }
		public Keyboard Keyboard { get; }
		public FileServices PersistentFileSystem { get; }
	}

	/// <summary>The keys held down, as the host reports them.</summary>
	public class Keyboard
	{
		readonly HashSet<enumKeys> _pressed = new HashSet<enumKeys>();

		public void Press(enumKeys key) { lock (_pressed) _pressed.Add(key); }

		public void Release(enumKeys key) { lock (_pressed) _pressed.Remove(key); }

		public bool IsKeypressed(enumKeys key) { lock (_pressed) return _pressed.Contains(key); }
	}
}

namespace DRAVEVIO.Robotics.Paint.TPU.Hardware.Joystick
{
	using System;
	using System.Globalization;
	using System.Text;
	using System.Xml;
	using DRAVEVIO.Robotics.Paint.IO.FileServices;

	public enum JoystickEventType { SwitchOn, SwitchOff }

	public enum CalibrationMode { None, StickMovement, ZeroPoint }

	public class Joystick
	{
		bool _switchPressed;

		public Joystick(string id, int[] position)
		{
			ID = id;
			Position = position;
		}

		public string ID { get; }
		/// <summary>The raw axis readings.</summary>
		public int[] Position { get; set; }
		public Calibration Calibration { get; } = new Calibration();

		public event Handler<Joystick, JoystickEventType> JoystickEvent;

		/// <summary>The enabling switch; pressing or letting go raises JoystickEvent.</summary>
		public bool SwitchPressed
		{
			get { return _switchPressed; }
			set
			{
				_switchPressed = value;
				JoystickEvent?.Invoke(this, value ? JoystickEventType.SwitchOn : JoystickEventType.SwitchOff);
			}
		}
	}

	/// <summary>
	/// Response curve: points In (deflection, percent) to Out (jog value, percent), joined by
	/// straight lines.
	/// </summary>
	public class Curve
	{
		readonly double[] _in, _out;

		public Curve(XmlElement element)
		{
			XmlNodeList points = element.SelectNodes("Point");
			_in = new double[points.Count];
			_out = new double[points.Count];
			for (int i = 0; i < points.Count; i++)
			{
				_in[i] = double.Parse(((XmlElement) points[i]).GetAttribute("In"), CultureInfo.InvariantCulture);
				_out[i] = double.Parse(((XmlElement) points[i]).GetAttribute("Out"), CultureInfo.InvariantCulture);
			}
			if (points.Count < 2) throw new FormatException("A response curve needs two points at least.");
		}

		internal double Apply(double percent)
		{
			for (int i = 1; i < _in.Length; i++)
				if (percent <= _in[i])
					return _out[i - 1] + (percent - _in[i - 1]) * (_out[i] - _out[i - 1]) / (_in[i] - _in[i - 1]);
			return _out[_out.Length - 1];
		}
	}

	public class Calibration
	{
		int[] _min = new int[0], _centre = new int[0], _max = new int[0];

		public CalibrationMode Mode { get; set; }
		/// <summary>The largest jog value NomalizeData gives.</summary>
		public int Max { get; set; }
		public Curve Curve { get; set; }

		public event EventHandler<EventArgs<int[]>> PositionChanged;

		public bool Calibrated
		{
			get
			{
				lock (this)
				{
					if (_min.Length == 0) return false;
					for (int i = 0; i < _min.Length; i++)
						if (!(_min[i] < _centre[i] && _centre[i] < _max[i])) return false;
					return true;
				}
			}
		}

		/// <summary>Learns from a reading: the range in StickMovement, the centre in ZeroPoint.</summary>
		public void Calibrate(int[] position)
		{
			lock (this)
			{
				if (_min.Length != position.Length)
				{
					_min = (int[]) position.Clone();
					_max = (int[]) position.Clone();
					_centre = (int[]) position.Clone();
				}
				for (int i = 0; i < position.Length; i++)
				{
					if (Mode == CalibrationMode.StickMovement)
					{
						_min[i] = Math.Min(_min[i], position[i]);
						_max[i] = Math.Max(_max[i], position[i]);
					}
					else if (Mode == CalibrationMode.ZeroPoint)
						_centre[i] = position[i];
				}
			}
			PositionChanged?.Invoke(this, new EventArgs<int[]>((int[]) position.Clone()));
		}

		/// <summary>Turns raw readings into -Max..Max around the centre, through the curve.</summary>
		public void NomalizeData(ref int[] position)
		{
			lock (this)
			{
				int[] result = new int[position.Length];
				for (int i = 0; i < position.Length; i++)
				{
					int deflection = position[i] - _centre[i];
					double fraction = Math.Min(1.0, (double) Math.Abs(deflection) / (deflection > 0 ? _max[i] - _centre[i] : _centre[i] - _min[i]));
					double percent = Curve == null ? fraction * 100 : Curve.Apply(fraction * 100);
					result[i] = Math.Sign(deflection) * (int) Math.Round(percent * Max / 100);
				}
				position = result;
			}
		}

		public string GetCalibrationData(string id)
		{
			lock (this)
			{
				StringBuilder text = new StringBuilder("<JoystickCalibration ID=\"" + id + "\">");
				for (int i = 0; i < _min.Length; i++)
					text.AppendFormat("<Axis Min=\"{0}\" Centre=\"{1}\" Max=\"{2}\"/>", _min[i], _centre[i], _max[i]);
				return text.Append("</JoystickCalibration>").ToString();
			}
		}

		/// <summary>Takes data written by GetCalibrationData; throws on text it cannot read.</summary>
		public void SetCalibrationData(string text)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			XmlNodeList axes = document.SelectNodes("/JoystickCalibration/Axis");
			if (document.DocumentElement.Name != "JoystickCalibration") throw new FormatException("Not joystick calibration data.");
			int[] min = new int[axes.Count], centre = new int[axes.Count], max = new int[axes.Count];
			for (int i = 0; i < axes.Count; i++)
			{
				XmlElement axis = (XmlElement) axes[i];
				min[i] = int.Parse(axis.GetAttribute("Min"));
				centre[i] = int.Parse(axis.GetAttribute("Centre"));
				max[i] = int.Parse(axis.GetAttribute("Max"));
			}
			lock (this) { _min = min; _centre = centre; _max = max; }
		}

		public void ResetCalibrationData()
		{
			lock (this) { _min = _centre = _max = new int[0]; }
		}

		public bool CalibrationFileExists(FileServices fileServices) { return fileServices.FileExists("JoystickCalibrationData.xml"); }
	}
}
