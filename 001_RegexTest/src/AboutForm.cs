/*
 * Shows an About dialog whose labels are filled at construction from the application's product
 * name and version, replacing the designer's placeholder text. The OK button is both the accept
 * and the cancel button, so Enter and Escape both close the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegexTest
{
	/// <summary>
	/// Shows the program's name and version.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _labelName;
		private System.Windows.Forms.Label _labelVersion;
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These lines come after InitializeComponent, which would otherwise overwrite them
			// with the designer text.
			_labelName.Text = Application.ProductName;
			_labelVersion.Text = "Version " + Application.ProductVersion;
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
			this._labelVersion = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _labelName
			// 
			this._labelName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._labelName.Location = new System.Drawing.Point(8, 16);
			this._labelName.Name = "_labelName";
			this._labelName.Size = new System.Drawing.Size(264, 24);
			this._labelName.TabIndex = 0;
			this._labelName.Text = "RegEx Checker .NET";
			// 
			// _labelVersion
			// 
			this._labelVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelVersion.Location = new System.Drawing.Point(8, 48);
			this._labelVersion.Name = "_labelVersion";
			this._labelVersion.Size = new System.Drawing.Size(264, 16);
			this._labelVersion.TabIndex = 1;
			this._labelVersion.Text = "Version";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(184, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(280, 112);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this._labelVersion);
			this.Controls.Add(this._labelName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
