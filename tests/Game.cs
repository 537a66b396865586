using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Planes.Tests;

/// <summary>The start, run as a player runs it: commands in, screens out.</summary>
public sealed class Game : IDisposable
{
    private readonly Process process;
    private readonly bool ownsSaveFile;

    public string SaveFile { get; }
    public string Screen { get; private set; }

    public Game(string save = null, string saveFile = null, string args = "")
    {
        ownsSaveFile = saveFile == null;
        SaveFile = saveFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        if (save != null)
        {
            File.WriteAllText(SaveFile, "{\"PlanesSave\":" + save + "}");
        }
        string example = Path.Combine(AppContext.BaseDirectory, "example.dll");
        var info = new ProcessStartInfo("dotnet", $"\"{example}\" {args}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        info.Environment["HAPI_SAVE"] = SaveFile;
        process = Process.Start(info);
        Screen = Read();
    }

    public string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            process.StandardInput.WriteLine(command);
            Screen = Read();
        }
        return Screen;
    }

    public string Lines(string what) => string.Join("\n", Screen.Split('\n').Where(l => l.StartsWith(what)));

    private string Read()
    {
        var screen = new StringBuilder();
        string line;
        while (!string.IsNullOrEmpty(line = process.StandardOutput.ReadLine()))
        {
            screen.AppendLine(line);
        }
        return screen.ToString();
    }

    /// <summary>Type, position and heading of each plane in the air.</summary>
    public List<(string Type, float X, float Y, float Dx, float Dy)> Planes => Parse(@"plane (\w+) \((\S+), (\S+)\) heading \((\S+), (\S+)\)");

    /// <summary>Type, Snapper position and facing of each strip.</summary>
    public List<(string Type, float X, float Y, float Dx, float Dy)> Strips => Parse(@"strip (\w+) snapper \((\S+), (\S+)\) facing \((\S+), (\S+)\)");

    private List<(string, float, float, float, float)> Parse(string pattern)
    {
        float F(Group g) => float.Parse(g.Value, CultureInfo.InvariantCulture);
        return Regex.Matches(Screen, pattern)
            .Select(m => (m.Groups[1].Value, F(m.Groups[2]), F(m.Groups[3]), F(m.Groups[4]), F(m.Groups[5])))
            .ToList();
    }

    /// <summary>Draws a plane's path into its strip from the side the Snapper faces.</summary>
    public void Guide((string Type, float X, float Y, float Dx, float Dy) plane, float side = 1)
    {
        var strip = Strips.First(s => s.Type == plane.Type);
        Do(F($"down {plane.X} {plane.Y}"), F($"move {strip.X + strip.Dx * side} {strip.Y + strip.Dy * side}"),
            F($"move {strip.X + strip.Dx * side * 0.3f} {strip.Y + strip.Dy * side * 0.3f}"));
    }

    private static string F(FormattableString s) => s.ToString(CultureInfo.InvariantCulture);

    public void Dispose()
    {
        process.StandardInput.Close();
        process.WaitForExit();
        if (ownsSaveFile)
        {
            File.Delete(SaveFile);
        }
    }
}
