// Each job of ../shared/jobs.md played through the example's scenes: frames stepped, buttons pressed, touches set.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	static Dictionary<FieldInfo, object> statics;
	string path = Path.Combine(Path.GetTempPath(), "crossy-" + System.Guid.NewGuid());

	// a new launch on the same data folder, on to the Game scene
	void Launch(params string[] commands)
	{
		statics ??= typeof(Controller).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (var s in statics)
			s.Key.SetValue(null, s.Value);
		Program.Start(path, 1);
		Do("press SplashScene.Go", "wait 0.1");
		Do(commands);
	}

	static void Do(params string[] commands)
	{
		foreach (string c in commands)
			Program.Do(c);
	}

	static T Find<T>() => Program.Find<T>();

	[Fact]
	public void ProgressIsSavedAndLoaded()
	{
		Launch();
		Assert.True(File.Exists(path + "/x1v0k6uerf.cf"));
		Data.s.coins = 7;
		Data.s.name = "";
		Data.Save();
		Launch();
		Assert.Equal(7, Data.s.coins);
		Assert.Equal("Player", Data.s.name);
		File.WriteAllText(path + "/x1v0k6uerf.cf", "not xml");
		Launch();
		Assert.Equal(0, Data.s.coins);
		Assert.Equal(11, Data.s.cars.Length);
	}
}
