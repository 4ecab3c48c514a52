/*
 * Declares the STA entry point; Main's body is empty and returns immediately.
 */
using System;
using System.Windows.Forms;


namespace CommonWindow
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
        }
    }
}
