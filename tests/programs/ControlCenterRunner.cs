using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.XpControls;

/// <summary>
/// Starts the Control Center (SWKCC.exe beside this program) through its own Main and works it as a user would, one
/// step per timer tick; each step and each dialog prints a line. Steps before "start" run first:
/// "pref:Name=value" (a UserPreference), "ignore:id=name", "reg:Hive\path=name=value" (a registry value), "expire" (trial
/// times that ended three days ago). After it: "click:field" (a control, toolbar button or menu
/// item of the front form; a disabled one prints so), "type:field=text", "check:field=item" (a checked list's item),
/// "select:field=index" (a list's item), "close" (the front form), "print:field" ("print:Text" for the form's title), "rows:field" (a list's rows), "wait:field" (until the control shows enabled, at most 40 s), "wait:field=text" (until
/// print would give that text), "answer:Yes"
/// (for the next message box; OK, else No, otherwise). Other windows are printed and closed.
/// </summary>
public static class ControlCenterRunner
{
	private static readonly Queue Answers = new Queue();
	private static string[] _steps;
	private static int _next;
	private static int _waits;

	[STAThread]
	public static void Main(string[] args)
	{
		// The lines go to the file RUNNER_OUTPUT names, apart from what the runtime itself logs to standard output.
		Console.SetOut(new StreamWriter(Environment.GetEnvironmentVariable("RUNNER_OUTPUT")) { AutoFlush = true });
		_steps = args;
		for (; _next < args.Length && args[_next] != "start"; _next++)
		{
			string[] pair = args[_next].Substring(args[_next].IndexOf(':') + 1).Split('=');
			UserPreference preference = AppSetting.Instance.UserPreference;
			if (args[_next].StartsWith("pref:"))
			{
				PropertyInfo property = typeof(UserPreference).GetProperty(pair[0]);
				property.SetValue(preference, Convert.ChangeType(pair[1], property.PropertyType), null);
			}
			else if (args[_next].StartsWith("reg:"))
			{
				string hive = pair[0].Substring(0, pair[0].IndexOf('\\'));
				using (RegistryKey key = RegistryKey.OpenBaseKey((RegistryHive)Enum.Parse(typeof(RegistryHive), hive), RegistryView.Default).CreateSubKey(pair[0].Substring(hive.Length + 1)))
				{
					key.SetValue(pair[1], pair[2]);
				}
			}
			else if (args[_next] == "expire")
			{
				DateTime now = DateTime.Now;
				Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "LorroMex.PelveLix.Client.Engines.dll").GetType("LorroMex.PelveLix.Client.Engines.TimeBomb")
					.GetMethod("WriteTimer", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { now.AddDays(-10), now.AddDays(-3), now.AddDays(-3) });
			}
			else
			{
				preference.AddToIgnoreList(int.Parse(pair[0]), pair[1]);
			}
		}
		if (_next++ == args.Length)
		{
			return;
		}

		Timer timer = new Timer();
		timer.Interval = 400;
		timer.Tick += new EventHandler(Tick);
		timer.Start();
		Timer dialogs = new Timer();
		dialogs.Interval = 200;
		dialogs.Tick += new EventHandler(AnswerDialogs);
		dialogs.Start();
		Type main = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "SWKCC.exe").GetType("LorroMex.PelveLix.Client.ControlCenter.MainUI");
		main.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
		Console.WriteLine("ended");
		Environment.Exit(0);
	}

	private static void AnswerDialogs(object sender, EventArgs e)
	{
		foreach (Form form in Application.OpenForms)
		{
			string type = form.GetType().Name;
			if (!form.Visible || type == "MainUI" || type == "LicenseBox" || type == "ReportViewer")
			{
				continue;
			}
			string answer = Answers.Count > 0 ? (string)Answers.Dequeue() : null;
			Control button = Find(form, answer) ?? Find(form, "OK") ?? Find(form, "No");
			Console.WriteLine("dialog " + type + " [" + form.Text + "]" + (button == null || type != "MessageBoxForm" ? "" : " " + button.Text.Replace("&", "")));
			if (button != null && type == "MessageBoxForm")
			{
				((Button)button).PerformClick();
			}
			else
			{
				form.Close();
			}
			return;
		}
	}

	private static Control Find(Control parent, string text)
	{
		foreach (Control control in parent.Controls)
		{
			if (control is Button && control.Text.Replace("&", "") == text)
			{
				return control;
			}
		}
		return null;
	}

	private static void Tick(object sender, EventArgs e)
	{
		if (_next >= _steps.Length)
		{
			if (_next++ > _steps.Length + 50)
			{
				Console.WriteLine("timeout");
				Environment.Exit(2);
			}
			return;
		}
		string step = _steps[_next++];
		string[] pair = step.Substring(step.IndexOf(':') + 1).Split(new char[] { '=' }, 2);
		if (step.StartsWith("answer:"))
		{
			Answers.Enqueue(pair[0]);
			return;
		}
		Form front = null;
		foreach (Form form in Application.OpenForms)
		{
			if (form.Visible && form.GetType().Name != "MessageBoxForm")
			{
				front = form;
			}
		}
		if (step == "close")
		{
			front.Close();
			return;
		}
		object target = pair[0] == "Text" ? front : front.GetType().GetField(pair[0], BindingFlags.NonPublic | BindingFlags.Instance).GetValue(front);
		if (step.StartsWith("wait:") && pair.Length == 1)
		{
			if (!(((Control)target).Visible && ((Control)target).Enabled) && ++_waits < 100)
			{
				_next--;
			}
		}
		else if (step.StartsWith("click:"))
		{
			// After this tick, as a timer does not tick again while its own tick waits on a dialog the click opens.
			front.BeginInvoke(new EventHandler(delegate { Click(target); }));
		}
		else if (step.StartsWith("type:"))
		{
			((Control)target).Text = pair[1];
		}
		else if (step.StartsWith("wait:"))
		{
			if (Describe(front, target) != pair[1])
			{
				_next--;
				if (++_waits > 150)
				{
					Console.WriteLine("timeout " + step);
					Environment.Exit(2);
				}
			}
		}
		else if (step.StartsWith("select:"))
		{
			((ListView)target).Items[int.Parse(pair[1], CultureInfo.InvariantCulture)].Selected = true;
		}
		else if (step.StartsWith("check:"))
		{
			CheckedListBox list = (CheckedListBox)target;
			for (int i = 0; i < list.Items.Count; i++)
			{
				list.SetItemChecked(i, list.Items[i].ToString() == pair[1]);
			}
		}
		else if (step.StartsWith("rows:"))
		{
			ArrayList rows = new ArrayList();
			foreach (ListViewItem item in ((ListView)target).Items)
			{
				rows.Add(item.SubItems[0].Text + " " + item.SubItems[1].Text);
			}
			Console.WriteLine(pair[0] + "=" + string.Join("|", (string[])rows.ToArray(typeof(string))));
		}
		else
		{
			Console.WriteLine(pair[0] + "=" + Describe(front, target));
		}
	}

	private static void Click(object target)
	{
		if (target is ToolBarButton)
		{
			ToolBar bar = ((ToolBarButton)target).Parent;
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs((ToolBarButton)target) });
		}
		else if (target is MenuItem)
		{
			((MenuItem)target).PerformClick();
		}
		else if (!((Control)target).Enabled)
		{
			Console.WriteLine("disabled");
		}
		else
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { EventArgs.Empty });
		}
	}

	private static string Describe(Form front, object target)
	{
		if (target is CheckedListBox)
		{
			ArrayList items = new ArrayList();
			foreach (object item in ((CheckedListBox)target).Items)
			{
				items.Add(item.ToString());
			}
			return string.Join("|", (string[])items.ToArray(typeof(string)));
		}
		if (target is XpTreeListView)
		{
			return Describe(((XpTreeListView)target).Nodes);
		}
		if (target is ListView)
		{
			return ((ListView)target).Items.Count + " item(s)";
		}
		if (target is Form)
		{
			return ((Form)target).Text;
		}
		Control control = (Control)target;
		string text = control.Text;
		if (control is CheckBox)
		{
			text += " " + ((CheckBox)control).Checked;
		}
		text = control.Enabled ? text : "(disabled) " + text;
		return control.Visible ? text : "(hidden) " + text;
	}

	/// <summary>The nodes' text and, in braces, their children: "AdPopper {Process: ...; Directory: ... {File: ...}} | ...".</summary>
	private static string Describe(XpTreeListNodeCollection nodes)
	{
		ArrayList texts = new ArrayList();
		foreach (XpTreeListNode node in nodes)
		{
			texts.Add(node.Text + (node.Nodes.Count > 0 ? " {" + Describe(node.Nodes).Replace(" | ", "; ") + "}" : ""));
		}
		return string.Join(" | ", (string[])texts.ToArray(typeof(string)));
	}
}
