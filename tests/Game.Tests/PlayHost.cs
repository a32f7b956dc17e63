using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

// Runs the built examples/Play host (Play.dll beside the tests) as a player would: a command script on
// standard input, the printed screen on standard output. Fixed seed, no network.
public static class PlayHost
{
    public const string Seed = "4";

    public const string NoNet = "config.example=http://127.0.0.1:9,www.hko.gov.hk=http://127.0.0.1:9";

    // The PlayerPrefs folders of this test process, removed when it ends.
    static readonly string root = Path.Combine(Path.GetTempPath(), "gametests-" + Environment.ProcessId);

    static PlayHost()
    {
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(root, true); } catch (IOException) { } };
    }

    // A fresh PlayerPrefs folder, optionally holding saved data: ints and strings as "key=value;...".
    public static string NewData(string ints = "", string strings = "")
    {
        string dir = Path.Combine(root, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        if (ints != "" || strings != "")
            File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"ints\":{" + Json(ints, "") + "},\"floats\":{},\"strings\":{" + Json(strings, "\"") + "}}");
        return dir;
    }

    static string Json(string pairs, string quote)
    {
        return string.Join(",", Array.ConvertAll(pairs.Split(';', StringSplitOptions.RemoveEmptyEntries),
            kv => "\"" + kv.Split('=')[0] + "\":" + quote + kv.Split('=')[1] + quote));
    }

    // Plays a script (commands separated by ';') and returns what the host printed; before quitting,
    // waits up to 10 s for `until` if given.
    public static string Run(string script, string data = null, string adResult = "0", string seed = Seed, string hosts = NoNet, Func<bool> until = null)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Play.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["UNITY_PERSISTENT_DATA"] = data ?? NewData();
        info.Environment["UNITY_RANDOM_SEED"] = seed;
        info.Environment["UNITY_AD_RESULT"] = adResult;
        info.Environment["UNITY_WEB_HOSTS"] = hosts;
        info.Environment.Remove("UNITY_RESOURCES");
        using (var p = Process.Start(info))
        {
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            p.StandardInput.Write(script.Replace(";", "\n") + "\n");
            p.StandardInput.Flush();
            if (until != null) System.Threading.SpinWait.SpinUntil(until, 10000);
            p.StandardInput.Write("quit\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(60000))
            {
                p.Kill(true);
                throw new TimeoutException("Play did not end within 60 s:\n" + output.Result);
            }
            if (p.ExitCode != 0) throw new Exception("Play exited with " + p.ExitCode + ":\n" + err.Result + output.Result);
            return output.Result;
        }
    }

    // The printed lines of one screen, e.g. Screens(output, "MainUI"), in order.
    public static string[] Screens(string output, string view)
    {
        return Regex.Matches(output, @"^\[" + view + @"\].*$", RegexOptions.Multiline).Select(m => m.Value).ToArray();
    }

    // A label's text on a printed screen line, e.g. Label(line, "lblGold").
    public static string Label(string line, string name)
    {
        var m = Regex.Match(line ?? "", @"(?:labels: |, )(?:[^,|]*/)?" + Regex.Escape(name) + @"=([^,|]*?)(?=, |\s\|)");
        return m.Success ? m.Groups[1].Value : null;
    }

    public static string Buttons(string line)
    {
        return Regex.Match(line ?? "", @"\| buttons: ([^|]*) \|").Groups[1].Value;
    }

    // A saved value of playerprefs.json, as text ("" when missing).
    public static string Pref(string data, string key)
    {
        string json = File.ReadAllText(Path.Combine(data, "playerprefs.json"));
        var m = Regex.Match(json, "\"" + Regex.Escape(key) + "\": \"?([^\",\\r\\n]*)");
        return m.Success ? m.Groups[1].Value : "";
    }
}
