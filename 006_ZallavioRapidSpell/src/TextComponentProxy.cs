/*
 * Exposes a TextBox or RichTextBox to the spell check dialog by passing every property and the
 * GotFocus event straight through to the wrapped TextBoxBase. This lets the dialog select, read
 * and replace text without knowing which kind of box it holds.
 */
using System;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// A TextBox or RichTextBox seen as an ISpellCheckableTextComponent.
	/// </summary>
	public class TextComponentProxy : ISpellCheckableTextComponent
	{
		TextBoxBase textBox;

		public TextComponentProxy(TextBoxBase textBox)
		{
			this.textBox = textBox;
		}

		public bool HideSelection
		{
			get { return textBox.HideSelection; }
			set { textBox.HideSelection = value; }
		}

		public string Text
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		public int SelectionStart
		{
			get { return textBox.SelectionStart; }
			set { textBox.SelectionStart = value; }
		}

		public int SelectionLength
		{
			get { return textBox.SelectionLength; }
			set { textBox.SelectionLength = value; }
		}

		public string SelectedText
		{
			get { return textBox.SelectedText; }
			set { textBox.SelectedText = value; }
		}

		/// <summary>
		/// Handlers are attached to the box itself, so removing one needs the same delegate that
		/// was added.
		/// </summary>
		public event EventHandler GotFocus
		{
			add { textBox.GotFocus += value; }
			remove { textBox.GotFocus -= value; }
		}
	}
}
