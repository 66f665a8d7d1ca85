// Test helper: runs Windows Forms code on its own STA thread (under Xvfb) in a device folder,
// and answers the message boxes and dialogs it opens, as a user would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The forms share the process's working directory, the settings folder and mono's UI state.
[CollectionDefinition("Gui", DisableParallelization = true)]
public class GuiCollection { }

public static class Gui
{
    /// <summary>"caption|text" of every message box answered.</summary>
    public static readonly List<string> Seen = new List<string>();
    static readonly List<KeyValuePair<string, string>> answers = new List<KeyValuePair<string, string>>();
    static readonly List<KeyValuePair<Type, Action<Form>>> dialogs = new List<KeyValuePair<Type, Action<Form>>>();
    static readonly HashSet<Form> handled = new HashSet<Form>();

    /// <summary>The settings folder of the WinForms program (as D_APPINFO names it).</summary>
    public static readonly string SettingsDir = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Watt Pilot", "Settings");

    /// <summary>Runs body on an STA thread with deviceDir as working directory, then closes every form.</summary>
    public static void Run(string deviceDir, Action body)
    {
        Exception error = null;
        var thread = new Thread(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate { AnswerDialogs(); };
            timer.Start();
            try { body(); }
            catch (Exception e) { error = e; }
            foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                try { f.Dispose(); } catch { }
            timer.Dispose();
        });
        string oldDir = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(deviceDir);
        Seen.Clear();
        try
        {
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(180000), "the forms did not finish");
        }
        finally
        {
            Directory.SetCurrentDirectory(oldDir);
            answers.Clear();
            dialogs.Clear();
            handled.Clear();
        }
        if (error != null) throw new Exception("in the forms: " + error.Message, error);
    }

    static IEnumerable<Form> Cast(this FormCollection forms)
    {
        foreach (Form f in forms) yield return f;
    }

    /// <summary>The next message box whose caption or text contains key is answered with button.</summary>
    public static void Answer(string key, string button)
    {
        answers.Add(new KeyValuePair<string, string>(key, button));
    }

    /// <summary>When a dialog of type T opens, act runs on it (it should close it).</summary>
    public static void OnDialog<T>(Action<T> act) where T : Form
    {
        dialogs.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
    }

    static void AnswerDialogs()
    {
        foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
        {
            if (!f.Visible || handled.Contains(f)) continue;
            if (f.GetType().Name == "MessageBoxForm")
            {
                FieldInfo textField = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                string seen = f.Text + "|" + (textField == null ? "" : (string)textField.GetValue(f));
                int i = answers.FindIndex(a => seen.Contains(a.Key));
                string button = "OK";
                if (i >= 0) { button = answers[i].Value; answers.RemoveAt(i); }
                else if (Find<Button>(f, "No") != null) button = "No";
                handled.Add(f);
                Seen.Add(seen);
                Find<Button>(f, button).PerformClick();
                return;
            }
            int d = dialogs.FindIndex(x => x.Key.IsInstanceOfType(f));
            if (d >= 0 && f.Modal)
            {
                Action<Form> act = dialogs[d].Value;
                dialogs.RemoveAt(d);
                handled.Add(f);
                // Posted, so that message boxes the action opens are answered by later ticks.
                f.BeginInvoke(act, f);
                return;
            }
        }
    }

    /// <summary>A child control by its text.</summary>
    public static T Find<T>(Control parent, string text) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            if (c is T && c.Text == text) return (T)c;
            T inner = Find<T>(c, text);
            if (inner != null) return inner;
        }
        return null;
    }

    /// <summary>A private field of a form (its controls, menu items, state).</summary>
    public static T Field<T>(object owner, string name)
    {
        for (Type t = owner.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (f != null) return (T)f.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    /// <summary>Calls a control's protected On* method, as the user's key or mouse action does.</summary>
    public static void Raise(Control c, string method, EventArgs e)
    {
        c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
    }

    /// <summary>Types into a box and presses Enter.</summary>
    public static void Enter(TextBox box, string text)
    {
        box.Text = text;
        Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
    }

    /// <summary>Pumps messages until the condition holds; false on timeout.</summary>
    public static bool WaitUntil(Func<bool> condition, int timeoutMs = 15000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            if (DateTime.Now > end) return false;
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return true;
    }

    /// <summary>Lets queued messages and timers run for a while.</summary>
    public static void Pump(int ms)
    {
        WaitUntil(() => false, ms);
    }
}
