// Stand-in for the host's base library: delegates, logging, threads and the string tables.
namespace DRAVEVIO.Robotics.Paint
{
	public delegate void Handler();
	public delegate void Handler<T>(T value);
	public delegate void Handler<S, V>(S sender, V value);
	public delegate void Handler<S, V1, V2>(S sender, V1 value1, V2 value2);

	public class EventArgs<T> : System.EventArgs
	{
		public EventArgs(T value) { Value = value; }
		public T Value { get; }
	}
}

namespace DRAVEVIO.Robotics.Paint.Logging
{
	/// <summary>Writes log lines to standard error.</summary>
	public static class Log
	{
		public enum Severity { Debug, INFORMATION, Warning, Error }

		public static void Exception(System.Exception ex) { System.Console.Error.WriteLine("Exception: " + ex); }

		public static void Msg(Severity severity, string text) { System.Console.Error.WriteLine(severity + ": " + text); }
	}
}

namespace DRAVEVIO.Robotics.Paint.Threading
{
	using System.Collections.Concurrent;

	/// <summary>A background thread running Main.</summary>
	public abstract class Thread
	{
		System.Threading.Thread _thread;
		System.Threading.ThreadPriority _priority = System.Threading.ThreadPriority.Normal;

		public string Name { get; set; }

		public System.Threading.ThreadPriority Priority
		{
			get { return _priority; }
			set { _priority = value; if (_thread != null) _thread.Priority = value; }
		}

		public void Start()
		{
			_thread = new System.Threading.Thread(Main) { IsBackground = true, Name = Name, Priority = _priority };
			_thread.Start();
		}

		protected abstract void Main();
	}

	/// <summary>Runs the jobs added to it one after another on its own thread.</summary>
	public class WorkerThread : Thread
	{
		readonly BlockingCollection<JobBase> _jobs = new BlockingCollection<JobBase>();

		public abstract class JobBase
		{
			public abstract void Main();
		}

		public WorkerThread()
		{
			Name = "WorkerThread";
			Start();
		}

		public void AddJob(JobBase job) { _jobs.Add(job); }

		protected override void Main()
		{
			foreach (JobBase job in _jobs.GetConsumingEnumerable())
			{
				try { job.Main(); }
				catch (System.Exception ex) { Logging.Log.Exception(ex); }
			}
		}
	}
}

namespace DRAVEVIO.Robotics.Paint.Resources
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;

	/// <summary>
	/// Loads string tables named after a namespace from the Resources folder beside the assemblies:
	/// Resources/NAME.Strings.xml with String elements (attribute ID, text as content).
	/// </summary>
	public class ResourceManager
	{
		public static ResourceManager Instance { get; } = new ResourceManager();

		readonly Dictionary<string, Resources> _loaded = new Dictionary<string, Resources>();

		public Resources LoadResources(string name)
		{
			lock (_loaded)
			{
				Resources resources;
				if (!_loaded.TryGetValue(name, out resources))
				{
					resources = new Resources();
					string file = Path.Combine(TPU.TpuControlBase.ResourceFolder, name + ".Strings.xml");
					if (File.Exists(file))
					{
						XmlDocument document = new XmlDocument();
						document.Load(file);
						foreach (XmlElement element in document.SelectNodes("/Strings/String"))
							resources.Strings[element.GetAttribute("ID")] = element.InnerText;
					}
					_loaded[name] = resources;
				}
				return resources;
			}
		}
	}

	/// <summary>A string table; an ID it lacks is given back as it is, an enum value by its name.</summary>
	public class Resources
	{
		internal readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

		public string GetString(string id)
		{
			string text;
			return Strings.TryGetValue(id, out text) ? text : id;
		}

		public string GetString(Enum value) { return GetString(value.ToString()); }
	}
}

namespace DRAVEVIO.Robotics.Paint.IO.FileServices
{
	using System.IO;

	/// <summary>Stand-in for the pendant's flash file system: one folder on disk.</summary>
	public class FileServices
	{
		readonly string _folder;

		public FileServices(string folder)
		{
			_folder = folder;
			Directory.CreateDirectory(folder);
		}

		string PathOf(string name) { return Path.Combine(_folder, name); }

		public bool FileExists(string name) { return System.IO.File.Exists(PathOf(name)); }

		public Stream Get(string name) { return System.IO.File.OpenRead(PathOf(name)); }

		public void DeleteFile(string name) { System.IO.File.Delete(PathOf(name)); }

		public File CreateFile(string name) { return new File(PathOf(name)); }
	}

	public class File
	{
		readonly string _path;

		internal File(string path) { _path = path; }

		public static string ReadToEnd(Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream)) return reader.ReadToEnd();
		}

		public static void WriteAllText(File file, string text) { System.IO.File.WriteAllText(file._path, text); }
	}
}
