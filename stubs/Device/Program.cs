// Stand-in for the phone, run by hand: one command a line on standard input (see README).
using System;
using StandIn;

using (var phone = new Phone())
{
    Console.WriteLine(phone.Screen());
    string command;
    while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
    {
        if (command.Trim().Length == 0)
            continue;
        Console.WriteLine("> " + command);
        Console.WriteLine(phone.Do(command));
    }
}
