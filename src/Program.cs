using System;

/// <summary>
/// The start: launches the game and plays the commands read from standard input until it ends.
/// An optional first argument seeds the random numbers.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Device device = Device.Launch(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
		string line;
		while((line = Console.ReadLine()) != null)
		{
			device.Run(line);
		}
	}
}
