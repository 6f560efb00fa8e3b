// Stand-in for the web service, run by hand: the port is the first argument, 5080 by default.
using System;
using System.Threading;
using StandIn;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
using (new WebService(port, Console.Out))
{
    Console.WriteLine("Web service stand-in on http://127.0.0.1:" + port + "/nesd/ndps.asmx/");
    Thread.Sleep(Timeout.Infinite);
}
