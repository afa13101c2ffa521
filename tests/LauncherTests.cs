/*
 * Checks the launcher end to end with separate processes. A small program compiled from source is
 * placed as MoneyPolyGame.exe in a temporary folder whose name has a space. The icon path is
 * written into a private registry by piping a statement to Mono's csharp tool, and the launcher is
 * then run under mono with or without an argument. The compiled program writes its working folder
 * and arguments to a file, which the test polls for and compares; the temporary folder is removed
 * afterwards.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

namespace MoneyPolyTests
{
    /// <summary>
    /// MoneyPolyLauncher.exe starts MoneyPolyGame.exe from the folder that the registry names, with its argument.
    /// The registry value is written as the README says, into a registry of the test's own (MONO_REGISTRY_PATH).
    /// </summary>
    public class LauncherTests
    {
        /// <summary>
        /// A statement for the csharp tool; string.Format puts the icon path into {0}, and the
        /// doubled braces become the single braces of the key name.
        /// </summary>
        private const string WRITE_ICON_VALUE =
            "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Internet Explorer\\Extensions\\" +
            "{{2F554520-412D-11d4-B1E9-0060B0EE76E7}}\", \"Icon\", @\"{0}\");";

        [Theory]
        [InlineData("GameID=?3")]
        [InlineData("")]
        public void Launcher_StartsTheRegisteredGameInItsFolder(string a_Argument)
        {
            // A fresh folder under the temp path keeps runs apart.
            string root = Path.Combine(Path.GetTempPath(), "LauncherTest" + Guid.NewGuid().ToString("N"));
            string gameFolder = Path.Combine(root, "Money Poly");
            string record = Path.Combine(root, "started.txt");
            Directory.CreateDirectory(gameFolder);
            try
            {
                CompileStandInGame(Path.Combine(gameFolder, "MoneyPolyGame.exe"), record);
                // An empty icon file is enough, since only its path is registered.
                File.WriteAllBytes(Path.Combine(gameFolder, "MoneyPolyGame.ico"), new byte[0]);
                string registry = Path.Combine(root, "registry");
                // The statement goes in on standard input, and MONO_REGISTRY_PATH points this run
                // and the launcher's run at the same registry folder.
                Run("csharp", "", string.Format(WRITE_ICON_VALUE, Path.Combine(gameFolder, "MoneyPolyGame.ico")), registry);

                string launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MoneyPolyLauncher.exe");
                Assert.True(File.Exists(launcher), launcher + " is missing (the tests reference the launcher project)");
                // Run waits only for the launcher, so the game it starts may still be running
                // afterwards.
                Run("mono", Quote(launcher) +
                    (a_Argument.Length > 0 ? " " + a_Argument : ""), null, registry);

                DateTime deadline = DateTime.Now.AddSeconds(20);
                while (!File.Exists(record) && DateTime.Now < deadline)
                {
                    Thread.Sleep(100);
                }
                // The file can exist before its text is written, so a short wait comes before
                // reading it.
                Thread.Sleep(200);
                // With "GameID=?3" the record must read the game folder, a bar, then that
                // argument; with an empty argument nothing may follow the bar, so the launcher
                // must add no argument of its own.
                Assert.Equal(gameFolder + "|" + a_Argument, File.ReadAllText(record));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// A stand-in MoneyPolyGame.exe that writes its working folder and arguments to a_Record.
        /// </summary>
        private static void CompileStandInGame(string a_ExePath, string a_Record)
        {
            // The record path goes into a verbatim string literal, and the arguments are joined
            // with single spaces.
            string source = "class StandIn { static void Main(string[] a_Args) { System.IO.File.WriteAllText(@\"" + a_Record +
                "\", System.Environment.CurrentDirectory + \"|\" + string.Join(\" \", a_Args)); } }";
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateExecutable = true;
            parameters.OutputAssembly = a_ExePath;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            Assert.False(results.Errors.HasErrors);
        }

        private static void Run(string a_FileName, string a_Arguments, string a_Input, string a_RegistryPath)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(a_FileName, a_Arguments);
            startInfo.UseShellExecute = false;
            // Input is redirected only when some is given; closing it lets the csharp tool reach
            // the end of its input and exit.
            startInfo.RedirectStandardInput = a_Input != null;
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = a_RegistryPath;
            using (Process process = Process.Start(startInfo))
            {
                if (a_Input != null)
                {
                    process.StandardInput.WriteLine(a_Input);
                    process.StandardInput.Close();
                }
                // A run that takes over 60 seconds or exits with a non-zero code fails the test.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        private static string Quote(string a_Path)
        {
            // Keeps a path with spaces as one argument.
            return "\"" + a_Path + "\"";
        }
    }
}
