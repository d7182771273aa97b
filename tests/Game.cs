using System;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the start does, on a new device or again on the same one, and drives it.
static class Game
{
    public static void Start(string country = null, bool again = false, bool fill = true)
    {
        if (!again)
        {
            PlayFabServer.Reset();
            PlayerPrefs.DeleteAll();
        }
        Environment.SetEnvironmentVariable("PLAYER_COUNTRY", country);
        Store.takesPayment = false;
        MobileAds.Reset();
        MobileAds.fill = fill;
        // A new process: the shop's static store references start empty.
        foreach (var field in typeof(IAP).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            field.SetValue(null, null);
        Engine.Reset();
        Scenes.Boot();
        Frames(3);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    public static void Wait(double seconds)
    {
        Frames((int)(seconds / Engine.frameTime));
    }

    public static T Find<T>()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).OfType<T>().FirstOrDefault();
    }

    // Taps a button: calls the public method on the first active component, then runs frames.
    public static void Tap<T>(Action<T> tap)
    {
        tap(Find<T>());
        Frames(3);
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    public static Login Login { get { return Find<Login>(); } }
    public static PlayFabAccount Player { get { return PlayFabServer.player; } }
    public static string LastAd { get { return MobileAds.shown.LastOrDefault(); } }
}
