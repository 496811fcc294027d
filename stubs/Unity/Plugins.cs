// Stand-ins for the smaller plug-ins: Firebase (analytics: prints), VSSHARE (share: prints),
// UTNotifications (device notifications: kept and printed), MediaPlayerCtrl (video renderer),
// AsPerSpec.CarouselToggler (scroll snapping of toggles) and the gallery/camera picker (device:
// answers the picture file that the setting Engine.picture gives, else cancelled).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public static void LogEvent(string name) { Console.WriteLine("firebase: " + name); }
    }
}

namespace Firebase.DynamicLinks
{
    public static class DynamicLinks { }
}

namespace AppAdvisory.SharingSystem
{
    public static class VSSHARE
    {
        public static void DOTakeScreenShot() { Console.WriteLine("share: screenshot taken"); }
        public static void DOShareonFB() { Console.WriteLine("share: shared on Facebook"); }
    }
}

namespace UTNotifications
{
    public class Manager
    {
        public static Manager Instance = new Manager();
        // id -> seconds from when it was scheduled, and its text
        public readonly SortedDictionary<int, (int seconds, string text)> scheduled = new SortedDictionary<int, (int, string)>();

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false) { return true; }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            scheduled[id] = (triggerInSeconds, text);
            Console.WriteLine("notification " + id + " in " + triggerInSeconds + " s: " + title + " - " + text);
        }

        public void CancelNotification(int id) { scheduled.Remove(id); }
        public void CancelAllNotifications() { scheduled.Clear(); Console.WriteLine("notifications: all cancelled"); }
    }
}

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();
    public delegate void VideoFirstFrameReady();
    public VideoEnd OnEnd;
    public VideoFirstFrameReady OnVideoFirstFrameReady;
    public GameObject[] m_TargetMaterial = new GameObject[1];
    public string url;
    public bool playing;

    public void Load(string file) { url = file; playing = false; }
    /// <summary>
    /// Play raises OnVideoFirstFrameReady at once, inside the call, and nothing in this stub ever
    /// raises OnEnd; the real player raises them when a frame is ready and when the video finishes.
    /// </summary>
    public void Play()
    {
        playing = true;
        Console.WriteLine("video: play " + url);
        OnVideoFirstFrameReady?.Invoke();
    }
    public void Stop() { playing = false; }
}

namespace AsPerSpec
{
    // snaps a scroll list whose items are its active children; the centre position holds one item
    public class CarouselToggler : MonoBehaviour
    {
        int centre;

        List<GameObject> items { get { return Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).gameObject).Where(g => g.activeSelf).ToList(); } }

        public void CenterOnToggled()
        {
            int i = items.FindIndex(g => g.GetComponent<Toggle>() != null && g.GetComponent<Toggle>().isOn);
            if (i >= 0) centre = i;
        }

        public void SnapToClosest()
        {
            var list = items;
            var toggle = list.Count > 0 ? list[Math.Min(centre, list.Count - 1)].GetComponent<Toggle>() : null;
            if (toggle != null) toggle.isOn = true;
        }
    }
}

public static class NativeGallery
{
    public static void GetImageFromGallery(Action<string> callback) { NativeCamera.pick("gallery", callback); }
}

public static class NativeCamera
{
    public static void TakePicture(Action<string> callback) { pick("camera", callback); }

    internal static void pick(string device, Action<string> callback)
    {
        string file = Engine.picture;
        bool ok = !string.IsNullOrEmpty(file) && File.Exists(file);
        Console.WriteLine(device + ": " + (ok ? "picture " + file : "cancelled"));
        callback(ok ? file : null);
    }
}
