using System.Windows.Forms;
using General;

namespace MonopolXP.GUI.CardDetails
{
    /// <summary>
    /// The warning that a sale gives back only half of the price; its flag is WarningForm.ShowForm.
    /// </summary>
    internal class HalfPriceWarningForm : WarningForm
    {
        internal HalfPriceWarningForm(IButtonControl a_ConfirmButton, EmptyDelegate a_Action)
            : base(a_ConfirmButton, a_Action)
        {
            Name = "HalfPriceWarningForm";
            Label1.Text = "@You get back only half of the price";
            transparentLabel3.Text = "@Are you sure you want to sell?";
            Translator.Translate(this);
        }

        protected override bool ShouldShowForm
        {
            get
            {
                return ShowForm;
            }
            set
            {
                ShowForm = value;
            }
        }
    }
}
