using System;

namespace MonopolXP
{
    /// <summary>
    /// The base of every lucky card: its texts, its picture and its log icon. Its type and index name its place in
    /// the LuckCardList that holds it.
    /// </summary>
    public abstract class LuckCard
    {
        private string m_Text;
        private string m_ShortText;
        private string m_LuckCardPicture;
        private string m_LogItem;

        /// <summary>
        /// LogItem is not a constructor argument; MetaData.BuildLuckyCardList sets it right after
        /// construction.
        /// </summary>
        protected LuckCard(string a_Text, string a_ShortText, string a_LuckCardType, string a_LuckCardPicture,
            int a_Index, int a_LuckyCardType)
        {
            m_Text = a_Text;
            m_ShortText = a_ShortText;
            m_LuckCardPicture = a_LuckCardPicture;
        }

        /// <summary>
        /// The text shown on the card.
        /// </summary>
        public virtual string Text
        {
            // Payment cards override this to format their amount into {0}.
            get { return m_Text; }
        }

        /// <summary>
        /// The log line of the card, {0} is the player's name.
        /// </summary>
        public virtual string ShortText
        {
            // Payment cards override this, so the stored {0} becomes the amount and a new leading
            // {0} takes the name.
            get { return m_ShortText; }
        }

        public string LuckCardPicture
        {
            get { return m_LuckCardPicture; }
        }

        /// <summary>
        /// The log icon key of the card, or null for none.
        /// </summary>
        public string LogItem
        {
            get { return m_LogItem; }
            set { m_LogItem = value; }
        }
    }
}
