/*
 * Plays the server's host for the ConnectProvider plug-in, and no more: it hands the provider the
 * logger as a hosted service, calls Init, then checks the user name, password and destination
 * name given on the command line, and prints the answer.
 */
using System;
using SourceCode.Hosting.Server.Interfaces;
using SourceCode.Logging;

namespace HostExample
{
    public class Host : IServiceMarshalling
    {
        readonly Logger logger = new Logger();

        public object GetHostedService(string serviceType)
        {
            return serviceType == typeof(Logger).ToString() ? logger : null;
        }

        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: HostExample.exe <user name> <password> <destination name>");
                return 2;
            }
            IHostableSecurityProvider provider = new SourceCode.Security.Providers.ConnectProvider.ConnectProvider();
            provider.Init(new Host(), null);
            Console.WriteLine(provider.AuthenticateUser(args[0], args[1], args[2]));
            return 0;
        }
    }
}
