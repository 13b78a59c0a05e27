/*
 * Runs a Windows Forms tool that applies a regular expression to a test string. It lists every
 * match, group and capture in a results box and shows the pattern with its backslashes and quotes
 * escaped. A list of named templates, each holding a name, a pattern and an example, fills both
 * inputs when a row is picked and can evaluate it at once. The list is stored in a binary file
 * whose path is kept in a current-user registry value. The form reads that path on load, and each
 * add, update, remove, folder change and close rewrites the whole list through SaveRegex.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.IO;
using Microsoft.Win32;

namespace RegexTest
{
	public class RegexTestForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button _buttonEvaluate;
		private System.Windows.Forms.Button _buttonClose;
		private System.Windows.Forms.Label _labelTestString;
		private System.Windows.Forms.TextBox _textBoxTestString;
		private System.Windows.Forms.Label _labelRegularExpression;
		private System.Windows.Forms.TextBox _textBoxRegularExpression;
		private System.Windows.Forms.TextBox _textBoxResults;
		private System.Windows.Forms.Label _labelResults;
		private System.Windows.Forms.TextBox _textBoxEscaped;
		private System.Windows.Forms.Label _labelEscaped;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView lvTemp;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chExpression;
		private System.Windows.Forms.ColumnHeader chExample;
		private System.Windows.Forms.Button btnAdd;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.CheckBox cbAutoEval;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.CheckBox cbAutoTrim;
		private System.Windows.Forms.Button btnAbout;
		private System.Windows.Forms.TextBox tbLocation;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOpen;

		/// <summary>
		/// Path that every save writes to; the startup-folder default holds only until the Load
		/// handler or btnOpen_Click replaces it with the registry value or a chosen folder.
		/// </summary>
		string ckNetPath = Application.StartupPath + @"\RegExDB.bin";
		/// <summary>
		/// Mirrors cbAutoTrim, and both start true; while true, the pattern and test string are
		/// trimmed before each evaluation, so spaces at either end of either box are ignored.
		/// </summary>
		bool AutoTrimState = true;

		public RegexTestForm()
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RegexTestForm));
			this._buttonEvaluate = new System.Windows.Forms.Button();
			this._buttonClose = new System.Windows.Forms.Button();
			this._labelTestString = new System.Windows.Forms.Label();
			this._textBoxTestString = new System.Windows.Forms.TextBox();
			this._labelRegularExpression = new System.Windows.Forms.Label();
			this._textBoxRegularExpression = new System.Windows.Forms.TextBox();
			this._textBoxResults = new System.Windows.Forms.TextBox();
			this._labelResults = new System.Windows.Forms.Label();
			this._textBoxEscaped = new System.Windows.Forms.TextBox();
			this._labelEscaped = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lvTemp = new System.Windows.Forms.ListView();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chExpression = new System.Windows.Forms.ColumnHeader();
			this.chExample = new System.Windows.Forms.ColumnHeader();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.cbAutoEval = new System.Windows.Forms.CheckBox();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.cbAutoTrim = new System.Windows.Forms.CheckBox();
			this.btnAbout = new System.Windows.Forms.Button();
			this.tbLocation = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnOpen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _buttonEvaluate
			// 
			this._buttonEvaluate.Enabled = false;
			this._buttonEvaluate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonEvaluate.Location = new System.Drawing.Point(8, 392);
			this._buttonEvaluate.Name = "_buttonEvaluate";
			this._buttonEvaluate.Size = new System.Drawing.Size(112, 23);
			this._buttonEvaluate.TabIndex = 0;
			this._buttonEvaluate.Text = "Evaluate";
			this._buttonEvaluate.Click += new System.EventHandler(this._buttonEvaluate_Click);
			// 
			// _buttonClose
			// 
			this._buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonClose.Location = new System.Drawing.Point(8, 456);
			this._buttonClose.Name = "_buttonClose";
			this._buttonClose.Size = new System.Drawing.Size(112, 23);
			this._buttonClose.TabIndex = 1;
			this._buttonClose.Text = "Close";
			this._buttonClose.Click += new System.EventHandler(this._buttonClose_Click);
			// 
			// _labelTestString
			// 
			this._labelTestString.AutoSize = true;
			this._labelTestString.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelTestString.Location = new System.Drawing.Point(8, 40);
			this._labelTestString.Name = "_labelTestString";
			this._labelTestString.Size = new System.Drawing.Size(59, 16);
			this._labelTestString.TabIndex = 2;
			this._labelTestString.Text = "Test String";
			// 
			// _textBoxTestString
			// 
			this._textBoxTestString.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._textBoxTestString.Location = new System.Drawing.Point(128, 40);
			this._textBoxTestString.Name = "_textBoxTestString";
			this._textBoxTestString.Size = new System.Drawing.Size(496, 20);
			this._textBoxTestString.TabIndex = 3;
			this._textBoxTestString.Text = "one two three";
			// 
			// _labelRegularExpression
			// 
			this._labelRegularExpression.AutoSize = true;
			this._labelRegularExpression.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelRegularExpression.Location = new System.Drawing.Point(8, 80);
			this._labelRegularExpression.Name = "_labelRegularExpression";
			this._labelRegularExpression.Size = new System.Drawing.Size(103, 16);
			this._labelRegularExpression.TabIndex = 4;
			this._labelRegularExpression.Text = "Regular Expression";
			// 
			// _textBoxRegularExpression
			// 
			this._textBoxRegularExpression.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._textBoxRegularExpression.Location = new System.Drawing.Point(128, 80);
			this._textBoxRegularExpression.Multiline = true;
			this._textBoxRegularExpression.Name = "_textBoxRegularExpression";
			this._textBoxRegularExpression.Size = new System.Drawing.Size(496, 48);
			this._textBoxRegularExpression.TabIndex = 5;
			this._textBoxRegularExpression.Text = "((?<word>[a-z]+)(\\s+|$))+";
			// 
			// _textBoxResults
			// 
			this._textBoxResults.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._textBoxResults.Location = new System.Drawing.Point(128, 288);
			this._textBoxResults.Multiline = true;
			this._textBoxResults.Name = "_textBoxResults";
			this._textBoxResults.ReadOnly = true;
			this._textBoxResults.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._textBoxResults.Size = new System.Drawing.Size(496, 192);
			this._textBoxResults.TabIndex = 6;
			this._textBoxResults.Text = "";
			this._textBoxResults.WordWrap = false;
			// 
			// _labelResults
			// 
			this._labelResults.AutoSize = true;
			this._labelResults.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelResults.Location = new System.Drawing.Point(8, 288);
			this._labelResults.Name = "_labelResults";
			this._labelResults.Size = new System.Drawing.Size(42, 16);
			this._labelResults.TabIndex = 7;
			this._labelResults.Text = "Results";
			// 
			// _textBoxEscaped
			// 
			this._textBoxEscaped.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._textBoxEscaped.Location = new System.Drawing.Point(128, 232);
			this._textBoxEscaped.Multiline = true;
			this._textBoxEscaped.Name = "_textBoxEscaped";
			this._textBoxEscaped.ReadOnly = true;
			this._textBoxEscaped.Size = new System.Drawing.Size(496, 48);
			this._textBoxEscaped.TabIndex = 8;
			this._textBoxEscaped.Text = "";
			// 
			// _labelEscaped
			// 
			this._labelEscaped.AutoSize = true;
			this._labelEscaped.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._labelEscaped.Location = new System.Drawing.Point(8, 232);
			this._labelEscaped.Name = "_labelEscaped";
			this._labelEscaped.Size = new System.Drawing.Size(48, 16);
			this._labelEscaped.TabIndex = 9;
			this._labelEscaped.Text = "Escaped";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(8, 136);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(57, 16);
			this.label1.TabIndex = 10;
			this.label1.Text = "Templates";
			// 
			// lvTemp
			// 
			this.lvTemp.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.chName,
																					 this.chExpression,
																					 this.chExample});
			this.lvTemp.FullRowSelect = true;
			this.lvTemp.GridLines = true;
			this.lvTemp.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																				   new System.Windows.Forms.ListViewItem(new string[] {
																																		  "Validate SSN",
																																		  "^\\d{3}-\\d{2}-\\d{4}$",
																																		  "123-45-6789"}, -1),
																				   new System.Windows.Forms.ListViewItem(new string[] {
																																		  "Validate a US ZIP code",
																																		  "^(\\d{5}-\\d{4}|\\d{5})$",
																																		  "12345"}, -1),
																				   new System.Windows.Forms.ListViewItem(new string[] {
																																		  "Validate a US phone number",
																																		  "^((\\(\\d{3}\\) ?)|(\\d{3}-))?\\d{3}-\\d{4}$",
																																		  "123-456-7890"}, -1),
																				   new System.Windows.Forms.ListViewItem(new string[] {
																																		  "Validate an e-mail address",
																																		  "^\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$",
																																		  "contact@elnovik.com"}, -1),
																				   new System.Windows.Forms.ListViewItem(new string[] {
																																		  "Validate a URL",
																																		  "(http|ftp|https)://([\\w-]+\\.)+(/[\\w- ./?%+=]*)?",
																																		  "http://www.elnovik.com"}, -1),
																				   new System.Windows.Forms.ListViewItem(new string[] {
																																		  "Validate an IP address",
																																		  "^(25[0-5]|2[0-4]\\d|[0-1]?\\d?\\d)(\\.(25[0-5]|2[0-4]\\d|[0-1]?\\d?\\d)){3}$",
																																		  "123.123.123.123"}, -1)});
			this.lvTemp.Location = new System.Drawing.Point(128, 136);
			this.lvTemp.MultiSelect = false;
			this.lvTemp.Name = "lvTemp";
			this.lvTemp.Size = new System.Drawing.Size(496, 80);
			this.lvTemp.TabIndex = 13;
			this.lvTemp.View = System.Windows.Forms.View.Details;
			this.lvTemp.SelectedIndexChanged += new System.EventHandler(this.lvTemp_SelectedIndexChanged);
			// 
			// chName
			// 
			this.chName.Text = "Name";
			this.chName.Width = 144;
			// 
			// chExpression
			// 
			this.chExpression.Text = "Expression";
			this.chExpression.Width = 205;
			// 
			// chExample
			// 
			this.chExample.Text = "Example";
			this.chExample.Width = 115;
			// 
			// btnAdd
			// 
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAdd.ImageIndex = 0;
			this.btnAdd.Location = new System.Drawing.Point(8, 160);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(96, 16);
			this.btnAdd.TabIndex = 16;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemove.Location = new System.Drawing.Point(8, 192);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(96, 16);
			this.btnRemove.TabIndex = 17;
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// cbAutoEval
			// 
			this.cbAutoEval.Checked = true;
			this.cbAutoEval.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAutoEval.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbAutoEval.Location = new System.Drawing.Point(8, 360);
			this.cbAutoEval.Name = "cbAutoEval";
			this.cbAutoEval.Size = new System.Drawing.Size(112, 24);
			this.cbAutoEval.TabIndex = 18;
			this.cbAutoEval.Text = "Automatic Evaluate";
			this.cbAutoEval.CheckedChanged += new System.EventHandler(this.cbAutoEval_CheckedChanged);
			// 
			// btnUpdate
			// 
			this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUpdate.Location = new System.Drawing.Point(8, 176);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(96, 16);
			this.btnUpdate.TabIndex = 19;
			this.btnUpdate.Text = "Update";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// cbAutoTrim
			// 
			this.cbAutoTrim.Checked = true;
			this.cbAutoTrim.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAutoTrim.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbAutoTrim.Location = new System.Drawing.Point(8, 336);
			this.cbAutoTrim.Name = "cbAutoTrim";
			this.cbAutoTrim.Size = new System.Drawing.Size(112, 24);
			this.cbAutoTrim.TabIndex = 20;
			this.cbAutoTrim.Text = "Automatic Trim";
			this.cbAutoTrim.CheckedChanged += new System.EventHandler(this.cbAutoTrim_CheckedChanged);
			// 
			// btnAbout
			// 
			this.btnAbout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAbout.Location = new System.Drawing.Point(8, 424);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(112, 23);
			this.btnAbout.TabIndex = 21;
			this.btnAbout.Text = "About";
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// tbLocation
			// 
			this.tbLocation.Location = new System.Drawing.Point(128, 8);
			this.tbLocation.Name = "tbLocation";
			this.tbLocation.ReadOnly = true;
			this.tbLocation.Size = new System.Drawing.Size(456, 20);
			this.tbLocation.TabIndex = 22;
			this.tbLocation.Text = "";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(99, 16);
			this.label2.TabIndex = 23;
			this.label2.Text = "Database Location";
			// 
			// btnOpen
			// 
			this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOpen.Location = new System.Drawing.Point(592, 8);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(32, 23);
			this.btnOpen.TabIndex = 24;
			this.btnOpen.Text = "...";
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// RegexTestForm
			// 
			this.AcceptButton = this._buttonEvaluate;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._buttonClose;
			this.ClientSize = new System.Drawing.Size(632, 486);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbLocation);
			this.Controls.Add(this.btnAbout);
			this.Controls.Add(this.cbAutoTrim);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.cbAutoEval);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lvTemp);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._labelEscaped);
			this.Controls.Add(this._labelResults);
			this.Controls.Add(this._labelRegularExpression);
			this.Controls.Add(this._labelTestString);
			this.Controls.Add(this._textBoxEscaped);
			this.Controls.Add(this._textBoxResults);
			this.Controls.Add(this._textBoxRegularExpression);
			this.Controls.Add(this._textBoxTestString);
			this.Controls.Add(this._buttonClose);
			this.Controls.Add(this._buttonEvaluate);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "RegexTestForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RegEx Checker .NET";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.RegexTestForm_Closing);
			this.Load += new System.EventHandler(this.RegexTestForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until the form closes; the closing handler saves the template
			// list on the way out.
			Application.Run(new RegexTestForm());
		}

		private void _buttonClose_Click(object sender, System.EventArgs e){
			Close();
		}

		private void _buttonEvaluate_Click(object sender, System.EventArgs e){
			// The report methods only append, so the box is cleared first; an invalid pattern
			// therefore leaves it empty.
			_textBoxResults.Clear();

			if (AutoTrimState){
				ReportRegex(_textBoxRegularExpression.Text.Trim(), _textBoxTestString.Text.Trim());
			}else if (!AutoTrimState){
				ReportRegex(_textBoxRegularExpression.Text, _textBoxTestString.Text);
			}
		}

		private void ReportCapture(Capture capture) {
			_textBoxResults.AppendText("\t\tcapture \"" + capture + "\"" + Environment.NewLine);
		}

		private void ReportGroup(Group group, string name) {
			_textBoxResults.AppendText("\tgroup \"" + name + "\"" + Environment.NewLine);
			// A group inside a repeated construct records one capture per repetition; with the
			// default pattern on "one two three", group "word" lists three captures.
			foreach (Capture c in group.Captures) {
				ReportCapture(c);
			}
		}

		/// <summary>
		/// GetGroupNames returns names in the order match.Groups enumerates, so the running index
		/// pairs each group with its name. For the default pattern the names are "0", "1", "2",
		/// "word": numbered groups come first and named ones after.
		/// </summary>
		private void ReportMatch(Match match, string[] names) {
			_textBoxResults.AppendText("match \"" + match + "\"" + Environment.NewLine);
			int index = 0;
			foreach (Group group in match.Groups) {
				ReportGroup(group, names[index++]);
			}
		}

		private void ReportRegex(string pattern, string text) {
			Regex regex;
			try {
				// A pattern the constructor rejects throws ArgumentException, which is shown as a
				// message and ends the report before the escaped box or the results change.
				regex = new Regex(pattern);
			} catch (ArgumentException e) {
				MessageBox.Show("Invalid regular expression!\n" + e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			string[] names = regex.GetGroupNames();
			// Backslashes are doubled before quotes are escaped, so the backslash added for a
			// quote is not doubled again; a\d"b becomes a\\d\"b, ready for a C# string literal.
			_textBoxEscaped.Text = pattern.Replace("\\", "\\\\").Replace("\"", "\\\"");
			foreach (Match match in regex.Matches(text)) {
				ReportMatch(match, names);
			}
		}

		private string JoinString(string sep, string[] strar){
			return String.Join(sep, strar);
		}

		private void SaveBinaryData(String path, object o){
			// FileMode.Create truncates an existing file, so each save replaces the whole
			// database.
			FileStream fileStream = new FileStream(path,FileMode.Create);
			BinaryFormatter binaryFormatter = new BinaryFormatter();

			binaryFormatter.Serialize(fileStream, o);
			fileStream.Close();
		}

		private object LoadBinaryData(String path){
			FileStream fileStream = new FileStream(path,FileMode.Open,FileAccess.Read);
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			// The binder must be set before Deserialize runs, or the formatter would resolve
			// whatever type the file names.
			binaryFormatter.Binder = new StringArrayBinder();

			try{
				return binaryFormatter.Deserialize(fileStream);
			}finally{
				fileStream.Close();
			}
		}

		/// <summary>
		/// Restricts deserialization to string[] so the database file can only yield the strings
		/// SaveRegex writes; any other type recorded in the file throws SerializationException,
		/// which LoadRegex reports, leaving the list empty.
		/// </summary>
		private sealed class StringArrayBinder : SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName){
				if (typeName == typeof(string[]).FullName){
					return typeof(string[]);
				}
				throw new SerializationException("Unexpected type in database file: " + typeName);
			}
		}

		private void CreateLv(String name, String expr, String example){

			ListViewItem item = new ListViewItem(name);
			item.SubItems.Add(expr);		
			item.SubItems.Add(example);
			
			// The name is the item text, the expression SubItems[1] and the example SubItems[2];
			// SaveRegex and the selection handler read them by these indexes.
			lvTemp.Items.AddRange(new ListViewItem[] {item});
		}

		private void lvTemp_SelectedIndexChanged(object sender, System.EventArgs e){
			// With MultiSelect off, at most one row is selected; the event also fires when the
			// selection is cleared, and then the loop does nothing and the inputs keep their text.
			for(int i=0; i < lvTemp.SelectedItems.Count; i++){
				_textBoxTestString.Text = lvTemp.SelectedItems[i].SubItems[2].Text; 
				_textBoxRegularExpression.Text = lvTemp.SelectedItems[i].SubItems[1].Text; 
				// The escaped box is cleared as well, since only ReportRegex refills it and that
				// runs only with automatic evaluation on.
				_textBoxEscaped.Clear();
				_textBoxResults.Clear();
				if (cbAutoEval.Checked){
					if (AutoTrimState){
						ReportRegex(_textBoxRegularExpression.Text.Trim(), _textBoxTestString.Text.Trim());
					}else if(!AutoTrimState){
						ReportRegex(_textBoxRegularExpression.Text, _textBoxTestString.Text);
					}
				}
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e){
			try{
				// Only the name comes from the dialog; the new row takes the main boxes' current
				// pattern and test string, and the file is rewritten at once. Exceptions here are
				// swallowed.
				NewItemForm n = new NewItemForm(_textBoxTestString.Text, _textBoxRegularExpression.Text);
				DialogResult r;
				r = n.ShowDialog();
				if(r == DialogResult.OK){
					CreateLv(n.ItemName, _textBoxRegularExpression.Text, 
						_textBoxTestString.Text);	
					SaveRegex(ckNetPath);
				}
			}catch{}
		}

		private void RegexTestForm_Load(object sender, System.EventArgs e){

			RegistryKey rk = Registry.CurrentUser;
			string path;
			
			try{

				RegistryKey rkRead;
				// OpenSubKey returns null for a missing key and GetValue returns null for a
				// missing value; either makes the next call throw, which sends control to the
				// catch.
				rkRead = rk.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
				ckNetPath = rkRead.GetValue("RegExDbPath").ToString();
				rkRead.Close();

			}catch{
				
				RegistryKey rkCreate;
				// Creates the key and stores the startup-folder default, so the next start finds a
				// value.
				rkCreate = rk.CreateSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
				ckNetPath = Application.StartupPath + @"\RegExDB.bin";
				rkCreate.SetValue("RegExDbPath" , ckNetPath);
				rkCreate.Close();
			}

			path = ckNetPath;
				
			// When the file is missing, the designer's built-in templates stay in the list, and
			// the save on close writes them to this path.
			if (File.Exists(path)){

				tbLocation.Text = path;

				// ListView.Clear removes columns as well as rows, which is why LoadRegex adds the
				// three columns back.
				lvTemp.Clear();
				LoadRegex(path);
			}else{
				MessageBox.Show("Could not find file:\r\n" + path, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);				
			}
		}

		private void cbAutoEval_CheckedChanged(object sender, System.EventArgs e){
			// Evaluate is enabled only while automatic evaluation is off; the designer starts the
			// box checked and the button disabled to match.
			if (cbAutoEval.Checked){
				_buttonEvaluate.Enabled = false;
			}else if (!cbAutoEval.Checked){
				_buttonEvaluate.Enabled = true;
			}
		}

		private void btnRemove_Click(object sender, System.EventArgs e){
			try{
				// At most one row is removed, and the file is rewritten even when nothing was
				// selected.
				for(int i=0; i < lvTemp.SelectedItems.Count; i++){
					lvTemp.SelectedItems[i].Remove();
				}
				SaveRegex(ckNetPath);
			}catch{}
		}

		private void btnUpdate_Click(object sender, System.EventArgs e){

			// As with Add, only the name comes from the dialog; the selected row takes the main
			// boxes' current test string and pattern.
			UpdateItemForm f = new UpdateItemForm(_textBoxTestString.Text, _textBoxRegularExpression.Text);
			DialogResult r;
			r = f.ShowDialog();
			if (r == DialogResult.OK){
				try{
					for(int i=0; i < lvTemp.SelectedItems.Count; i++){
						lvTemp.SelectedItems[i].SubItems[2].Text = _textBoxTestString.Text; 
						lvTemp.SelectedItems[i].SubItems[1].Text = _textBoxRegularExpression.Text; 
						lvTemp.SelectedItems[i].SubItems[0].Text = f.UpdatedName; 
					}		
					SaveRegex(ckNetPath);

				}catch{}
			}
		}

		private void cbAutoTrim_CheckedChanged(object sender, System.EventArgs e){
			if (cbAutoTrim.Checked){
				AutoTrimState = true;
			}else if(!cbAutoTrim.Checked){
				AutoTrimState = false;
			}
		}

		private void btnAbout_Click(object sender, System.EventArgs e){
			AboutForm about = new AboutForm();
			about.ShowDialog();	
		}

		private void btnOpen_Click(object sender, System.EventArgs e){

			try{
				FolderBrowserDialog folderDlg = new FolderBrowserDialog();
				
				folderDlg.ShowNewFolderButton = true;

				if (folderDlg.ShowDialog() == DialogResult.OK){
					string folderPath = folderDlg.SelectedPath;

					// The current entries are written into the chosen folder first, then reloaded
					// from there, so picking a folder moves the list rather than opening an
					// existing file in it; any RegExDB.bin already there is overwritten. When
					// that fails, the list stays where it was.
					if (!SaveRegex(folderPath + @"\RegExDB.bin"))
						return;
						
					// The registry value and ckNetPath change only after the save succeeded, so
					// later saves and the next start use the new file.
					RegistryKey rk = Registry.CurrentUser;
				
					RegistryKey rkCreate = rk.CreateSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
					string path = folderPath + @"\RegExDB.bin";
					rkCreate.SetValue("RegExDbPath" , path);
					rkCreate.Close();
					ckNetPath = path;
					
					tbLocation.Text = folderPath + @"\RegExDB.bin";

					lvTemp.Clear();					
					LoadRegex(folderPath + @"\RegExDB.bin");
				}
			}catch{
			}
		}

		private bool SaveRegex(string path){
			try{
				int count = lvTemp.Items.Count;
				string[] name = new string[count];
				string[] expr = new string[count];
				string[] example = new string[count];
			
				int i;
				for (i=0; i < count; i++){
					name[i] = lvTemp.Items[i].Text;
					expr[i] = lvTemp.Items[i].SubItems[1].Text;
					example[i] = lvTemp.Items[i].SubItems[2].Text;
				}

				string namestr, exprstr, examplestr;
				// Fields are joined with '#' as before, and each entry's three fields follow one by
				// one, which LoadRegex reads instead, so a '#' inside a name, pattern or example
				// stays in it.
				namestr = JoinString("#", name);
				exprstr = JoinString("#", expr);
				examplestr = JoinString("#", example);

				// Two rows give nine strings: the three joined fields, then row 0's name,
				// expression and example, then row 1's; LoadRegex reads entries from index 3 in
				// steps of three.
				string[] items = new string[3 + 3 * count];
				items[0] = namestr;
				items[1] = exprstr;
				items[2] = examplestr;
				for (i=0; i < count; i++){
					items[3 + 3 * i] = name[i];
					items[4 + 3 * i] = expr[i];
					items[5 + 3 * i] = example[i];
				}

				SaveBinaryData(path, items);
				return true;

			}catch(Exception e){
				MessageBox.Show("Could not save file:\r\n" + path + "\r\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
	
		private void LoadRegex(string path){

			try{
				// The columns are added before the file is read, so even a failed load leaves the
				// headers in place.
				lvTemp.Columns.Add("Name", 150, HorizontalAlignment.Left);
				lvTemp.Columns.Add("Expression", 200, HorizontalAlignment.Left);
				lvTemp.Columns.Add("Example", 120, HorizontalAlignment.Left);

				// A file holding another type fails in the binder or the cast, and the catch below
				// reports it with the list left empty.
				string[] items = (string[])LoadBinaryData(path);

				string namestr = items[0];
				string exprstr = items[1];
				string examplestr = items[2];

				// A file with each entry's fields after the joined strings is read from those.
				if (items.Length > 3){
					// The i + 2 bound drops a trailing partial entry instead of reading past the
					// array.
					for (int i=3; i + 2 < items.Length; i += 3){
						CreateLv(items[i], items[i + 1], items[i + 2]);
					}
					return;
				}

				// An empty list saves three empty strings, which load as no row.
				if (namestr.Length == 0 && exprstr.Length == 0 && examplestr.Length == 0)
					return;

				// Files holding only the three joined strings are split on '#': names "a#b",
				// expressions "x#y" and examples "1#2" give rows a/x/1 and b/y/2.
				string[] names = namestr.Split('#');
				string[] exprs = exprstr.Split('#');
				string[] exps = examplestr.Split('#');

				// The row count comes from names alone; if the other arrays have fewer pieces, the
				// indexing throws and the catch reports it after the earlier rows were added.
				for (int i=0; i < names.Length; i++){
					CreateLv(names[i], exprs[i], exps[i]);
				}
			}catch(Exception e){
				MessageBox.Show("Could not load file:\r\n" + path + "\r\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void RegexTestForm_Closing(object sender, System.ComponentModel.CancelEventArgs e){
			// Runs on every close, including Escape through the Cancel button; a failed save shows
			// its message but does not cancel the close.
			SaveRegex(ckNetPath);
		}
	}
}
