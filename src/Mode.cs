/*
 * Holds one jog mode read from an XML Mode element: its ID, the controller jogging mode, a
 * joystick mapping, a minimum axis count, and an optional icon and axis labels.
 * UpdateJoggingVector uses the mapping to route joystick axes into the six-slot jog vector sent to
 * the robot.
 */
namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	using System;
	using Xml = System.Xml;
	using System.Reflection;
	using M = DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
	using System.Drawing;
	using DRAVEVIO.Robotics.Paint.Logging;

	public class Mode
	{
		string m_ID;
		M.JoggingMode m_JoggingMode;
		/// <summary>
		/// Entry i decides where joystick axis i goes: 0 leaves it unused, +n copies it into slot
		/// n-1, and -n copies it negated.
		/// </summary>
		int[] m_JoystickMapping;
		int m_MinAxis;
		Image m_Image = null;
		string[] m_JoystickMappingsText = null;
		
		public string ID { get { return m_ID; } }
		public M.JoggingMode JoggingMode { get { return m_JoggingMode; } }
		public int MinAxis { get { return m_MinAxis; } }
		public Image Image { get { return m_Image; } }
		public string[] JoystickMappingsText { get { return m_JoystickMappingsText; } }
		
		/// <summary>
		/// ID, DataMode and JoystickMapping are required; a missing attribute, a DataMode that is
		/// not an exact, case-sensitive enum name, or a non-numeric mapping throws.
		/// </summary>
		internal Mode(Xml.XmlElement xmlElement)
		{
			m_ID = xmlElement.Attributes["ID"].Value;
			m_JoggingMode = (DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion.JoggingMode) Enum.Parse(typeof(DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion.JoggingMode), xmlElement.Attributes["DataMode"].Value, false);
			// Comma separated, for example "1,-3,0,2".
			string[] field = xmlElement.Attributes["JoystickMapping"].Value.Split(new char[]{','});
			m_JoystickMapping = new int[field.GetLength(0)];
			for(int i = 0; i < field.GetLength(0); i++)
			{
				m_JoystickMapping[i] = Int32.Parse(field[i]);
			}
			
			// A missing or empty MinAxis gives 0, which passes any axis-count check.
			if (xmlElement.HasAttribute("MinAxis") && xmlElement.Attributes["MinAxis"].Value != "")
			{
				m_MinAxis = Int32.Parse(xmlElement.Attributes["MinAxis"].Value);
			}
			else
			{
				m_MinAxis = 0;
			}
			try
			{
				m_Image = null;
				
				// The icon path is relative to the resource folder; a load failure is logged,
				// Image stays null and the mode is still created.
				if(xmlElement.HasAttribute("Icon"))
				{
					m_Image = new Bitmap(TpuControlBase.ResourceFolder + xmlElement.Attributes["Icon"].Value);
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}

			try
			{
				m_JoystickMappingsText = null;
				
				if(xmlElement.HasAttribute("MappingsText"))
				{
					// Labels are separated by semicolons.
					m_JoystickMappingsText = xmlElement.Attributes["MappingsText"].Value.Split(new char[]{';'});
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Paint.Logging.Log.Exception(ex);
			}
		}
		
		/// <summary>
		/// Changes the jogging vector.
		/// </summary>
		/// <param name="joggingVector">This vector always has six values.</param>
		/// <param name="joystickPosition">The joysticks can have two, four or six values.</param>
		public void UpdateJoggingVector(ref int[] joggingVector, int[] joystickPosition)
		{
			// Reset jogging vector
			int i;
			// Cleared first so slots that no axis maps to send zero.
			for(i = 0; i < joggingVector.GetLength(0); i++) joggingVector[i] = 0;
			
			i = 0;
			// Trace: mapping "2,-1" and joystick {30, 40} give vector[1] = 30, vector[0] = -40,
			// and zero elsewhere.
			foreach (int j in m_JoystickMapping)
			{
				if (j != 0)
				{
					// Only non-zero entries need a matching joystick axis.
					if(i >= joystickPosition.GetLength(0))
						throw new Exception("TPU.Screens.Jogging.Mode::UpdateJoggingVector(...): Missing joystick axis");
					
					if (Math.Abs(j) > joggingVector.GetLength(0))
						throw new Exception("TPU.Screens.Jogging.Mode::UpdateJoggingVector(...): offset index out of range");
					
					if (j > 0)
					{
						joggingVector[j - 1] = joystickPosition[i];
					}
					else
					{
						joggingVector[Math.Abs(j) - 1] = - joystickPosition[i];
					}
				}
				i++;
			}
		}		
	}
}
