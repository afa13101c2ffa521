using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace MoneyPolyLauncher {
    internal class Program {
        [STAThread]
        static void Main(string[] args) {
            var x = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Internet Explorer\\Extensions\\{2F554520-412D-11d4-B1E9-0060B0EE76E7}", "Icon", null);
            if(x == null) x = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Internet Explorer\\Extensions\\{2F554520-412D-11d4-B1E9-0060B0EE76E7}", "Icon", null);
            if(x != null) {
                if(args.Length > 0) {
                    var p = new ProcessStartInfo(x.ToString().Replace("MoneyPolyGame.ico", "MoneyPolyGame.exe"), args[0]);
                    p.WorkingDirectory = x.ToString().Replace("MoneyPolyGame.ico", "");
                    Process.Start(p);
                }
                else {
                    var p = new ProcessStartInfo(x.ToString().Replace("MoneyPolyGame.ico", "MoneyPolyGame.exe"));
                    p.WorkingDirectory = x.ToString().Replace("MoneyPolyGame.ico", "");
                    Process.Start(p);
                }
            }
        }
    }
}
