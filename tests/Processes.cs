using System.Diagnostics;

// The relay, started once for the tests that play online.
public sealed class Relay : IDisposable
{
	readonly Process process = Start("Relay.dll");

	public Relay() => process.StandardOutput.ReadLine();
	public void Dispose() => process.Kill();

	public static Process Start(string program, string argument = "") => Process.Start(new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, program)} {argument}")
	{
		RedirectStandardInput = true,
		RedirectStandardOutput = true,
	});
}

// A second phone: the example as its own process, named and connected.
public sealed class Remote : IDisposable
{
	readonly Process process = Relay.Start("Example.dll", Path.GetTempFileName());
	readonly List<string> lines = [];

	public Remote(string name)
	{
		process.OutputDataReceived += (_, e) => { lock (lines) lines.Add(e.Data); };
		process.BeginOutputReadLine();
		Send(Phone.Connect(name));
	}

	public string Output { get { lock (lines) return string.Join("\n", lines); } }

	public void Send(params string[] input)
	{
		foreach (var line in input) process.StandardInput.WriteLine(line);
	}

	// Shows the screen until it holds the text.
	public string Show(string text = "")
	{
		string screen = "";
		Phone.Until(() =>
		{
			int from = Output.Length;
			Send("show");
			Phone.Until(() => (screen = Output[from..]).Contains("GUI:"));
			return screen.Contains(text);
		});
		return screen;
	}

	// Quits, and waits until the phone in this process has seen it leave.
	public void Dispose()
	{
		process.StandardInput.Close();
		process.WaitForExit();
		Phone.Until(() => Phone.Others.Length == 0);
	}
}
