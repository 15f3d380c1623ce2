using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zentevo.Voyager.Tests
{
	/// <summary>
	/// Answers the modal forms, message boxes and dialogs, that a call opens, so that a test never
	/// blocks.
	/// </summary>
	internal static class Modal
	{
		/// <summary>
		/// Runs the action; each modal form that opens meanwhile goes in turn to the next answer,
		/// which closes it; one beyond the answers is cancelled. Returns the message of each box, or
		/// the caption of each other dialog.
		/// </summary>
		public static List<string> Answer(Action action, params Action<Form>[] answers)
		{
			List<string> seen = new List<string>();
			List<Form> handled = new List<Form>();
			int next = 0;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach(Form form in Application.OpenForms.Cast<Form>().ToArray())
				{
					if(!form.Modal || !form.Visible || handled.Contains(form))
						continue;
					handled.Add(form);
					FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					string text = message != null ? (string)message.GetValue(form) : form.Text;
					seen.Add(next < answers.Length ? text : "UNEXPECTED: " + text);
					try
					{
						if(next < answers.Length)
							answers[next++](form);
						else
							form.DialogResult = DialogResult.Cancel;
					}
					catch(Exception ex)
					{
						// A failing answer must not leave the form open.
						seen.Add("ANSWER FAILED: " + ex.Message);
						form.DialogResult = DialogResult.Cancel;
					}
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			return seen;
		}

		public static Action<Form> Result(DialogResult result)
		{
			return form => form.DialogResult = result;
		}
	}
}
