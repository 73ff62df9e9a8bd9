using System;
using System.Linq;

namespace Play
{
	// `dotnet run --project play [-- COMMANDS]`: starts at PreStartUI, then reads commands (from the arguments,
	// separated by ';', else from standard input): frames N | until SCENE [N] | click PATH [HANDLER] | press PATH on|off [HANDLER] | drag PATH DX DY | type PATH TEXT | screen | scene | quit.
	public static class Program
	{
		public static void Main(string[] args)
		{
			Host.Start();
			Host.Frames(1);
			if (args.Length > 0)
			{
				foreach (string cmd in string.Join(" ", args).Split(';'))
					if (!Run(cmd.Trim()))
						return;
				return;
			}
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!Run(line.Trim()))
					return;
		}

		static bool Run(string line)
		{
			// Words are split on spaces; a path with spaces goes in double quotes ("UI Root/m_btnBank").
			string[] w = System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<System.Text.RegularExpressions.Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
			if (w.Length == 0)
				return true;
			switch (w[0])
			{
				case "frames": Host.Frames(w.Length > 1 ? int.Parse(w[1]) : 1); break;
				case "until":
					bool ok = Host.RunUntil(() => Host.CurrentScene == w[1], w.Length > 2 ? int.Parse(w[2]) : 3000);
					Console.WriteLine(ok ? "in " + w[1] : "not in " + w[1] + " (scene " + Host.CurrentScene + ")");
					break;
				case "click": Console.WriteLine(Host.Click(w[1], w.Length > 2 ? w[2] : null)); break;
				case "press": Console.WriteLine(Host.Press(w[1], w[2] == "on", w.Length > 3 ? w[3] : null)); break;
				case "type": Console.WriteLine(Host.Type(w[1], string.Join(" ", w.Skip(2)))); break;
				case "drag": Console.WriteLine(Host.Drag(w[1], new UnityEngine.Vector2(float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[3], System.Globalization.CultureInfo.InvariantCulture)))); break;
				case "screen": Console.Write(Host.Screen()); break;
				case "scene": Console.WriteLine(Host.CurrentScene); break;
				case "quit": return false;
				default: Console.WriteLine("commands: frames N | until SCENE [N] | click PATH [HANDLER] | press PATH on|off [HANDLER] | drag PATH DX DY | type PATH TEXT | screen | scene | quit"); break;
			}
			return true;
		}
	}
}
