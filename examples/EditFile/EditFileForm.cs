// Example for Elnovik.Windows.Forms.Edit (004): a form hosting an EditControl that shows the file
// named on the command line (an empty document when there is no such file yet), with the
// control's File and Edit menus on its main menu.
// Usage: EditFile.exe [file]
using System;
using System.IO;
using System.Windows.Forms;
using Elnovik.Windows.Forms.Edit;

namespace EditFile
{
	public class EditFileForm : System.Windows.Forms.Form
	{
		private Elnovik.Windows.Forms.Edit.EditControl editControl1;
		private System.Windows.Forms.MainMenu mainMenu1;

		public EditFileForm(string file)
		{
			InitializeComponent();
			this.mainMenu1.MenuItems.AddRange(new MenuItem[] { editControl1.FileMenu, editControl1.EditMenu });
			if (file != null)
			{
				editControl1.Text = File.Exists(file) ? File.ReadAllText(file) : string.Empty;
				editControl1.CurrentFile = Path.GetFullPath(file);
			}
		}

		private void InitializeComponent()
		{
			this.editControl1 = new Elnovik.Windows.Forms.Edit.EditControl();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.SuspendLayout();
			// 
			// editControl1
			// 
			this.editControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editControl1.LineComment = "//";
			this.editControl1.Name = "editControl1";
			this.editControl1.TabIndex = 0;
			// 
			// EditFileForm
			// 
			this.ClientSize = new System.Drawing.Size(640, 420);
			this.Controls.Add(this.editControl1);
			this.Menu = this.mainMenu1;
			this.Name = "EditFileForm";
			this.Text = "EditControl example";
			this.ResumeLayout(false);
		}

		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new EditFileForm(args.Length > 0 ? args[0] : null));
		}
	}
}
