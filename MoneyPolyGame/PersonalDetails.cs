using System.Configuration;

namespace MonopolXP
{
    /// <summary>
    /// The logged-in player: the name typed in the games list, the details the lobby server sends
    /// (YourDetailsMessage) and the choices made on the command line.
    /// </summary>
    internal static class PersonalDetails
    {
        /// <summary>
        /// Holds -1 until SetDetails stores the PK that the lobby server sent.
        /// </summary>
        internal static int PlayerPK = -1;
        internal static string PlayerName;
        internal static int PlayerPoints;
        internal static int PlayerRanking;
        internal static int PlayerSecondaryPoints;
        internal static int PlayerSecondaryRanking;
        internal static int GamesPlayed;
        internal static bool Inspector;
        internal static int SelectedGameIdFromWeb = -1;
        internal static int SelectedWatchGameIdFromWeb = -1;
        internal static bool OpenNewGame;
        /// <summary>
        /// Read once, when the class is first used. It is null if the application configuration has
        /// no HelpSite key.
        /// </summary>
        internal static string HelpSite = ConfigurationManager.AppSettings["HelpSite"];

        /// <summary>
        /// Stores the details that the lobby server sent about this player.
        /// </summary>
        internal static void SetDetails(YourDetailsMessage a_Details)
        {
            PlayerPK = a_Details.YourPK;
            PlayerPoints = a_Details.PlayerPoints;
            PlayerRanking = a_Details.PlayerRanking;
            PlayerSecondaryPoints = a_Details.PlayerSecondaryPoints;
            PlayerSecondaryRanking = a_Details.PlayerSecondaryRanking;
            GamesPlayed = a_Details.GamesPlayed;
            // The server sends this flag as a number, and any nonzero value counts as an
            // inspector.
            Inspector = a_Details.Inspector != 0;
        }
    }
}
