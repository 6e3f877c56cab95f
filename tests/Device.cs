// A phone for the tests: a fresh load of the engine, the game and the Player (their own statics), with its own
// PlayerPrefs and data folder, against the one server stand-in that the test run starts. A body runs inside it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Device : IDisposable
{
    static readonly string[] Isolated = { "UnityEngine", "Plugins", "Assembly-CSharp", "Player", "Tests" };
    static readonly Microsoft.AspNetCore.Builder.WebApplication Server;
    readonly Context context = new Context();
    public readonly string Home;

    static Device()
    {
        Server = global::Server.StandInServer.Start("http://127.0.0.1:0", null);
        Environment.SetEnvironmentVariable("UNITY_SERVER_URL", Server.Urls.First());
        AppDomain.CurrentDomain.SetData("server", Server);
    }

    /// <summary>A new phone, or the same phone restarted when given the home of an earlier one.</summary>
    public Device(string home = null)
    {
        Home = home ?? Directory.CreateTempSubdirectory("device").FullName;
    }

    /// <summary>Runs a static method of the tests inside this phone's load of the game.</summary>
    public object Run(Delegate body, params object[] args)
    {
        var asm = context.LoadFromAssemblyName(new AssemblyName("Tests"));
        asm.GetType(nameof(Play)).GetField(nameof(Play.Home)).SetValue(null, Home);
        var m = asm.GetType(body.Method.DeclaringType.FullName).GetMethod(body.Method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        try { return m.Invoke(null, args); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
    }

    public void Dispose() => context.Unload();

    sealed class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }
        protected override Assembly Load(AssemblyName name) =>
            Isolated.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }
}
