// Tests of RegEx Checker .NET (001) through RegexTestForm as the program builds it.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Microsoft.Win32;
using RegexTest;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each instance points the RegExDbPath registry value at a database in its own temporary
	/// folder, and Dispose deletes that folder. The registry value is shared by every test, and the
	/// assembly runs its tests one at a time.
	/// </summary>
	public class RegexTestFormTests : IDisposable
	{
		string dir = Path.Combine(Path.GetTempPath(), "regextest-" + Guid.NewGuid().ToString("N"));
		string db;

		public RegexTestFormTests()
		{
			Directory.CreateDirectory(dir);
			db = Path.Combine(dir, "RegExDB.bin");
			SetDbPath(db);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		static void SetDbPath(string path)
		{
			// Passing null deletes the value, and false keeps DeleteValue from throwing when the
			// value is absent.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
			if (path == null)
				key.DeleteValue("RegExDbPath", false);
			else
				key.SetValue("RegExDbPath", path);
			key.Close();
		}

		static string DbPath()
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
			string path = (string)key.GetValue("RegExDbPath");
			key.Close();
			return path;
		}

		/// <summary>
		/// FileMode.Create replaces any earlier database. The object is written with
		/// BinaryFormatter for the form to read on start.
		/// </summary>
		static void WriteDb(string path, object o)
		{
			using (FileStream fs = new FileStream(path, FileMode.Create))
				new BinaryFormatter().Serialize(fs, o);
		}

		static RegexTestForm Open()
		{
			RegexTestForm form = new RegexTestForm();
			// Pumping messages after Show lets the form's start-up handlers fill the list before a
			// test reads it.
			form.Show();
			Ui.Pump();
			return form;
		}

		static ListView List(RegexTestForm form)
		{
			return Ui.Get<ListView>(form, "lvTemp");
		}

		/// <summary>
		/// Each row is shown as name=regex=test string, followed by a ";".
		/// </summary>
		static string Names(RegexTestForm form)
		{
			string s = "";
			foreach (ListViewItem item in List(form).Items)
				s += item.Text + "=" + item.SubItems[1].Text + "=" + item.SubItems[2].Text + ";";
			return s;
		}

		[Fact]
		public void StartFillsTheListFromTheDatabaseOrReportsItMissing()
		{
			// The database is three strings holding names, regexes and test strings, each joined
			// with "#". Position k of each string makes row k, so "Digits#Word" gives two rows.
			WriteDb(db, new string[] { "Digits#Word", "\\d+#\\w+", "123#abc" });
			RegexTestForm form = Open();
			Assert.Equal("Digits=\\d+=123;Word=\\w+=abc;", Names(form));
			Assert.Equal(db, Ui.Get<TextBox>(form, "tbLocation").Text);
			form.Dispose();

			// while another program reads the database
			using (new FileStream(db, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				form = Open();
				Assert.Equal("Digits=\\d+=123;Word=\\w+=abc;", Names(form));
				form.Dispose();
			}

			// With no registry value, the form shows an error box on start. Afterwards the
			// registry holds a path ending in RegExDB.bin.
			SetDbPath(null);
			string seen = Ui.Answer(delegate { Open().Dispose(); }, Ui.Close);
			Assert.StartsWith("Error|", seen);
			Assert.EndsWith("RegExDB.bin", DbPath());
		}

		[Fact]
		public void EvaluateReportsMatchesGroupsAndCaptures()
		{
			WriteDb(db, new string[] { "", "", "" });
			RegexTestForm form = Open();
			// With automatic evaluation off, results appear only when the Evaluate button is
			// clicked.
			Ui.Get<CheckBox>(form, "cbAutoEval").Checked = false;
			// Automatic trim leaves "ab a\"", which gives two matches: "ab " and "a\"". Groups are
			// listed 0, 1, then the named w. In the second match, group 1 took part in nothing, so
			// it is listed with no capture.
			Ui.Get<TextBox>(form, "_textBoxTestString").Text = "  ab a\"  ";
			Ui.Get<TextBox>(form, "_textBoxRegularExpression").Text = "(?<w>a)(b)?\\s?\"?";
			Ui.Get<Button>(form, "_buttonEvaluate").PerformClick();
			string results = Ui.Get<TextBox>(form, "_textBoxResults").Text;
			Assert.Equal("match \"ab \"\r\n\tgroup \"0\"\r\n\t\tcapture \"ab \"\r\n\tgroup \"1\"\r\n\t\tcapture \"b\"\r\n\tgroup \"w\"\r\n\t\tcapture \"a\"\r\n"
				+ "match \"a\"\"\r\n\tgroup \"0\"\r\n\t\tcapture \"a\"\"\r\n\tgroup \"1\"\r\n\tgroup \"w\"\r\n\t\tcapture \"a\"\r\n", results.Replace(Environment.NewLine, "\r\n"));
			// The escaped box doubles each backslash and puts a backslash before the quote.
			Assert.Equal("(?<w>a)(b)?\\\\s?\\\"?", Ui.Get<TextBox>(form, "_textBoxEscaped").Text);

			// Without Automatic Trim the leading spaces are matched too.
			Ui.Get<CheckBox>(form, "cbAutoTrim").Checked = false;
			Ui.Get<TextBox>(form, "_textBoxRegularExpression").Text = "^\\s+";
			Ui.Get<Button>(form, "_buttonEvaluate").PerformClick();
			Assert.StartsWith("match \"  \"", Ui.Get<TextBox>(form, "_textBoxResults").Text);

			// An unclosed group makes evaluation show a message box and leaves the results box
			// empty.
			Ui.Get<TextBox>(form, "_textBoxRegularExpression").Text = "(unclosed";
			string seen = Ui.Answer(delegate { Ui.Get<Button>(form, "_buttonEvaluate").PerformClick(); }, Ui.Close);
			Assert.NotNull(seen);
			Assert.Equal("", Ui.Get<TextBox>(form, "_textBoxResults").Text);
			form.Dispose();
		}

		[Fact]
		public void ChoosingATemplateFillsAndEvaluatesIt()
		{
			WriteDb(db, new string[] { "Digits", "\\d+", "a12" });
			RegexTestForm form = Open();
			// Selecting a row fills the regex and test string boxes and evaluates at once: "\d+"
			// on "a12" matches "12".
			List(form).Items[0].Selected = true;
			Ui.Pump();
			Assert.Equal("\\d+", Ui.Get<TextBox>(form, "_textBoxRegularExpression").Text);
			Assert.Equal("a12", Ui.Get<TextBox>(form, "_textBoxTestString").Text);
			Assert.StartsWith("match \"12\"", Ui.Get<TextBox>(form, "_textBoxResults").Text);
			form.Dispose();
		}

		[Fact]
		public void AddUpdateAndRemoveAreSavedForTheNextStart()
		{
			WriteDb(db, new string[] { "One", "1", "x1" });
			RegexTestForm form = Open();
			Ui.Get<TextBox>(form, "_textBoxRegularExpression").Text = "[#]2";
			Ui.Get<TextBox>(form, "_textBoxTestString").Text = "x#2";
			// The Add dialog takes the name. The "#" inside both the name and the regex survives
			// saving and reloading.
			Ui.Answer(delegate { Ui.Get<Button>(form, "btnAdd").PerformClick(); }, delegate(Form d)
			{
				Ui.Get<TextBox>(d, "_textBoxName").Text = "Two #2";
				d.DialogResult = DialogResult.OK;
			});
			form.Dispose();
			form = Open();
			Assert.Equal("One=1=x1;Two #2=[#]2=x#2;", Names(form));

			// Update replaces the selected row's name and regex with the dialog's name and the
			// box's regex. Its test string "x1" stays, because selecting the row put it in the
			// box.
			List(form).Items[0].Selected = true;
			Ui.Pump();
			Ui.Get<TextBox>(form, "_textBoxRegularExpression").Text = "3";
			Ui.Answer(delegate { Ui.Get<Button>(form, "btnUpdate").PerformClick(); }, delegate(Form d)
			{
				Ui.Get<TextBox>(d, "_textBoxName").Text = "Three";
				d.DialogResult = DialogResult.OK;
			});
			form.Dispose();
			form = Open();
			Assert.Equal("Three=3=x1;Two #2=[#]2=x#2;", Names(form));

			// Add, Update and Remove are all saved without the Close button. Each reopen here
			// follows only form.Dispose.
			List(form).Items[1].Selected = true;
			Ui.Get<Button>(form, "btnRemove").PerformClick();
			form.Dispose();
			form = Open();
			Assert.Equal("Three=3=x1;", Names(form));
			form.Dispose();
		}

		[Fact]
		public void AboutOpensAndCloses()
		{
			WriteDb(db, new string[] { "", "", "" });
			RegexTestForm form = Open();
			string seen = Ui.Answer(delegate { Ui.Get<Button>(form, "btnAbout").PerformClick(); }, Ui.Close);
			Assert.Contains("RegEx Checker .NET", seen);
			form.Dispose();
		}

		[Fact]
		public void CloseSavesTheList()
		{
			WriteDb(db, new string[] { "One", "1", "x1" });
			RegexTestForm form = Open();
			// The row is added straight to the list view. Only the Close button writes it to the
			// database.
			List(form).Items.Add(new ListViewItem(new string[] { "Two", "2", "x2" }));
			Ui.Get<Button>(form, "_buttonClose").PerformClick();
			Ui.Pump();
			form = Open();
			Assert.Equal("One=1=x1;Two=2=x2;", Names(form));
			form.Dispose();

			// a database that cannot be written is reported
			SetDbPath(Path.Combine(dir, "missing", "RegExDB.bin"));
			Ui.Answer(delegate { form = Open(); }, Ui.Close);
			string seen = Ui.Answer(delegate { Ui.Get<Button>(form, "_buttonClose").PerformClick(); }, Ui.Close);
			Assert.Contains("Could not save", seen);
		}

		[Fact]
		public void EmptyDatabaseAndForeignTypeLoadNoRow()
		{
			WriteDb(db, new string[] { "", "", "" });
			RegexTestForm form = Open();
			Assert.Equal("", Names(form));
			form.Dispose();

			// A database holding another type shows an error box on start and loads no row.
			WriteDb(db, new System.Collections.ArrayList());
			Ui.Answer(delegate { form = Open(); }, Ui.Close);
			Assert.Equal("", Names(form));
			form.Dispose();
		}

		[Fact]
		public void PickingAFolderMovesTheListThere()
		{
			WriteDb(db, new string[] { "One#Two", "1#2", "x1#x2" });
			// Mono's folder dialog picks only folders below the home folder.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "regextest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				RegexTestForm form = Open();
				// The folder dialog is driven through its controls: the TreeView's SelectedPath is
				// set by reflection, and then the button labelled OK is clicked.
				Ui.Answer(delegate { Ui.Get<Button>(form, "btnOpen").PerformClick(); }, delegate(Form d)
				{
					foreach (Control c in d.Controls)
						if (c is TreeView)
							c.GetType().GetProperty("SelectedPath").SetValue(c, folder);
					foreach (Control c in d.Controls)
						if (c.Text == "OK")
							((Button)c).PerformClick();
				});
				// The expected path joins the folder and the file name with a backslash. Both the
				// registry and the location box must show it.
				string moved = folder + @"\RegExDB.bin";
				Assert.Equal(moved, DbPath());
				Assert.Equal(moved, Ui.Get<TextBox>(form, "tbLocation").Text);
				Assert.Equal("One=1=x1;Two=2=x2;", Names(form));
				// The rows come along to the new place. Removing one and closing saves there, and
				// the reopen reads the registry's new path.
				List(form).Items[0].Selected = true;
				Ui.Get<Button>(form, "btnRemove").PerformClick();
				Ui.Get<Button>(form, "_buttonClose").PerformClick();
				Ui.Pump();
				form = Open();
				Assert.Equal("Two=2=x2;", Names(form));
				form.Dispose();
			}
			finally
			{
				// The folder below the home folder is deleted even when an assertion fails.
				Directory.Delete(folder, true);
			}
		}
	}
}
