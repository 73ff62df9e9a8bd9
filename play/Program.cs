using System;
using System.Linq;

namespace Play
{
	// `dotnet run --project play [-- COMMANDS]`: starts at PreStartUI, then reads commands (from the arguments,
	// separated by ';', else from standard input): frames N | until SCENE [N] | click PATH [HANDLER] | screen | scene | quit.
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
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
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
				case "screen": Console.Write(Host.Screen()); break;
				case "scene": Console.WriteLine(Host.CurrentScene); break;
				case "quit": return false;
				default: Console.WriteLine("commands: frames N | until SCENE [N] | click PATH [HANDLER] | screen | scene | quit"); break;
			}
			return true;
		}
	}
}
