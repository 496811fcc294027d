// The start of 101 Fitness: does Unity's part. Settings (environment): FITNESS101_DATA the data folder,
// FITNESS101_BASE the web services (e.g. http://127.0.0.1:8101), FITNESS101_FACEBOOK the Facebook
// profile "id,name,email", FITNESS101_PICTURE the picture file that the gallery and camera give.
using System;
using System.Globalization;
using UnityEngine;

public static class program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.datapath = Environment.GetEnvironmentVariable("FITNESS101_DATA") ?? "data";
        Engine.baseurl = Environment.GetEnvironmentVariable("FITNESS101_BASE");
        Engine.facebook = Environment.GetEnvironmentVariable("FITNESS101_FACEBOOK");
        Engine.picture = Environment.GetEnvironmentVariable("FITNESS101_PICTURE");
        commands.start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line);
            try { commands.run(line); }
            catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
        }
        Engine.frames(0);
        return 0;
    }
}
