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

		// Runs action, and answers the next modal form that opens with answer (given the form);
		// returns the forms' texts that were answered.
		public static string Answer(Action action, Action<Form> answer)
		{
			string seen = null;
			Timer timer = new Timer();
			timer.Interval = 100;
			int before = Application.OpenForms.Count;
			timer.Tick += delegate
			{
				if (Application.OpenForms.Count <= before)
					return;
				Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
				timer.Stop();
				seen = dialog.Text + "|" + TextOf(dialog);
				answer(dialog);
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
