/// <summary>
/// Starts the application by passing the OtoReporterScript main routine, the name "otoreporter.php"
/// and the entry assembly's directory to ScriptContext.RunApplication; Main only calls Run with its
/// arguments.
/// </summary>
internal sealed class PhpReportLauncher
{
	static PhpReportLauncher()
	{
	}
#region Constructors
internal PhpReportLauncher()
{
}
#endregion
#region Static Routines
#region Main
/// <summary>Application entry point.</summary>
[System.STAThread]
public static void Run(string[]/*!!*/ args)
{
	PHP.Core.ScriptContext.RunApplication(
		new PHP.Core.MainRoutineDelegate(global::Messaging.Data.OtoReporterScript.@i),
		@"otoreporter.php",
		System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location));
}
#endregion
static void Main(string[] args) { Run(args); }
#endregion
}
