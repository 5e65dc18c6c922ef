/*
 * Runs the WizzRSS main window's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace WizzRSS
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new WizzRSS());
        }
    }
}
