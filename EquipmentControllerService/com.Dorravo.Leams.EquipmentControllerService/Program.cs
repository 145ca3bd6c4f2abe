/*
 * Runs the server from the application's appSettings until Ctrl+C, returning exit code 1 if Start
 * reports failure and 0 after a normal stop.
 */
using System;
using System.Configuration;
using System.Threading;

namespace com.Dorravo.Leams.EquipmentControllerService
{
    /// <summary>
    /// LEAMS服务器的启动：按 EquipmentControllerService.exe.config 的设置运行，直到 Ctrl+C
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            LeamsServer server = new LeamsServer(ConfigurationManager.AppSettings);
            if (!server.Start())
            {
                return 1;
            }

            ManualResetEvent stopEvent = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                // Cancelling keeps the process from being terminated, so the main thread can go on
                // to call Stop.
                e.Cancel = true;
                stopEvent.Set();
            };
            stopEvent.WaitOne();

            server.Stop();
            return 0;
        }
    }
}
