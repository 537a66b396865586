/*
 * Runs the game as a child dotnet process for tests. The constructor seeds a save file and starts
 * example.dll with standard input and output redirected. Do writes commands and keeps the last
 * block of output in Screen, and Planes and Strips parse that block. Guide and Crash build pointer
 * gestures out of Do calls. Dispose ends the process and deletes the save only if this instance
 * created it.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Planes.Tests;

// The start, run as a player runs it: a command in, the screen out.
public sealed class Game : IDisposable
{
    private readonly Process process;
    private readonly bool ownsSaveFile;

    public string SaveFile { get; }
    public string Screen { get; private set; }

    public Game(string save = null, string saveFile = null, string args = "")
    {
        // A save file passed in by the caller is neither written nor deleted, so a second Game can
        // reopen the first one's progress.
        ownsSaveFile = saveFile == null;
        SaveFile = saveFile ?? Path.GetTempFileName();
        if (ownsSaveFile)
        {
            File.WriteAllText(SaveFile, "{\"PlanesSave\":" + (save ?? "{}") + "}");
        }
        var info = new ProcessStartInfo("dotnet", $"\"{AppContext.BaseDirectory}example.dll\" {args}") { RedirectStandardInput = true, RedirectStandardOutput = true };
        info.Environment["HAPI_SAVE"] = SaveFile;
        process = Process.Start(info);
        // Only a plain start reads a first screen here; a start with arguments leaves its output
        // for Input to read.
        Screen = args == "" ? Read() : "";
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

    /// <summary>
    /// Invariant formatting keeps 0.5 from turning into 0,5 under a comma-decimal culture.
    /// </summary>
    public string Do(string verb, float x, float y) => Do(FormattableString.Invariant($"{verb} {x} {y}"));

    // Closes standard input and reads the rest, as the spline demo wants.
    public string Input(string lines)
    {
        process.StandardInput.Write(lines);
        process.StandardInput.Close();
        return process.StandardOutput.ReadToEnd();
    }

    private string Read()
    {
        string screen = "";
        // A screen ends at a blank line or at end of output, where ReadLine gives null; each kept
        // line gets its newline back.
        for (string line; !string.IsNullOrEmpty(line = process.StandardOutput.ReadLine()); screen += line + "\n") { }
        return screen;
    }

    public List<(string Type, float X, float Y, float Dx, float Dy)> Planes => Parse("plane");

    public List<(string Type, float X, float Y, float Dx, float Dy)> Strips => Parse("strip");

    private List<(string, float, float, float, float)> Parse(string what)
    {
        float F(Match m, int i) => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
        // For example, plane Jet (0.00, 3.00) heading (-0.98, -0.17) gives (Jet, 0, 3, -0.98,
        // -0.17).
        return Regex.Matches(Screen, what + @" (\w+) \D*\((\S+), (\S+)\) \D+\((\S+), (\S+)\)")
            .Select(m => (m.Groups[1].Value, F(m, 2), F(m, 3), F(m, 4), F(m, 5))).ToList();
    }

    // Draws a plane's path into its strip, coming from the side the Snapper faces.
    public string Guide((string Type, float X, float Y, float Dx, float Dy) plane)
    {
        var strip = Strips.First(s => s.Type == plane.Type);
        // The path enters one unit out along the strip's direction and stops 0.3 along it; the
        // pointer stays down, so callers send up.
        Do("down", plane.X, plane.Y);
        Do("move", strip.X + strip.Dx, strip.Y + strip.Dy);
        return Do("move", strip.X + strip.Dx * 0.3f, strip.Y + strip.Dy * 0.3f);
    }

    // Sends the first two planes at each other.
    public string Crash()
    {
        var (a, b) = (Planes[0], Planes[1]);
        Do("down", a.X, a.Y);
        Do("move", b.X, b.Y);
        Do("up");
        // The second plane's start is read from the latest screen rather than from b, while its
        // target is a's starting point.
        Do("down", Planes[1].X, Planes[1].Y);
        Do("move", a.X, a.Y);
        Do("up");
        return Do("wait 2");
    }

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
