using System;
using System.IO;
using AutoCAD.Host;

namespace DamStability.Loads.Tests
{
    /// <summary>The stand-in host's command line, run on the plug-in as a user runs it.</summary>
    static class Host
    {
        public static string Run(string input) => CommandLine.Run(typeof(DamLoadCalculator).Assembly, input);
    }

    /// <summary>A temporary working directory, where the fixed paths the commands name are plain file names.</summary>
    sealed class WorkingDirectory : IDisposable
    {
        readonly string previous = Environment.CurrentDirectory;
        readonly string path = Directory.CreateTempSubdirectory("damstability-").FullName;

        public WorkingDirectory() { Environment.CurrentDirectory = path; }

        public void Write(string name, string text) => File.WriteAllText(Path.Combine(path, name), text);
        public string Read(string name) => File.ReadAllText(Path.Combine(path, name));

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(path, true);
        }
    }
}
