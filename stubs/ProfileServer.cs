// Stand-in for the game's user server, a plain one: the server is not rebuilt. It keeps one JSON
// profile a user id, as the file profiles/<id>.json in the save folder, and answers on the next
// frame: a get-user request with the profile (success) or a failure when there is none; a
// create-user request stores the profile it is given.
using System;
using System.IO;
using UnityEngine;

public static class ProfileServer
{
    private static string FileOf(string userId) => Path.Combine(Host.SaveFolder, "profiles", userId + ".json");

    public static void GetUser(string userId, Action<string> onSuccess, Action onException)
    {
        string file = FileOf(userId);
        Host.NextFrame(() =>
        {
            if (File.Exists(file))
            {
                onSuccess(File.ReadAllText(file));
            }
            else
            {
                onException();
            }
        });
    }

    public static void CreateUser(string userId, string profile, Action<string> onSuccess, Action onException)
    {
        string file = FileOf(userId);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, profile);
        Host.NextFrame(() => onSuccess(profile));
    }
}
