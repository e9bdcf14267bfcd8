// The host's part: plays the Unity player for the game's first scene. It builds what the scene
// holds, steps frames on the engine stand-in and prints each change of the loading view.
using System;
using System.Globalization;
using Framework;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        EngineHost.RealTime = true; // the unpacking thread and downloads run in real time

        // The first scene: the start object, the game root, the loading and start views, the camera.
        new GameObject("AppStart").AddComponent<AppStart>();
        new GameObject("Game").tag = "Game";

        GameObject loading = new GameObject("LoadingView");
        UILabel text = AddChild<UILabel>(loading, "LoadingText");
        AddChild<UIProgressBar>(loading, "ProgressBar");
        UILabel intro = AddChild<UILabel>(loading, "LbDownloadIntro");
        AddChild<UILabel>(intro.gameObject, "Label");
        loading.AddComponent<LoadingView>();

        GameObject start = new GameObject("StartView");
        AddChild<Transform>(start, "LoginBackground");
        AddChild<Transform>(start, "LobbyBackground");
        AddChild<Transform>(start, "MoreGameBackground");
        start.AddComponent<StartView>();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // Prints what the loading view is sent, as the start-up coroutine sends it.
        AppSystem.app.AddListener(new LoadingPrinter());
        EngineHost.RunUntil(() => text == null, seconds); // the loading view destroys itself once the game is ready
        Console.WriteLine(EngineHost.QuitRequested ? "Application.Quit" : "stopped after " + seconds + " s");
        EngineHost.Reset();
        return 0;
    }

    class LoadingPrinter : IMessage
    {
        public void OnMessage(IEventData<string> message)
        {
            if (message.eventKey.StartsWith("update_"))
            {
                var msg = message.GetMessage<EventData<string, string, float, string, string>>();
                Console.WriteLine("[{0}] {1} {2:0.000} {3}", message.eventKey, msg.eventData1, msg.eventData2, msg.eventData3);
            }
        }
    }

    static T AddChild<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }
}
