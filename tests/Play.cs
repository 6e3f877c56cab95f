// What a test body does on its phone: start the app as the Player does, type lines, look at the game.
using System.IO;
using System.Linq;
using UnityEngine;

public static class Play
{
    public static string Home;

    /// <summary>Starts the app as the Player does (boot scene, start-up hooks, Title).</summary>
    public static void Boot()
    {
        EngineHost.PlayerPrefsPath = Path.Combine(Home, "PlayerPrefs.json");
        EngineHost.PersistentDataPath = Path.Combine(Home, "data");
        EngineHost.LogSink = (t, m) => { };
        EngineHost.Output = s => { };
        UnityPlayer.Boot();
    }

    /// <summary>Types one line into the Player and returns what it printed.</summary>
    public static string Do(string line) => UnityPlayer.Run(line);

    /// <summary>The live component of the scene, hidden or not.</summary>
    public static T Get<T>(int index = 0) where T : Component =>
        EngineHost.SceneObjects().SelectMany(g => g.GetComponents<T>()).Skip(index).FirstOrDefault();

    /// <summary>The server stand-in's data.</summary>
    public static Server.Data Server =>
        ((Server.Store)((Microsoft.AspNetCore.Builder.WebApplication)System.AppDomain.CurrentDomain.GetData("server")).Services.GetService(typeof(Server.Store))).D;
}
