// Test helpers: reach a form's private controls and answer the modal dialogs it opens.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
	static class Ui
	{
		public static T Get<T>(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null)
					return (T)f.GetValue(o);
			}
			throw new ArgumentException(name);
		}

		public static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		// Runs action, and answers the modal forms that open, in turn, each with the next answer
		// (given the form); returns the texts of the forms that were answered. An answer runs
		// from the form's own message loop, so it may open and answer further forms.
		public static string Answer(Action action, params Action<Form>[] answers)
		{
			string seen = null;
			Exception failure = null;
			int next = 0;
			Form last = null;
			Timer timer = new Timer();
			timer.Interval = 100;
			int before = Application.OpenForms.Count;
			timer.Tick += delegate
			{
				if (Application.OpenForms.Count <= before || next >= answers.Length)
					return;
				Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
				if (dialog == last || !dialog.Visible)
					return;
				last = dialog;
				FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				seen += TextOf(dialog) + (message == null ? "" : "|" + message.GetValue(dialog)) + "\n";
				Action<Form> answer = answers[next++];
				dialog.BeginInvoke((MethodInvoker)delegate
				{
					try
					{
						answer(dialog);
					}
					catch (Exception e)
					{
						failure = e;
						Close(dialog);
					}
				});
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
			}
			if (failure != null)
				throw new Exception("answer failed", failure);
			return seen;
		}

		public static string TextOf(Control c)
		{
			string s = c.Text;
			foreach (Control child in c.Controls)
				s += "|" + TextOf(child);
			return s;
		}

		public static void Close(Form dialog)
		{
			dialog.DialogResult = DialogResult.Cancel;
			dialog.Close();
		}

		public static void Pump()
		{
			for (int i = 0; i < 5; i++)
				Application.DoEvents();
		}
	}
}
