// Host namespaces that the plug-in names in its usings but takes no type from. A namespace of a
// referenced assembly is seen only where a type stands in it, hence one empty internal class each.
namespace DRAVEVIO.Robotics.Paint.TPU.Controls.Internal { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.TPU.Controls.Robot.Devices { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.TPU.Screens.RobotBase { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.TPU.Services { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.TPU.Container { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.TPU.Resources { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.TPU.Hardware.Status { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.Controllers.RapidProxies { internal static class Marker { } }
namespace DRAVEVIO.Robotics.Paint.Users { internal static class Marker { } }
