using System;
using System.Windows.Forms;
using AldeNo;

namespace Example
{
    /// <summary>
    /// Opens a window with one tab for each argument written title=url.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Form form = new Form();
            TabWebBrowserControlT host = new TabWebBrowserControlT();
            host.Dock = DockStyle.Fill;
            form.Controls.Add(host);
            foreach (string arg in args)
            {
                string[] pair = arg.Split(new[] { '=' }, 2);
                host.AddTabItems(pair[0], pair[1]);
            }
            Application.Run(form);
        }
    }
}
