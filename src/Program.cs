using System;

/// <summary>
/// The start: launches the game and plays the commands read from standard input until it ends.
/// An optional first argument seeds the random numbers.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		int seed = Environment.TickCount;
		if(args.Length > 0 && !int.TryParse(args[0], out seed))
		{
			Console.WriteLine("The seed must be a whole number: " + args[0]);
			return;
		}
		Device device = Device.Launch(seed);
		string line;
		while((line = Console.ReadLine()) != null)
		{
			device.Run(line);
		}
	}
}
