using System.Windows.Forms;
using General;

namespace MonopolXP.GUI.CardDetails
{
    /// <summary>
    /// The warning that a sale gives back only half of the price; its flag is WarningForm.ShowHalfPriceForm.
    /// </summary>
    internal class HalfPriceWarningForm : WarningForm
    {
        internal HalfPriceWarningForm(IButtonControl a_ConfirmButton, EmptyDelegate a_Action)
            : base(a_ConfirmButton, a_Action)
        {
            Name = "HalfPriceWarningForm";
            // These label texts are set before Translator.Translate(this) runs, so that call sees
            // them.
            m_WarningLabel.Text = "@You get back only half of the price";
            m_QuestionLabel.Text = "@Are you sure you want to sell?";
            Translator.Translate(this);
        }

        protected override bool ShouldShowForm
        {
            get
            {
                return ShowHalfPriceForm;
            }
            set
            {
                ShowHalfPriceForm = value;
            }
        }
    }
}
