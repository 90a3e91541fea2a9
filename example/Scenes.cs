// The host's scene builders: each creates the GameObjects that scene holds, with the project's
// components and the Inspector values they need.
using System;
using System.IO;
using UnityEngine;

public static partial class Scenes
{
    // data/ holds what Application.dataPath points at: Languages/ and Saves/.
    public static string FindDataFolder()
    {
        foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "data", "Languages")))
                {
                    return Path.Combine(dir.FullName, "data");
                }
            }
        }
        throw new DirectoryNotFoundException("data/Languages not found above " + Directory.GetCurrentDirectory());
    }

    public static void Register()
    {
        Host.RegisterScene("MainMenuLevelSelect", BuildMainMenu);
    }

    private static void BuildMainMenu()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }
}
