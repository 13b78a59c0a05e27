/*
 * Presents a form that backs up CodeKeeper .NET files into a zip archive and restores them from
 * one. On load, registry values under the current user's CodeKeeper.NET key replace the install
 * folder and the RegEx database path, and fill the database list. Checkboxes for files that are
 * absent are disabled. Backup gathers the checked files into a fixed array, compresses each one as
 * an entry named by its path, and exits the application. Restore writes each entry back to the
 * path stored as its name, then also exits.
 */
namespace CodeKeper_.NET_Backup_Utility
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Elnovik.ZipLib.Zip;
	using Elnovik.ZipLib.Checksums;
	using Microsoft.Win32;
	using System.IO;

	public class MF : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chbSettings;
		private System.Windows.Forms.CheckBox chbMainLayout;
		private System.Windows.Forms.CheckBox chbItemLayout;
		private System.Windows.Forms.CheckBox chbDatabases;
		private System.Windows.Forms.ColumnHeader chPath;
		private System.Windows.Forms.Button btnBackup;
		private System.Windows.Forms.Button btnRestore;
		private System.Windows.Forms.CheckBox chbRegex;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ListView lvDB;
		/// <summary>
		/// Folder holding the settings and layout files; starts as the startup folder and is
		/// replaced by the registry InstallDir value in MF_Load when that value can be read.
		/// </summary>
		string sp = System.Windows.Forms.Application.StartupPath;
		/// <summary>
		/// Each relative path begins with a backslash so it can be appended directly to sp.
		/// </summary>
		string settingsPath = "\\Settings.xml";
		string mainLayoutPath = "\\MainLayout.xml";
		string itemLayoutPath = "\\ItemLayout.xml";
		/// <summary>
		/// Unlike the three paths above, this is a full path; MF_Load may replace it with the
		/// RegExDbPath registry value.
		/// </summary>
		string RegexCheckerPath = System.Windows.Forms.Application.StartupPath+"\\RegExDB.bin";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MF()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MF));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chbRegex = new System.Windows.Forms.CheckBox();
			this.lvDB = new System.Windows.Forms.ListView();
			this.chPath = new System.Windows.Forms.ColumnHeader();
			this.chbDatabases = new System.Windows.Forms.CheckBox();
			this.chbItemLayout = new System.Windows.Forms.CheckBox();
			this.chbMainLayout = new System.Windows.Forms.CheckBox();
			this.chbSettings = new System.Windows.Forms.CheckBox();
			this.btnBackup = new System.Windows.Forms.Button();
			this.btnRestore = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox1.Controls.Add(this.chbRegex);
			this.groupBox1.Controls.Add(this.lvDB);
			this.groupBox1.Controls.Add(this.chbDatabases);
			this.groupBox1.Controls.Add(this.chbItemLayout);
			this.groupBox1.Controls.Add(this.chbMainLayout);
			this.groupBox1.Controls.Add(this.chbSettings);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(8, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(296, 232);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "What to Backup";
			// 
			// chbRegex
			// 
			this.chbRegex.Checked = true;
			this.chbRegex.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbRegex.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbRegex.Location = new System.Drawing.Point(8, 200);
			this.chbRegex.Name = "chbRegex";
			this.chbRegex.Size = new System.Drawing.Size(280, 24);
			this.chbRegex.TabIndex = 5;
			this.chbRegex.Text = "RegEx Checker .NET Database";
			// 
			// lvDB
			// 
			this.lvDB.AutoArrange = false;
			this.lvDB.CheckBoxes = true;
			this.lvDB.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																				   this.chPath});
			this.lvDB.Location = new System.Drawing.Point(8, 64);
			this.lvDB.Name = "lvDB";
			this.lvDB.Size = new System.Drawing.Size(280, 128);
			this.lvDB.TabIndex = 4;
			this.lvDB.View = System.Windows.Forms.View.Details;
			// 
			// chPath
			// 
			this.chPath.Text = "Path";
			this.chPath.Width = 273;
			// 
			// chbDatabases
			// 
			this.chbDatabases.Checked = true;
			this.chbDatabases.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbDatabases.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbDatabases.Location = new System.Drawing.Point(8, 40);
			this.chbDatabases.Name = "chbDatabases";
			this.chbDatabases.Size = new System.Drawing.Size(136, 24);
			this.chbDatabases.TabIndex = 3;
			this.chbDatabases.Text = "Databases";
			this.chbDatabases.CheckedChanged += new System.EventHandler(this.chbDatabases_CheckedChanged);
			// 
			// chbItemLayout
			// 
			this.chbItemLayout.Checked = true;
			this.chbItemLayout.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbItemLayout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbItemLayout.Location = new System.Drawing.Point(152, 40);
			this.chbItemLayout.Name = "chbItemLayout";
			this.chbItemLayout.Size = new System.Drawing.Size(136, 24);
			this.chbItemLayout.TabIndex = 2;
			this.chbItemLayout.Text = "Item Window Layout";
			// 
			// chbMainLayout
			// 
			this.chbMainLayout.Checked = true;
			this.chbMainLayout.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbMainLayout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbMainLayout.Location = new System.Drawing.Point(152, 16);
			this.chbMainLayout.Name = "chbMainLayout";
			this.chbMainLayout.Size = new System.Drawing.Size(136, 24);
			this.chbMainLayout.TabIndex = 1;
			this.chbMainLayout.Text = "Main Window Layout";
			// 
			// chbSettings
			// 
			this.chbSettings.Checked = true;
			this.chbSettings.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbSettings.Location = new System.Drawing.Point(8, 16);
			this.chbSettings.Name = "chbSettings";
			this.chbSettings.Size = new System.Drawing.Size(136, 24);
			this.chbSettings.TabIndex = 0;
			this.chbSettings.Text = "Global Settings";
			// 
			// btnBackup
			// 
			this.btnBackup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBackup.Location = new System.Drawing.Point(9, 240);
			this.btnBackup.Name = "btnBackup";
			this.btnBackup.Size = new System.Drawing.Size(88, 24);
			this.btnBackup.TabIndex = 1;
			this.btnBackup.Text = "Backup";
			this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
			// 
			// btnRestore
			// 
			this.btnRestore.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRestore.Location = new System.Drawing.Point(113, 240);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new System.Drawing.Size(88, 24);
			this.btnRestore.TabIndex = 2;
			this.btnRestore.Text = "Restore";
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
			// 
			// btnClose
			// 
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.Location = new System.Drawing.Point(217, 240);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 24);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// MF
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(314, 272);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnRestore);
			this.Controls.Add(this.btnBackup);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MF";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Backup Utility for CodeKeeper .NET";
			this.Load += new System.EventHandler(this.MF_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MF());
		}

		/// <summary>
		/// Relies on sp and RegexCheckerPath having been updated by MF_Load before the click.
		/// </summary>
		private void btnBackup_Click(object sender, System.EventArgs e)
		{
			// Slots 0 to 3 hold the fixed files and slots from 4 on hold checked databases; unused
			// slots stay null and are skipped when zipping.
			string[] files=new string[11];
			// Existence is checked again because a checkbox disabled in MF_Load keeps its designer
			// value of checked.
			if(chbSettings.Checked && File.Exists(sp+settingsPath)) files[0]=sp+settingsPath;
			if(chbMainLayout.Checked && File.Exists(sp+mainLayoutPath)) files[1]=sp+mainLayoutPath;
			if(chbItemLayout.Checked && File.Exists(sp+itemLayoutPath)) files[2]=sp+itemLayoutPath;
			if(chbRegex.Checked && File.Exists(RegexCheckerPath)) files[3]=RegexCheckerPath;
			if(chbDatabases.Checked)
			{
				// Database paths come straight from the item text, which MF_Load filled from the
				// registry or the install folder.
				for(int i=0;i<lvDB.CheckedItems.Count;i++) files[i+4]=lvDB.CheckedItems[i].Text;
			}
			SaveFileDialog sf = new SaveFileDialog();
			sf.Title = "Save the backup file as";
			sf.Filter = "Backup File (*.zip)|*.zip|CodeKeeper .NET Backup File (*.cbf)|*.cbf";
			sf.DefaultExt = "zip";
			string filename="backup.zip";
			if(sf.ShowDialog()==DialogResult.OK)
			{
				filename=sf.FileName;
				try
				{
					Crc32	   crc = new Crc32();
					ZipOutputStream s = new ZipOutputStream(File.Create(filename));
					s.SetLevel(6); // 0-9, 9 being the highest level of compression
					foreach(string file in files)
					{
						if(file!=null)
						{
							byte[] buffer;
							// The entry is named by the source path as given, which restore later
							// uses as the destination.
							ZipEntry entry = new ZipEntry(file);
							using(FileStream fs = File.OpenRead(file))
							{
								// The whole file is read into memory so its CRC and size can be
								// set on the entry before PutNextEntry writes its header.
								buffer = new byte[fs.Length];
								fs.Read(buffer, 0, buffer.Length);
								entry.DateTime = DateTime.Now;
								entry.Size = fs.Length;
							}
							crc.Reset();
							crc.Update(buffer);
							entry.Crc  = crc.Value;
							s.PutNextEntry(entry);
							s.Write(buffer, 0, buffer.Length);
						}
					}
					// Finish writes the archive's central directory; Close then releases the
					// underlying file.
					s.Finish();
					s.Close();
					MessageBox.Show("Backup was sacsessfully stored at:\r\n"+filename, "Compleate", MessageBoxButtons.OK, MessageBoxIcon.Information);
					Application.Exit();
				}
				catch
				{
					// Every exception thrown in the try block, from an unreadable source to an
					// uncreatable destination, ends here with only a message.
					MessageBox.Show("Could not create backup file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void chbDatabases_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the database list usable only while its checkbox is checked.
			if(chbDatabases.Checked==false) lvDB.Enabled=false;
			else lvDB.Enabled=true;
		}

		private void MF_Load(object sender, System.EventArgs e)
		{
			RegistryKey rk = Registry.CurrentUser;
			try
			{
				// Each registry value is read in its own try block: a missing key (OpenSubKey
				// returns null) or missing value (GetValue returns null) throws, is swallowed, and
				// leaves only that value's default or list slot unchanged.
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				sp=sk1.GetValue("InstallDir").ToString();
				sk1.Close();
			}
			catch{}
			try
			{
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				string db=sk1.GetValue("db1").ToString();
				sk1.Close();
				// Empty strings are skipped, so an unused db slot adds nothing to the list.
				if(db!="") lvDB.Items.Add(db);
			}
			catch{}
			try
			{
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				string db=sk1.GetValue("db2").ToString();
				sk1.Close();
				if(db!="") lvDB.Items.Add(db);
			}
			catch{}
			try
			{
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				string db=sk1.GetValue("db3").ToString();
				sk1.Close();
				if(db!="") lvDB.Items.Add(db);
			}
			catch{}
			try
			{
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				string db=sk1.GetValue("db4").ToString();
				sk1.Close();
				if(db!="") lvDB.Items.Add(db);
			}
			catch{}
			try
			{
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				string db=sk1.GetValue("db5").ToString();
				sk1.Close();
				if(db!="") lvDB.Items.Add(db);
			}
			catch{}
			try
			{
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				string db=sk1.GetValue("dbPath").ToString();
				sk1.Close();
				// dbPath is added only when it does not already match the text of an item added
				// from db1 to db5.
				bool alreadyIn=false;
				for(int i=0;i<lvDB.Items.Count;i++)
					if(lvDB.Items[i].Text==db) alreadyIn=true;
				if(!alreadyIn) lvDB.Items.Add(db);
			}
			catch{}
			try
			{
				RegistryKey sk1=rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				RegexCheckerPath=sk1.GetValue("RegExDbPath").ToString();
				sk1.Close();
			}
			catch{}

			// A disabled checkbox stops the user from changing the choice for a file that is not
			// there.
			if(!File.Exists(sp+settingsPath)) chbSettings.Enabled=false;
			if(!File.Exists(sp+mainLayoutPath)) chbMainLayout.Enabled=false;
			if(!File.Exists(sp+itemLayoutPath)) chbItemLayout.Enabled=false;
			if(File.Exists(sp+"\\Database.mdb")) lvDB.Items.Add(sp+"\\Database.mdb");
			if(!File.Exists(RegexCheckerPath)) chbRegex.Enabled=false;
		}

		/// <summary>
		/// Extracts every entry of the chosen zip, overwriting existing files, since File.Create
		/// truncates them.
		/// </summary>
		private void btnRestore_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog of = new OpenFileDialog();
			of.Title = "Open file to restore";
			of.Filter = "Zip File (*.zip)|*.zip|CodeKeeper .NET Backup File (*.cbf)|*.cbf";
			of.DefaultExt = "zip";
			string filename="backup.zip";
			if(of.ShowDialog()==DialogResult.OK)
			{
				filename=of.FileName;
				try
				{
					ZipInputStream s = new ZipInputStream(File.OpenRead(filename));
					ZipEntry entry;
					while((entry=s.GetNextEntry())!=null)
					{
						// Entry names are used as paths as they stand, so their directory part is
						// created first when it does not exist.
						string directoryName = Path.GetDirectoryName(entry.Name);
						string fileName      = Path.GetFileName(entry.Name);

						// create directory
						if(directoryName!=null && directoryName!="" && !Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);

						// An entry whose name ends in a separator has an empty file name and only
						// produces its directory.
						if(fileName!="")
						{
							FileStream fileOut = File.Create(entry.Name);
							int size = 2048;
							byte[] data = new byte[2048];
							while (true) 
							{
								// Read returns 0 at the end of the current entry, ending the copy
								// for this file; GetNextEntry then moves on to the next entry.
								size = s.Read(data, 0, data.Length);
								if (size > 0) fileOut.Write(data, 0, size);
								else break;
							}
							fileOut.Close();
						}
					}
					s.Close();
					MessageBox.Show("Backup was sacsessfully restored from:\r\n"+filename, "Compleate", MessageBoxButtons.OK, MessageBoxIcon.Information);
					Application.Exit();
				}
				catch
				{
					MessageBox.Show("Could not restore file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Closing the main form ends Application.Run and with it the program.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
