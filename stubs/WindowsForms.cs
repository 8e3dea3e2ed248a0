// Stand-in for System.Windows.Forms: Windows Forms cannot share a process with MonoGame on .NET here.
// MessageBox writes its caption and text to standard error and answers its default (OK; No for Yes/No);
// ProgressBar keeps Value, Maximum, Step and PerformStep for real; forms show nothing.
using System;

namespace System.Windows.Forms
{
    public enum DialogResult { None, OK, Cancel, Abort, Retry, Ignore, Yes, No }
    public enum MessageBoxButtons { OK, OKCancel, AbortRetryIgnore, YesNoCancel, YesNo, RetryCancel }
    public enum MessageBoxIcon { None, Error, Warning, Exclamation, Information, Question }

    public static class MessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.Error.WriteLine(caption + ": " + text);
            return buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.No : DialogResult.OK;
        }
    }

    public static class Application
    {
        public static VisualStyles.VisualStyleState VisualStyleState { get; set; }
        public static void Restart() { }
        public static void ExitThread() { }
    }

    public class Control : IDisposable
    {
        public virtual void Refresh() { }
        public void Dispose() { }
    }

    public class Form : Control
    {
        public void Show() { }
        public void Close() { }
        public DialogResult ShowDialog() { return DialogResult.OK; }
    }

    public class ProgressBar : Control
    {
        private int value;
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        public int Step { get; set; } = 10;
        public int Value { get { return value; } set { this.value = Math.Clamp(value, Minimum, Maximum); } }
        public void PerformStep() { Value = value + Step; }
    }
}

namespace System.Windows.Forms.VisualStyles
{
    public enum VisualStyleState { NoneEnabled, ClientAreaEnabled, NonClientAreaEnabled, ClientAndNonClientAreasEnabled }
}
