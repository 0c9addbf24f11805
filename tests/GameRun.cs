using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;

// Runs the game from its start, as a player would: typed commands in, what it prints out.
public class GameRun : IDisposable
{
    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "ballgame-test-" + Guid.NewGuid().ToString("N"));
    // The device's locale for the next runs, such as "fr_FR.UTF-8" (comma decimals); null keeps this machine's.
    public string culture;

    public string Play(params string[] commands)
    {
        return PlayWith("", commands);
    }

    public string PlayWith(string options, params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" --data \"" + dataPath + "\" " + options);
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.UseShellExecute = false;
        if (culture != null)
            info.Environment["LC_ALL"] = culture;
        using (var process = Process.Start(info))
        {
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (string command in commands)
                process.StandardInput.WriteLine(command);
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            process.WaitForExit(120000);
            return output.Result;
        }
    }

    // Sets a saved value before the next start, as an earlier session of the player would have left it
    // (section: "ints", "floats" or "strings").
    public void Pref(string section, string key, JsonNode value)
    {
        string file = Path.Combine(dataPath, "playerprefs.json");
        Directory.CreateDirectory(dataPath);
        JsonObject prefs = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
        if (prefs[section] == null)
            prefs[section] = new JsonObject();
        prefs[section][key] = value;
        File.WriteAllText(file, prefs.ToJsonString());
    }

    public void Dispose()
    {
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
    }
}
