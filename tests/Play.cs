using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh launch for each test: new engine and domain, PlayerPrefs in a temporary folder, the
/// intro played. After each test no callback may have thrown.
/// </summary>
public abstract class Play : IDisposable
{
	protected Device device;
	protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

	protected Device Launch(int seed = 1, string prefs = null)
	{
		Engine.Reset();
		Engine.ReloadDomain(typeof(Game).Assembly);
		Engine.DataPath = dataPath;
		if(prefs != null) File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.txt"), prefs);
		device = Device.Launch(seed);
		device.Wait(4);
		return device;
	}

	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	public void Dispose()
	{
		Assert.Equal(0, Engine.ExceptionCount);
		Directory.Delete(dataPath, true);
	}
}
