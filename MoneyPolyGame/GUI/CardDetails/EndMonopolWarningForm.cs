/*
 * Shows a confirmation warning before a street is sold, saying the sale ends the monopoly in its
 * city. The confirm button and the action to run are passed on to WarningForm. ShouldShowForm
 * reads and writes a single static flag, so turning the form off through any instance affects
 * every later one.
 */
using System.Windows.Forms;
using MonopolXP.GUI.General;
using General;

namespace MonopolXP.GUI.CardDetails
{
    class EndMonopolWarningForm
        : WarningForm
    {
        /// <summary>
        /// Static, so all instances share it; it starts true, so the warning shows until something
        /// clears it.
        /// </summary>
        internal static bool ShowEndMonopolForm = true;

        protected override bool ShouldShowForm
        {
            get
            {
                return ShowEndMonopolForm;
            }
            set
            {
                ShowEndMonopolForm = value;
            }
        }
        internal EndMonopolWarningForm(IButtonControl a_ConfirmButton, EmptyDelegate a_Action, string a_StreetName, string a_CityName)
            :
            base(a_ConfirmButton, a_Action)
        {
            InitializeComponent();

            // The street name fills the warning line and the city name fills the question line,
            // each through a translated format string.
            m_WarningLabel.Text = string.Format(Translator.Translate("@Selling of {0} will cause"), a_StreetName);
            m_QuestionLabel.Text = string.Format(Translator.Translate("@To the end of the monopol {0}. are you sure?"), a_CityName);
            Translator.Translate(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer components = null;
    }
}
