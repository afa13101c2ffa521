namespace MonopolXP
{
    /// <summary>
    /// One player token: the pictures that show it in the token selection, on the board and in the players list.
    /// </summary>
    public class BoardPlayer
    {
        private string m_SelectPicture;
        private string m_BoardPicture;
        private string m_ListPicture;

        /// <summary>
        /// The three picture names are stored as given and cannot be changed afterwards, since the
        /// properties have no setters.
        /// </summary>
        public BoardPlayer(string a_SelectPicture, string a_BoardPicture, string a_ListPicture)
        {
            m_SelectPicture = a_SelectPicture;
            m_BoardPicture = a_BoardPicture;
            m_ListPicture = a_ListPicture;
        }

        public string SelectPicture
        {
            get { return m_SelectPicture; }
        }

        public string BoardPicture
        {
            get { return m_BoardPicture; }
        }

        public string ListPicture
        {
            get { return m_ListPicture; }
        }
    }
}
