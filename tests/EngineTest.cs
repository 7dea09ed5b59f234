using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs as a fresh start of the program on its own saved-data file, with what the
/// program writes to the log captured in <see cref="Log"/>.
/// </summary>
public abstract class EngineTest : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;
    private readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected string Log { get { return output.ToString(); } }

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Console.SetOut(output);
        Restart();
    }

    /// <summary>A restart of the program: the engine and the program's singletons start anew, the saved file stays.</summary>
    protected void Restart()
    {
        EngineHost.Reset();
        TNet.TNServerInstance.Stop();
        var singletons = typeof(EngineHost).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => f.FieldType == f.DeclaringType && !f.IsInitOnly && !f.IsLiteral);
        foreach (FieldInfo f in singletons) f.SetValue(null, null);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(console);
        File.Delete(prefsFile);
        Assert.DoesNotContain("Exception:", Log);
    }
}
