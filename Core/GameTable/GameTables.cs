/*
 * Keeps games by GameId and serializes a filtered, ordered selection of them as one message. The
 * message is a deduplicated endpoint list, then a ushort game count, then each game referring to
 * its endpoint by index. FromBuffer reads the same layout back and replaces the whole contents, so
 * both sides must agree on a_IncludePlayerPKs.
 */
using System;
using System.Collections.Generic;
using General;
using System.Net;

namespace GameTable
{
    public class GameTables : Dictionary<int, GameTable>
    {
        public void ToBuffer(ByteStream a_ByteStream, bool a_IncludePlayerPKs, int a_SendGamesCount)
        {
            List<GameTable> l_StartedGames = new List<GameTable>();
            List<GameTable> l_GamesWaitingForPlayers = new List<GameTable>();

            GameTable[] l_GameArray = new GameTable[this.Values.Count];
            // Values are copied to an array before iterating; if the copy throws, it retries once
            // with an array sized to the current count.
            try
            {
                this.Values.CopyTo(l_GameArray, 0);
            }
            catch
            {
                l_GameArray = new GameTable[this.Values.Count];
                this.Values.CopyTo(l_GameArray, 0);
            }

            foreach (GameTable l_TempGame in l_GameArray)
            {
                // Games with no player keys are left out entirely.
                if (l_TempGame.PlayersPKs.Count > 0)
                {
                    if (l_TempGame.IsStarted)
                    {
                        l_StartedGames.Add(l_TempGame);
                    }
                    else
                    {
                        l_GamesWaitingForPlayers.Add(l_TempGame);
                    }                    
                }
            }

            List<GameTable> l_SentGames = new List<GameTable>();
            
            // Only the first a_SendGamesCount started games, in dictionary order, are sent, but
            // every waiting game is; with a count of 2, five started and three waiting, five games
            // go out.
            for (int i = 0; i < a_SendGamesCount && i < l_StartedGames.Count; i++)       
            {
                l_SentGames.Add(l_StartedGames[i]);
            }

            l_SentGames.AddRange(l_GamesWaitingForPlayers);

            // The endpoint list is built from exactly the sent games, so every index written by
            // GameTable.ToBuffer is found.
            List<IPEndPoint> l_EndPoints = GetEndPointList(l_SentGames);
            a_ByteStream.WriteIPEndPointArray(l_EndPoints);
            a_ByteStream.WriteUshort((ushort)l_SentGames.Count);
            foreach (GameTable l_TempGame in l_SentGames)
            {
                l_TempGame.ToBuffer(a_ByteStream, a_IncludePlayerPKs, l_EndPoints);
            }
        }

        private List<IPEndPoint> GetEndPointList(List<GameTable> a_Games)
        {
            List<IPEndPoint> l_Endpoints = new List<IPEndPoint>();
            foreach (GameTable l_Game in a_Games)
            {
                // Contains uses IPEndPoint equality, so games on the same address and port share
                // one index.
                if (!l_Endpoints.Contains(l_Game.IPEndPoint))
                {
                    l_Endpoints.Add(l_Game.IPEndPoint);
                }
            }
            return l_Endpoints;
        }

        public void FromBuffer(ByteStream a_ByteStream, bool a_IncludePlayerPKs)
        {
            Clear();

            List<IPEndPoint> l_EndPoints = a_ByteStream.ReadIPEndPointArray();
            
            int l_GamesCount = a_ByteStream.ReadUshort();
            for (int i = 0; i < l_GamesCount; i++)
            {
                GameTable l_GameTable = new GameTable(a_ByteStream, a_IncludePlayerPKs, l_EndPoints);
                // Dictionary.Add throws if two games in the stream share a GameId.
                Add(l_GameTable.GameId, l_GameTable);                
            }
        }

        public void AddGame(GameTable a_Game)
        {
            Add(a_Game.GameId, a_Game);
        }
    }
}
