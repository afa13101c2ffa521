using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;

namespace General
{
    /// <summary>
    /// Static lookup from '@'-prefixed keys to display text, plus the right-to-left setting for the
    /// UI.
    /// </summary>
    public class Translator
    {
        private static Dictionary<string, string> m_Strings; //String dictionary to translate strings.
        private static List<string> m_MissingStrings;        //String list of missing strings.
        private static RightToLeft m_RightToLeft;            //Do text need to be on the right to left.

#region GetRightToLeft
        //Get the value if the text need to be on the right to left.
        public static RightToLeft GetRightToLeft()
        {
            return m_RightToLeft;
        }
#endregion

#region Initialize
        //Initialize the translator engine, load all the strings and the right to left value from the translator
        //string strings file.
        public static void Initialize()
        {
            m_Strings = new Dictionary<string,string>();
            m_MissingStrings = new List<string>();

            StreamReader l_StreamReader = new StreamReader("TranslatorString.dat");
            // The first line is only the direction flag; it must read exactly "RightToLeft=True"
            // to enable right to left.
            string l_StrLine = l_StreamReader.ReadLine();
            if(l_StrLine == "RightToLeft=True")
            {
                m_RightToLeft = RightToLeft.Yes;
            }
            else
            {
                m_RightToLeft = RightToLeft.No;
            }

            while(!l_StreamReader.EndOfStream)
            {
                l_StrLine = l_StreamReader.ReadLine();
                // A key line starts with '@' and the next line is its translation; other lines are
                // skipped. A repeated key makes Add throw.
                if(l_StrLine.Length > 1 && l_StrLine[0] == '@')
                {
                    string l_StrAlternate = l_StreamReader.ReadLine();
                    m_Strings.Add(l_StrLine, l_StrAlternate);
                }
            }
            l_StreamReader.Close();
        }
#endregion

#region Translate
        //Translate a control and all its controls...
        public static void Translate(Control a_Control)
        {
            //If the current control has no text we still need to allow all the
            //controls in this control to get translated.
            if (a_Control.Text != "" && a_Control.Text != null)
            {
                a_Control.Text = Translate(a_Control.Text);
            }

            // Direction is set only on labels, user controls, buttons and button-like controls;
            // picture boxes get stretched images instead.
            if (a_Control is Label)
            {
                a_Control.RightToLeft = m_RightToLeft;
            }
            else if (a_Control is UserControl && !(a_Control is TrackBar))
            {
                a_Control.RightToLeft = m_RightToLeft;
            }
            else if (a_Control is ButtonBase)
            {
                a_Control.RightToLeft = m_RightToLeft;
            }
            else if (a_Control is IButtonControl && a_Control != null)
            {
                a_Control.RightToLeft = m_RightToLeft;
            }
            else if (a_Control is PictureBox)
            {
                a_Control.BackgroundImageLayout = ImageLayout.Stretch;
                ((PictureBox)a_Control).SizeMode = PictureBoxSizeMode.StretchImage;
            }

            // Recurses so every nested child is translated too.
            foreach (Control l_ChildControl in a_Control.Controls)
            {
                Translate(l_ChildControl);
            }
        }
#endregion

#region Translate
        //Translate a string.
        public static string Translate(string a_ToTranslate)
        {
            // Only '@'-prefixed strings longer than one character are keys; everything else is
            // returned unchanged.
            if(a_ToTranslate.Length > 1 && a_ToTranslate[0] == '@')
            {
                if (m_Strings != null && m_Strings.ContainsKey(a_ToTranslate))
                {
                    return m_Strings[a_ToTranslate];
                }
                else
                {
                    // Unknown keys are recorded once each for WriteMissingString and returned as
                    // the key itself. Before Initialize both collections are null, so nothing is
                    // looked up or recorded.
                    if (m_MissingStrings != null && m_MissingStrings.IndexOf(a_ToTranslate) == -1)
                    {
                        m_MissingStrings.Add(a_ToTranslate);
                    }
                }
            }

            return a_ToTranslate;
        }
#endregion

#region WriteMissingString
        //This function is used only by the translator staff to write all the missing strings.
        public static void WriteMissingString()
        {
            // Overwrites the file each time. Initialize must have run first, because the missing
            // list is created there.
            StreamWriter l_StreamWriter = new StreamWriter("MissingString.dat");
            try
            {
                foreach(string l_Str in m_MissingStrings)
                {
                    l_StreamWriter.WriteLine(l_Str);
                }
            }
            finally
            {
                l_StreamWriter.Close();
            }
        }
#endregion
    }
// namespace general
}
