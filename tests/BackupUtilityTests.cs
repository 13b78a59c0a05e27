// Tests of the Backup Utility for CodeKeeper .NET (003) through MF as the program builds it.
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using CodeKeper_.NET_Backup_Utility;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests MF through the names of its controls. Each test gets a fresh temporary directory of
	/// five files and a CurrentUser registry key whose values name that directory and files. It
	/// then opens MF, clicks its buttons, and passes Choose to Ui.Answer to answer a file dialog
	/// with a path. Dispose deletes the directory, while the registry key stays until the next
	/// constructor rebuilds it.
	/// </summary>
	public class BackupUtilityTests : IDisposable
	{
		/// <summary>
		/// A new GUID for each instance keeps the tests' directories apart, since xUnit creates a
		/// new instance for every test.
		/// </summary>
		string dir = Path.Combine(Path.GetTempPath(), "backuptest-" + Guid.NewGuid().ToString("N"));

		public BackupUtilityTests()
		{
			Directory.CreateDirectory(dir);
			foreach (string name in new string[] { "Settings.xml", "MainLayout.xml", "Database.mdb", "a.mdb", "RegExDB.bin" })
				File.WriteAllText(Path.Combine(dir, name), "content of " + name);
			// The whole key is dropped first, with no error if it is absent, so values left by an
			// earlier run do not mix with the ones written below.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Elnovik.com\CodeKeeper.NET", false);
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
			key.SetValue("InstallDir", dir);
			key.SetValue("db1", Path.Combine(dir, "a.mdb"));
			// An empty db2 sits beside db1. The start test expects exactly two listed databases:
			// a.mdb and the install directory's Database.mdb.
			key.SetValue("db2", "");
			key.SetValue("dbPath", Path.Combine(dir, "a.mdb"));
			key.SetValue("RegExDbPath", Path.Combine(dir, "RegExDB.bin"));
			key.Close();
		}

		public void Dispose()
		{
			// The recursive delete also removes backup.zip, which the round-trip test writes
			// inside this directory.
			Directory.Delete(dir, true);
		}

		static MF Open()
		{
			// Each test opens its own MF and disposes it itself; the round-trip test opens a
			// second one for the restore.
			MF form = new MF();
			form.Show();
			Ui.Pump();
			return form;
		}

		// Answers a file dialog with a path.
		internal static Action<Form> Choose(string path)
		{
			// Walks the dialog's direct controls twice: first it puts the path into the editable
			// combo box, then it clicks the button captioned Save or Open.
			return delegate(Form d)
			{
				foreach (Control c in d.Controls)
					if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
						c.Text = path;
				// The second pass runs only after the path is set, so the click acts on the new
				// name.
				foreach (Control c in d.Controls)
					if (c.Text == "Save" || c.Text == "Open")
						((Button)c).PerformClick();
			};
		}

		[Fact]
		public void StartListsTheDatabasesAndDisablesWhatIsMissing()
		{
			MF form = Open();
			ListView lvDB = Ui.Get<ListView>(form, "lvDB");
			Assert.Equal(2, lvDB.Items.Count);
			Assert.Equal(Path.Combine(dir, "a.mdb"), lvDB.Items[0].Text);
			Assert.Equal(dir + "\\Database.mdb", lvDB.Items[1].Text);
			Assert.False(Ui.Get<CheckBox>(form, "chbItemLayout").Enabled);
			Assert.True(Ui.Get<CheckBox>(form, "chbSettings").Enabled);
			Assert.True(Ui.Get<CheckBox>(form, "chbRegex").Enabled);
			// Unchecking chbDatabases must disable the database list.
			Ui.Get<CheckBox>(form, "chbDatabases").Checked = false;
			Assert.False(lvDB.Enabled);
			form.Dispose();
		}

		[Fact]
		public void BackupThenRestoreWritesEachFileBackToItsPath()
		{
			string zip = Path.Combine(dir, "backup.zip");
			MF form = Open();
			// Checking a.mdb puts it in the backup, which is why the restore below can bring it
			// back.
			Ui.Get<ListView>(form, "lvDB").Items[0].Checked = true;
			string seen = Ui.Answer(delegate { Ui.Get<Button>(form, "btnBackup").PerformClick(); }, Choose(zip), Ui.Close);
			Assert.Contains("Backup was sacsessfully stored", seen);
			form.Dispose();

			// Three files are deleted and MainLayout.xml is changed. The asserts below then show
			// that the restore rewrote each one from the zip, including overwriting the changed
			// file.
			File.Delete(Path.Combine(dir, "Settings.xml"));
			File.Delete(Path.Combine(dir, "a.mdb"));
			File.Delete(Path.Combine(dir, "RegExDB.bin"));
			File.WriteAllText(Path.Combine(dir, "MainLayout.xml"), "changed");
			form = Open();
			seen = Ui.Answer(delegate { Ui.Get<Button>(form, "btnRestore").PerformClick(); }, Choose(zip), Ui.Close);
			Assert.Contains("Backup was sacsessfully restored", seen);
			form.Dispose();
			Assert.Equal("content of Settings.xml", File.ReadAllText(Path.Combine(dir, "Settings.xml")));
			Assert.Equal("content of a.mdb", File.ReadAllText(Path.Combine(dir, "a.mdb")));
			Assert.Equal("content of RegExDB.bin", File.ReadAllText(Path.Combine(dir, "RegExDB.bin")));
			Assert.Equal("content of MainLayout.xml", File.ReadAllText(Path.Combine(dir, "MainLayout.xml")));
		}

		[Fact]
		public void RestoringAFileThatIsNotAZipFails()
		{
			MF form = Open();
			// Settings.xml holds plain text, so the restore is given a file that is not a zip.
			string seen = Ui.Answer(delegate { Ui.Get<Button>(form, "btnRestore").PerformClick(); }, Choose(Path.Combine(dir, "Settings.xml")), Ui.Close);
			Assert.Contains("Could not restore file", seen);
			form.Dispose();
		}
	}
}
