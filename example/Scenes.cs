// The host's scene builders: each creates the GameObjects that scene holds, with the project's
// components and the Inspector values they need.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public static partial class Scenes
{
    // data/ holds what Application.dataPath points at: Languages/ and Saves/.
    public static string FindDataFolder([CallerFilePath] string sourceFile = "")
    {
        // Starting points are tried in order: the working directory, the app's base directory,
        // then the folder of the calling source file, which CallerFilePath fills in at the call
        // site.
        foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(sourceFile) })
        {
            // Each start climbs parent by parent up to the filesystem root, so the closest
            // ancestor that holds data/Languages is the one returned.
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                // Only Languages is tested, so a missing Saves folder does not stop a match.
                if (Directory.Exists(Path.Combine(dir.FullName, "data", "Languages")))
                {
                    return Path.Combine(dir.FullName, "data");
                }
            }
        }
        // Reached only when no start and none of its ancestors holds data/Languages; the message
        // names just the working directory.
        throw new DirectoryNotFoundException("data/Languages not found above " + Directory.GetCurrentDirectory());
    }

    public static void Register()
    {
        Host.RegisterScene("MainMenuLevelSelect", BuildMainMenu);
        Host.RegisterScene("IntermediateLoadScene", BuildIntermediateLoadScene);
        foreach (string level in LevelNames)
        {
            // Every name in LevelNames is registered with the same builder, BuildLevel.
            Host.RegisterScene(level, BuildLevel);
        }
        Host.RegisterScene(FirstPersonScene, BuildFirstPerson);
        Host.RegisterScene(SaveGameProExamplesScene, BuildSaveGameProExamples);
        Host.RegisterScene(DeveloperToolsScene, BuildDeveloperTools);
        Host.RegisterScene(EditorToolsScene, BuildEditorTools);
        Host.RegisterScene(ToolsDemoScene, BuildToolsDemo);
        Host.RegisterScene(ToolsTileGridScene, BuildToolsTileGrid);
    }
}
