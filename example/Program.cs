// The host: does what Unity's player does and no more. It points Application.dataPath at data/,
// registers the scene builders, loads "MainMenuLevelSelect" (or the registered scene named) and
// runs frames until the game quits or the frames asked for have run, then quits as the player does.
//
//   dotnet run --project example [frames] [input-file] [scene]
//
// An input file holds lines of "frame action args" (see InputScript.cs and example/start.txt).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 600;
        string inputFile = null;
        string scene = "MainMenuLevelSelect";
        foreach (string arg in args)
        {
            int n;
            if (int.TryParse(arg, out n))
            {
                frames = n;
            }
            else if (File.Exists(arg))
            {
                inputFile = arg;
            }
            else
            {
                scene = arg;
            }
        }
        Host.DataPath = Scenes.FindDataFolder();
        Host.PersistentDataPath = Path.Combine(Host.DataPath, "Persistent");
        InputScript input = inputFile == null ? new InputScript() : InputScript.Load(inputFile);
        Scenes.Register();
        Host.Start(scene);
        int frame = 0;
        while (frame < frames)
        {
            input.Apply(frame);
            if (!Host.Step())
            {
                break;
            }
            frame++;
        }
        Host.Quit();
        Console.WriteLine("Host: ran " + frame + " frames, scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + (Host.QuitRequested ? ", quit by the game" : ""));
        return 0;
    }
}
