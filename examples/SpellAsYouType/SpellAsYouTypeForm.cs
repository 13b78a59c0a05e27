// Example for Zallavio.RapidSpell (006): two stand-in TX text controls checked as the user types.
// Misspelt words are underlined; a right click on one lists its suggestions.
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell;

namespace SpellAsYouType
{
	/// <summary>
	/// Runs RapidSpellAsYouType over two TX text controls. InitializeComponent creates both
	/// controls and the checker, and then the constructor hands the controls to the checker, each
	/// wrapped in a TXTextControlAdapter as an IAYTTextBox.
	/// </summary>
	public class SpellAsYouTypeForm : System.Windows.Forms.Form
	{
		private TXTextControl.TextControl textControl1;
		private TXTextControl.TextControl textControl2;
		private Zallavio.RapidSpell.RapidSpellAsYouType rapidSpellAsYouType1;

		public SpellAsYouTypeForm()
		{
			InitializeComponent();
			// This has to come after InitializeComponent, because the controls are only created
			// there.
			rapidSpellAsYouType1.TextComponents = new IAYTTextBox[] {
				new TXTextControlAdapter(textControl1), new TXTextControlAdapter(textControl2) };
		}

		private void InitializeComponent()
		{
			this.textControl1 = new TXTextControl.TextControl();
			this.textControl2 = new TXTextControl.TextControl();
			this.rapidSpellAsYouType1 = new Zallavio.RapidSpell.RapidSpellAsYouType();
			this.SuspendLayout();
			// 
			// textControl1
			// 
			this.textControl1.Location = new System.Drawing.Point(8, 8);
			this.textControl1.Name = "textControl1";
			this.textControl1.Size = new System.Drawing.Size(376, 96);
			this.textControl1.TabIndex = 0;
			this.textControl1.Text = "Type hear, misspelt wurds are underlined.";
			// 
			// textControl2
			// 
			this.textControl2.Location = new System.Drawing.Point(8, 112);
			this.textControl2.Name = "textControl2";
			this.textControl2.Size = new System.Drawing.Size(376, 96);
			this.textControl2.TabIndex = 1;
			this.textControl2.Text = "A secnd box.";
			// 
			// rapidSpellAsYouType1
			// 
			this.rapidSpellAsYouType1.UserDictionaryFile = "userdict.txt";
			// 
			// SpellAsYouTypeForm
			// 
			this.ClientSize = new System.Drawing.Size(392, 216);
			this.Controls.Add(this.textControl2);
			this.Controls.Add(this.textControl1);
			this.Name = "SpellAsYouTypeForm";
			this.Text = "RapidSpellAsYouType example";
			this.ResumeLayout(false);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new SpellAsYouTypeForm());
		}
	}
}
