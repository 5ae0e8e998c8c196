// The program's start on this machine (stand-in for MainActivity and the phone's screen): starts
// the app on the phone stand-in, prints the screen and carries out the commands read from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Host
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".logistics-host");
            var notifications = new List<(string, string)>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--notify" && i + 1 < args.Length)
                {
                    var parts = args[++i].Split('|', 2);
                    notifications.Add((parts[0], parts.Length > 1 ? parts[1] : ""));
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--notify \"TITLE|TEXT\"]...");
                    return 2;
                }
            }

            var phone = Phone.Current;
            // On Android, killing the app's own process ends it at once. Here the call only
            // reaches this handler, which prints a notice and ends the host with exit code 0.
            Android.OS.Process.Kill = pid =>
            {
                Console.WriteLine(">> the app ended");
                Environment.Exit(0);
            };
            phone.Loop.Unhandled += ex => Console.WriteLine("!! the app failed: " + ex.GetType().Name + ": " + ex.Message);
            phone.Launch(data, false, notifications.ToArray());
            Console.Write(phone.Render());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                var verb = words[0];
                string Arg(int n) => n < words.Length ? words[n] : throw new ArgumentException(verb + " needs more words");
                try
                {
                    switch (verb)
                    {
                        case "type": phone.Type(Arg(1), words.Length > 2 ? words[2] : ""); break;
                        case "tap": phone.Tap(line.Substring(4).Trim()); break;
                        case "pick": phone.Pick(Arg(1), Arg(2)); break;
                        case "date": phone.Date(Arg(1), DateTime.ParseExact(Arg(2), "yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
                        case "toggle": phone.Toggle(Arg(1)); break;
                        case "row":
                            var row = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
                            phone.Row(Arg(1), int.Parse(row[2]), row.Length > 3 ? row[3] : null);
                            break;
                        case "answer": phone.Answer(line.Substring(7).Trim()); break;
                        case "back": phone.Back(); break;
                        case "sign": phone.Sign(Arg(1)); break;
                        case "wait": phone.Wait(double.Parse(Arg(1), CultureInfo.InvariantCulture)); break;
                        case "show": phone.Settle(); break;
                        case "quit": return 0;
                        default: Console.WriteLine("?? commands: type NAME TEXT, tap NAME, pick NAME ITEM, date NAME yyyy-MM-dd, toggle NAME, row LIST INDEX [TEXT], answer BUTTON, back, sign NAME, wait SECONDS, show, quit"); continue;
                    }
                }
                catch (Exception ex)
                {
                    // The screen has not changed: only the reason is shown.
                    Console.WriteLine("?? " + ex.Message);
                    continue;
                }
                Console.Write(phone.Render());
            }
            return 0;
        }
    }
}
