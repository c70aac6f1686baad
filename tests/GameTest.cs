using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh world as the program starts it: the Start scene built by the example
/// and run for a moment, the IP lookup answered by its replacement through the proxy setting.
/// </summary>
public abstract class GameTest
{
    protected static readonly Dictionary<string, string> countries = new Dictionary<string, string>();
    protected readonly StringWriter output = new StringWriter();

    static GameTest()
    {
        int port = ((IPEndPoint)IpApi.Start(0, countries).LocalEndpoint).Port;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    protected GameTest()
    {
        lock (countries) countries["127.0.0.1"] = "Pakistan";
        Console.SetOut(output);
        Program.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    /// <summary>The object at a path of names from a root, inactive ones too.</summary>
    protected static Transform Find(string path)
    {
        string[] names = path.Split('/');
        Transform item = GameObject.Find(names[0]).transform;
        for (int i = 1; i < names.Length; i++) item = item.Find(names[i]);
        return item;
    }

    protected static string TextOf(string path) => Find(path).GetComponent<Text>().text;

    protected static Sprite SpriteOf(string path) => Find(path).GetComponent<Image>().sprite;
}
