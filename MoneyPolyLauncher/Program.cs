/*
 * Finds an installed game through an Internet Explorer extension's registry Icon value and starts
 * the executable beside that icon, passing the first argument if given.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace MoneyPolyLauncher {
    internal class Program {
        [STAThread]
        static void Main(string[] args) {
            var iconPath = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Internet Explorer\\Extensions\\{2F554520-412D-11d4-B1E9-0060B0EE76E7}", "Icon", null);
            // Falls back to the 32-bit registry view when the native key has no Icon value.
            if(iconPath == null) iconPath = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Internet Explorer\\Extensions\\{2F554520-412D-11d4-B1E9-0060B0EE76E7}", "Icon", null);
            if(iconPath != null) {
                if(args.Length > 0) {
                    // Replaces the icon file name with the executable's, so both must share a
                    // folder; arguments after args[0] are dropped.
                    var startInfo = new ProcessStartInfo(iconPath.ToString().Replace("MoneyPolyGame.ico", "MoneyPolyGame.exe"), args[0]);
                    // C:\Game\MoneyPolyGame.ico becomes C:\Game\.
                    startInfo.WorkingDirectory = iconPath.ToString().Replace("MoneyPolyGame.ico", "");
                    Process.Start(startInfo);
                }
                else {
                    var startInfo = new ProcessStartInfo(iconPath.ToString().Replace("MoneyPolyGame.ico", "MoneyPolyGame.exe"));
                    startInfo.WorkingDirectory = iconPath.ToString().Replace("MoneyPolyGame.ico", "");
                    Process.Start(startInfo);
                }
            }
        }
    }
}
