// A stand-in for the remote sign-in server that can't be had. It hosts the four services the
// web library (003) calls: authentication, authority, config and SSO menus, on the loopback
// addresses of App.config, over its own small data file.
using System;
using System.IO;
using System.ServiceModel;

namespace SignInServer
{
    public static class Program
    {
        /// <summary>
        /// Starts the services, prints "SignInServer listening" and runs until its input ends
        /// (Enter on a console, or the parent process closing the pipe).
        /// </summary>
        public static int Main(string[] args)
        {
            var dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                System.Configuration.ConfigurationManager.AppSettings["DataFile"] ?? "signin-data.json");
            var host = new ServiceHost(new SignInService(SignInData.Load(dataFile)));
            host.Open();
            Console.WriteLine("SignInServer listening");
            Console.Out.Flush();
            Console.ReadLine();
            host.Close();
            // Ends the listener threads too: under Mono a plain return can hang or abort here.
            Environment.Exit(0);
            return 0;
        }
    }
}
