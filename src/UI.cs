using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens screens and windows found below this object by their GameObject names. One screen is
/// current at a time; windows open over it.
/// </summary>
public class UI : MonoBehaviour
{
    public static UI Instance;
    public static BaseScreen CurrentScreen;
    public static List<BaseWindow> Windows = new List<BaseWindow>();

    private readonly Dictionary<string, BaseScreen> _screens = new Dictionary<string, BaseScreen>();

    public void Awake()
    {
        Instance = this;
        CurrentScreen = null;
        Windows.Clear();
    }

    public void Start()
    {
        foreach (var screen in GetComponentsInChildren<BaseScreen>(true))
        {
            _screens[screen.Name] = screen;
            screen.Init();
            screen.Hide();
        }
        ShowScreen(GameData.DailyBonus.IsReady ? "DailyBonusScreen" : "MainScreen");
    }

    /// <summary>
    /// Showing the current screen again hides it first, so it starts over.
    /// </summary>
    public static void ShowScreen(string name)
    {
        var screen = Find(name);
        if (screen == null)
            return;
        if (CurrentScreen != null)
            CurrentScreen.Hide();
        CurrentScreen = screen;
        screen.Show();
    }

    public static BaseWindow ShowWindow(string name, bool closeOthers)
    {
        var window = Find(name) as BaseWindow;
        if (window == null)
            return null;
        if (closeOthers)
        {
            foreach (var open in Windows.ToArray())
                open.Hide();
        }
        window.Show();
        return window;
    }

    public static T ShowWindow<T>(string name, bool closeOthers) where T : BaseWindow
    {
        return ShowWindow(name, closeOthers) as T;
    }

    private static BaseScreen Find(string name)
    {
        BaseScreen screen;
        if (Instance != null && Instance._screens.TryGetValue(name, out screen))
            return screen;
        Debug.LogError("UI: no screen " + name);
        return null;
    }
}
