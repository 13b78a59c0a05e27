/*
 * Shows a modal dialog that asks for a template name and displays, read-only, the regular
 * expression and example text given to the constructor. ItemName returns the typed name. OK and
 * Cancel are bound to Enter and Escape through AcceptButton and CancelButton. The name label and
 * box are protected so that UpdateItemForm can relabel the same dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegexTest
{
	/// <summary>
	/// Asks the name of a new template, showing the pattern and example it will store.
	/// </summary>
	public class NewItemForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// These are protected so a derived dialog can change the label text; UpdateItemForm sets
		/// it to "New Name".
		/// </summary>
		protected System.Windows.Forms.Label _labelName;
		protected System.Windows.Forms.TextBox _textBoxName;
		private System.Windows.Forms.Label _labelRegularExpression;
		private System.Windows.Forms.TextBox _textBoxRegularExpression;
		private System.Windows.Forms.Label _labelTestString;
		private System.Windows.Forms.TextBox _textBoxTestString;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewItemForm(string testString, string regularExpression)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These values are set after InitializeComponent, which sets both boxes to empty text.
			_textBoxTestString.Text = testString;
			_textBoxRegularExpression.Text = regularExpression;
		}

		/// <summary>
		/// The name typed for the template.
		/// </summary>
		public string ItemName
		{
			// This is the box's text as typed, empty when nothing was entered; the dialog result
			// has to be read separately.
			get { return _textBoxName.Text; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._labelName = new System.Windows.Forms.Label();
			this._textBoxName = new System.Windows.Forms.TextBox();
			this._labelRegularExpression = new System.Windows.Forms.Label();
			this._textBoxRegularExpression = new System.Windows.Forms.TextBox();
			this._labelTestString = new System.Windows.Forms.Label();
			this._textBoxTestString = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _labelName
			// 
			this._labelName.AutoSize = true;
			this._labelName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelName.Location = new System.Drawing.Point(8, 8);
			this._labelName.Name = "_labelName";
			this._labelName.Size = new System.Drawing.Size(34, 16);
			this._labelName.TabIndex = 0;
			this._labelName.Text = "Name";
			// 
			// _textBoxName
			// 
			this._textBoxName.Location = new System.Drawing.Point(128, 8);
			this._textBoxName.Name = "_textBoxName";
			this._textBoxName.Size = new System.Drawing.Size(304, 20);
			this._textBoxName.TabIndex = 1;
			this._textBoxName.Text = "";
			// 
			// _labelRegularExpression
			// 
			this._labelRegularExpression.AutoSize = true;
			this._labelRegularExpression.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelRegularExpression.Location = new System.Drawing.Point(8, 40);
			this._labelRegularExpression.Name = "_labelRegularExpression";
			this._labelRegularExpression.Size = new System.Drawing.Size(103, 16);
			this._labelRegularExpression.TabIndex = 2;
			this._labelRegularExpression.Text = "Regular Expression";
			// 
			// _textBoxRegularExpression
			// 
			this._textBoxRegularExpression.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._textBoxRegularExpression.Location = new System.Drawing.Point(128, 40);
			this._textBoxRegularExpression.Name = "_textBoxRegularExpression";
			this._textBoxRegularExpression.ReadOnly = true;
			this._textBoxRegularExpression.Size = new System.Drawing.Size(304, 20);
			this._textBoxRegularExpression.TabIndex = 3;
			this._textBoxRegularExpression.Text = "";
			// 
			// _labelTestString
			// 
			this._labelTestString.AutoSize = true;
			this._labelTestString.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelTestString.Location = new System.Drawing.Point(8, 72);
			this._labelTestString.Name = "_labelTestString";
			this._labelTestString.Size = new System.Drawing.Size(59, 16);
			this._labelTestString.TabIndex = 4;
			this._labelTestString.Text = "Example";
			// 
			// _textBoxTestString
			// 
			this._textBoxTestString.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._textBoxTestString.Location = new System.Drawing.Point(128, 72);
			this._textBoxTestString.Name = "_textBoxTestString";
			this._textBoxTestString.ReadOnly = true;
			this._textBoxTestString.Size = new System.Drawing.Size(304, 20);
			this._textBoxTestString.TabIndex = 5;
			this._textBoxTestString.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(240, 104);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(344, 104);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// NewItemForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(440, 136);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this._textBoxTestString);
			this.Controls.Add(this._labelTestString);
			this.Controls.Add(this._textBoxRegularExpression);
			this.Controls.Add(this._labelRegularExpression);
			this.Controls.Add(this._textBoxName);
			this.Controls.Add(this._labelName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewItemForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Template";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
