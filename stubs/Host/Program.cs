// Stand-in for the phone: starts the app on the host's platform, then reads the user's commands,
// one a line, and draws the page on top after each.
using System;
using System.Threading;
using FendeLor.Host;

var phone = Phone.Start();
Console.Write(phone.Show());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var error = phone.Command(line);
    if (error != null)
        Console.WriteLine(error);
    // Lets pending work settle, as a user would look at the screen after a tap.
    if (!line.TrimStart().StartsWith("wait"))
        Thread.Sleep(1000);
    Console.Write(phone.Show());
}
