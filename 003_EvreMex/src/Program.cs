using System;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Tool;
using EvreMex.Plugin;


namespace EvreMex
{
    static class Program
    {
        /// <summary>
        /// このアプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            EvreMexApp app = new EvreMexApp();
            // Single-instance handling and the startup events are set up by EvreMexApp. Run
            // passes args to them.
            app.Run(args);
        }
    }
}
