/*
 * The engine's part of starting the client, and no more: it registers the scene builders, loads
 * AwakeScene and runs the frame loop in real time. A text view prints each scene change and each
 * screen that has settled (a notice, the lobby with its balance and top-rich rows). Once the lobby
 * or a notice shows, Enter or the end of the input quits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        EngineHost.Quiet = true;
        Scenes.Register();
        SceneManager.activeSceneChanged += (from, to) => Console.WriteLine("== " + to.name);
        bool quit = false;
        new Thread(() => { Console.In.ReadLine(); quit = true; }) { IsBackground = true }.Start();
        EngineHost.LoadScene(LocalDataManager.SCENE_AWAKE);
        string shown = "", last = "";
        bool settled = false;
        for (int frame = 1; !(quit && settled); frame++)
        {
            EngineHost.Frame();
            Thread.Sleep(33);
            if (frame % 30 != 0)
            {
                continue;
            }
            string screen = Screen();
            if (screen == last && screen != shown)
            {
                Console.Write(screen);
                shown = screen;
                settled = SceneManager.GetActiveScene().name == LocalDataManager.SCENE_LOBBY || screen.Contains("PopupNotice");
            }
            last = screen;
        }
    }

    // The texts of every active object, each line under the path of its object.
    static string Screen()
    {
        var lines = new List<string>();
        foreach (GameObject root in EngineHost.Roots)
        {
            Collect(root.transform, "", lines);
        }
        return string.Join("", lines);
    }

    static void Collect(Transform node, string path, List<string> lines)
    {
        if (!node.gameObject.activeSelf)
        {
            return;
        }
        path = path + "/" + node.name;
        Text text = node.GetComponent<Text>();
        TextMeshProUGUI tmp = node.GetComponent<TextMeshProUGUI>();
        string value = text != null ? text.text : tmp != null ? tmp.text : "";
        if (value != "")
        {
            lines.Add("  [" + path.Substring(1) + "] " + value + "\n");
        }
        foreach (Transform child in node)
        {
            Collect(child, path, lines);
        }
    }
}
