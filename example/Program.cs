using System;
using UnityEngine;

/// <summary>
/// Starts the game: sets the platform, loads scene 0 and runs frames, applying the input given on
/// the command line in order, and prints the screen and the console; saves the PlayerPrefs at the end, as the engine does on quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int i = 0;
        var platform = TPlatformType.Windows;
        if (args.Length > 1 && args[0] == "--platform")
        {
            platform = (TPlatformType)Enum.Parse(typeof(TPlatformType), args[1]);
            i = 2;
        }
        Host.Echo = true;
        Scenes.Setup(platform);
        CS2NService.AddUser("demo", "demo", "Demo", "User");
        Application.LoadLevel(0);
        Host.Frames(2);
        for (; i < args.Length && !Host.Quit; i++)
        {
            int colon = args[i].IndexOf(':');
            string verb = colon < 0 ? args[i] : args[i].Substring(0, colon);
            string value = colon < 0 ? "" : args[i].Substring(colon + 1);
            Console.WriteLine("> " + args[i]);
            switch (verb)
            {
                case "click":
                    if (!Host.Click(value)) Console.WriteLine("No control on the screen: " + value);
                    Host.Frames(2);
                    break;
                case "hover":
                    Host.Hover(value);
                    Host.Frame();
                    break;
                case "type":
                    Host.Type(value);
                    Host.Frame();
                    break;
                case "key":
                    Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), value));
                    Host.Frame();
                    break;
                case "frames":
                    Host.Frames(int.Parse(value));
                    break;
                case "screen":
                    Console.WriteLine(ScreenLog.Text());
                    break;
                default:
                    Console.WriteLine("Unknown step: " + args[i]);
                    return 1;
            }
        }
        PlayerPrefs.Save();
        Console.WriteLine("Scene: " + Application.loadedLevelName);
        Console.WriteLine(ScreenLog.Text());
        return 0;
    }
}
