using System;
using System.IO;

/// <summary>
/// `dotnet run --project player [-- --data DIR] [--offline]`: starts on the menu and runs the
/// commands read from standard input, one a line, until quit, the end of input or
/// Application.Quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.CurrentDirectory, "data");
        bool offline = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                data = Path.GetFullPath(args[++i]);
            }
            else if (args[i] == "--offline")
            {
                offline = true;
            }
        }
        Session session = new Session(data, offline) { RealTime = true };
        string line;
        while (!session.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(session.Run(line));
        }
        return 0;
    }
}
