using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Measures how long named code sections take (Begin/End pairs, nesting allowed). It only keeps
/// the totals; nothing is printed.
/// </summary>
public static class CodeProfiler
{
	private static readonly Dictionary<string, Stopwatch> sections = new Dictionary<string, Stopwatch>();

	public static void Begin(string name)
	{
		Stopwatch watch;
		if (!sections.TryGetValue(name, out watch))
		{
			watch = new Stopwatch();
			sections[name] = watch;
		}
		watch.Start();
	}

	public static void End(string name)
	{
		Stopwatch watch;
		if (sections.TryGetValue(name, out watch))
			watch.Stop();
	}
}
