using System;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// A wrapper for a TextBox (or TextBoxWrapper) control which the SpellChecker can operate on
    /// </summary>
    public interface ISpellCheckableTextComponent
    {
        /// <summary>
        /// Gets or sets if the choice to highlight the text in the control when it loses focus and its HideSelection property
        /// is false.
        /// </summary>
        bool HideSelection
        { get; set; }

        /// <summary>
        /// Selection members are offsets into Text, so they must use the same character counting as
        /// Text.
        /// </summary>
        string Text
        { get; set; }

        int SelectionStart
        { get; set; }

        int SelectionLength
        { get; set; }

        string SelectedText
        { get; set; }

        event EventHandler GotFocus;
    }
}
