using System.Windows.Forms;
using MonopolXP.GUI.General;
using General;

namespace MonopolXP.GUI.CardDetails
{
    class EndMonopolWarningForm
        : WarningForm
    {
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
        internal EndMonopolWarningForm(IButtonControl ConfirmButton, EmptyDelegate a_Action, string a_CityName, string a_CountryName)
            :
            base(ConfirmButton, a_Action)
        {
            InitializeComponent();

            Label1.Text = string.Format(Translator.Translate("@Selling of {0} will cause"), a_CityName);
            transparentLabel3.Text = string.Format(Translator.Translate("@To the end of the monopol {0}. are you sure?"), a_CountryName);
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
