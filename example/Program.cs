// Example host. The engine's real host, Dynamics GP, creates the ElravioMain control through COM and calls its
// public methods; this program does the same from a calls file: one call a line, the method's name and then its
// arguments (out parameters left out), separated by spaces, "quoted" where they hold spaces; # starts a comment.
// It prints each result and out parameter, and GetLastError() after a false. While a window of the engine is
// open at the end, it keeps the message loop running until the window closes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IxriZa;

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: ExampleHost.exe CALLSFILE");
			return 2;
		}
		ElravioMain engine = new ElravioMain();
		foreach (string line in File.ReadAllLines(args[0]))
		{
			List<string> words = Regex.Matches(line.Trim(), "\"([^\"]*)\"|(\\S+)").Cast<Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
			if (words.Count == 0 || words[0].StartsWith("#"))
				continue;
			MethodInfo method = typeof(ElravioMain).GetMethods().FirstOrDefault(m => m.Name == words[0]
				&& m.GetParameters().Count(p => !p.IsOut) == words.Count - 1);
			if (method == null)
			{
				Console.WriteLine(line + "  => no such method with " + (words.Count - 1) + " arguments");
				continue;
			}
			ParameterInfo[] parameters = method.GetParameters();
			object[] values = new object[parameters.Length];
			for (int i = 0, w = 1; i < parameters.Length; i++)
			{
				if (!parameters[i].IsOut)
					values[i] = Convert.ChangeType(words[w++], parameters[i].ParameterType, CultureInfo.InvariantCulture);
			}
			object result = method.Invoke(engine, values);
			Console.Write(line.Trim() + "  => " + result);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].IsOut)
					Console.Write(", " + parameters[i].Name + " = " + values[i]);
			}
			Console.WriteLine();
			if (false.Equals(result))
				Console.WriteLine("    GetLastError: " + engine.GetLastError());
			Application.DoEvents();
		}
		if (Application.OpenForms.Count > 0)
			Application.Run(Application.OpenForms[0]);
		return 0;
	}
}
