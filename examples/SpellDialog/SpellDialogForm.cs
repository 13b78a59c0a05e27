// Example for Zallavio.RapidSpell (006): a form with two text boxes and a button that runs
// RapidSpellDialog on both.
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell;

namespace SpellDialog
{
	/// <summary>
	/// Runs RapidSpellDialog over a TextBox and a RichTextBox when Check is clicked.
	/// InitializeComponent wires the click to buttonCheck_Click and gives the dialog both boxes,
	/// this form as modal owner, and a finished box at the end.
	/// </summary>
	public class SpellDialogForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.Button buttonCheck;
		private Zallavio.RapidSpell.RapidSpellDialog rapidSpellDialog1;

		public SpellDialogForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.buttonCheck = new System.Windows.Forms.Button();
			this.rapidSpellDialog1 = new Zallavio.RapidSpell.RapidSpellDialog();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(8, 8);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(376, 20);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "This sentense has a mistake.";
			// 
			// richTextBox1
			// 
			this.richTextBox1.Location = new System.Drawing.Point(8, 40);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(376, 96);
			this.richTextBox1.TabIndex = 1;
			this.richTextBox1.Text = "Anuther box with teh wrong wurds.";
			// 
			// buttonCheck
			// 
			this.buttonCheck.Location = new System.Drawing.Point(296, 144);
			this.buttonCheck.Name = "buttonCheck";
			this.buttonCheck.Size = new System.Drawing.Size(88, 23);
			this.buttonCheck.TabIndex = 2;
			this.buttonCheck.Text = "Check";
			this.buttonCheck.Click += new System.EventHandler(this.buttonCheck_Click);
			// 
			// rapidSpellDialog1
			// 
			this.rapidSpellDialog1.Modal = true;
			this.rapidSpellDialog1.ModalOwner = this;
			this.rapidSpellDialog1.ShowFinishedBoxAtEnd = true;
			this.rapidSpellDialog1.TextBoxBasesToCheck = new System.Windows.Forms.TextBoxBase[] { this.textBox1, this.richTextBox1 };
			// 
			// SpellDialogForm
			// 
			this.ClientSize = new System.Drawing.Size(392, 176);
			this.Controls.Add(this.buttonCheck);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.textBox1);
			this.Name = "SpellDialogForm";
			this.Text = "RapidSpellDialog example";
			this.ResumeLayout(false);
		}

		private void buttonCheck_Click(object sender, System.EventArgs e)
		{
			// The boxes checked are the ones InitializeComponent put in TextBoxBasesToCheck.
			rapidSpellDialog1.Check();
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new SpellDialogForm());
		}
	}
}
