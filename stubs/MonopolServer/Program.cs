// Stand-in for the MoneyPoly lobby and game servers, which are not part of this project.
using System;
using System.Collections.Generic;
using System.Threading;

namespace MonopolServer
{
    /// <summary>
    /// mono MonopolServer.exe [lobbyPort [gamePort]] [--inspectors A,B]
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Guards the lobby and all the games: every message is handled under it.
        /// </summary>
        public static readonly object Sync = new object();

        public static int Main(string[] a_Args)
        {
            int l_LobbyPort = 8000;
            int l_GamePort = 8001;
            List<string> l_Inspectors = new List<string>();
            int l_Position = 0;

            for (int i = 0; i < a_Args.Length; i++)
            {
                if (a_Args[i] == "--inspectors" && i + 1 < a_Args.Length)
                {
                    i++;
                    foreach (string l_Name in a_Args[i].Split(','))
                    {
                        if (l_Name.Trim().Length > 0)
                        {
                            l_Inspectors.Add(l_Name.Trim());
                        }
                    }
                }
                else if (l_Position == 0 && int.TryParse(a_Args[i], out l_LobbyPort))
                {
                    l_Position++;
                }
                else if (l_Position == 1 && int.TryParse(a_Args[i], out l_GamePort))
                {
                    l_Position++;
                }
                else
                {
                    Console.WriteLine("usage: mono MonopolServer.exe [lobbyPort [gamePort]] [--inspectors A,B]");
                    return 1;
                }
            }

            LobbyServer l_Lobby = new LobbyServer(l_LobbyPort, l_Inspectors);
            GameServer l_GameServer = new GameServer(l_GamePort, l_Lobby);
            l_Lobby.GameServer = l_GameServer;

            l_Lobby.Start();
            l_GameServer.Start();
            Log(string.Format("MonopolServer (stand-in for the MoneyPoly servers): lobby on 127.0.0.1:{0}, games on 127.0.0.1:{1}, inspectors: {2}",
                l_LobbyPort, l_GamePort, l_Inspectors.Count == 0 ? "none" : string.Join(",", l_Inspectors.ToArray())));

            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public static void Log(string a_Text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + a_Text);
        }
    }
}
