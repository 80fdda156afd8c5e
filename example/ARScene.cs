// ARScene: the AR head-tracking scene: the tracking device (HolisticLandmarkerRunner), HolisticLandmarkHeadData, BodyTracker with the head model
// under ROOT, UICamera, VirtualCamera, the UI canvas and the debug displayer; `landmarks` makes the device report ear and nose landmarks of a head pose,
// `head` shows where the head model is.
using System;
using System.Collections.Generic;
using System.Globalization;
using Mediapipe.Tasks.Components.Containers;
using Mediapipe.Unity.Sample.FaceLandmarkDetection;
using SydaNex.AR;
using SydaNex.AR.Core;
using SydaNex.AR.UI;
using TMPro;
using UnityEngine;

public static class ARScene
{
    public const string Path = "Assets/Scenes/AR.unity";

    // The face mesh has 478 points; HolisticLandmarkHeadData reads these three.
    const int FacePoints = 478;
    const int Nose = 1;
    const int LeftEar = 234;
    const int RightEar = 454;

    static readonly Dictionary<string, (float yaw, float pitch, float roll)> Poses = new Dictionary<string, (float, float, float)>
    {
        { "front", (0f, 0f, 0f) },
        { "turn-left", (-30f, 0f, 0f) },
        { "turn-right", (30f, 0f, 0f) },
        { "look-up", (0f, -20f, 0f) },
        { "look-down", (0f, 20f, 0f) },
        { "tilt-left", (0f, 0f, -20f) },
        { "tilt-right", (0f, 0f, 20f) },
    };

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
        Commands.Add("landmarks", Landmarks,
            "landmarks front|turn-left|turn-right|look-up|look-down|tilt-left|tilt-right | <yaw> <pitch> <roll> [<x> <y> <size>]: the tracking device reports the ear and nose landmarks of that head pose (degrees; x, y: head centre in 0..1 of the image)");
        Commands.Add("head", a => Head(), "head: where the tracked head model is (position, rotation, scale)");
    }

    static void Build()
    {
        // The head data first: the debug displayer and the tracker find it as the singleton.
        GameObject headData = Layout.Object("HeadData");
        Layout.Add<HolisticLandmarkHeadData>(headData);
        Layout.Activate(headData);

        GameObject device = Layout.Object("HolisticLandmarker");
        Layout.Add<HolisticLandmarkerRunner>(device);

        GameObject uiCamera = Layout.Object("UICamera");
        Layout.Add<Camera>(uiCamera);
        Layout.Add<UICamera>(uiCamera);

        GameObject virtualCamera = Layout.Object("VirtualCamera");
        virtualCamera.transform.position = new Vector3(0f, 0f, -10f);
        Layout.Add<Camera>(virtualCamera);
        Layout.Add<VirtualCamera>(virtualCamera);

        // The head model that BodyTracker looks for: a descendant of ROOT whose name contains "head".
        GameObject root = Layout.Object(BodyTracker.ROOT_HEAD_NAME);
        Layout.Object("Head", root.transform);

        GameObject tracker = Layout.Object("BodyTracker");
        Layout.Add<BodyTracker>(tracker);

        Transform canvas = Menus.Canvas();
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvas.GetComponent<Canvas>().worldCamera = uiCamera.GetComponent<Camera>();
        Layout.Add<UICanvas>(canvas.gameObject);
        GameObject debug = Layout.Object("HeadDebug", canvas);
        Layout.Add<TextMeshProUGUI>(debug);
        Layout.Add<HolisticLandmarkDebugDisplayer>(debug);

        Layout.Activate(device);
        Layout.Activate(uiCamera);
        Layout.Activate(virtualCamera);
        Layout.Activate(root);
        Layout.Activate(canvas.gameObject);
        Layout.Activate(tracker);
    }

    // The face in front of the camera: a head of the given size at (x, y) of the image, turned by yaw (around the vertical),
    // pitch (nodding, positive looks down) and roll (tilting). Image axes: x right, y down, z away from the camera.
    static void Landmarks(string[] args)
    {
        HolisticLandmarkerRunner device = UnityEngine.Object.FindObjectOfType<HolisticLandmarkerRunner>();
        if (device == null)
        {
            throw new Commands.CommandException("no tracking device in this scene");
        }
        float yaw, pitch, roll, x = 0.5f, y = 0.5f, size = 0.16f;
        if (Poses.TryGetValue(args[0], out var pose))
        {
            (yaw, pitch, roll) = pose;
        }
        else
        {
            yaw = Number(args[0]);
            pitch = Number(args[1]);
            roll = Number(args[2]);
            if (args.Length > 3)
            {
                x = Number(args[3]);
                y = Number(args[4]);
                size = Number(args[5]);
            }
        }

        float r = size / 2f;
        Vector3 centre = new Vector3(x, y, 0f);
        Vector3 leftEar = centre + Rotate(new Vector3(-r, 0f, 0f), yaw, pitch, roll);
        Vector3 rightEar = centre + Rotate(new Vector3(r, 0f, 0f), yaw, pitch, roll);
        Vector3 nose = centre + Rotate(new Vector3(0f, 0f, -r), yaw, pitch, roll);

        // The rest of the face mesh sits at the head's centre; only the ears and the nose tip are read.
        List<NormalizedLandmark> face = new List<NormalizedLandmark>(FacePoints);
        for (int i = 0; i < FacePoints; i++)
        {
            face.Add(new NormalizedLandmark(centre.x, centre.y, centre.z));
        }
        face[Nose] = new NormalizedLandmark(nose.x, nose.y, nose.z);
        face[LeftEar] = new NormalizedLandmark(leftEar.x, leftEar.y, leftEar.z);
        face[RightEar] = new NormalizedLandmark(rightEar.x, rightEar.y, rightEar.z);
        device.Feed(face);
        Console.WriteLine($"reported: nose {Format(nose)}, left ear {Format(leftEar)}, right ear {Format(rightEar)}");
    }

    // Rotation yaw (about y) * pitch (about x) * roll (about z) in the image frame: yaw turns the ear line (1,0,0) to (cos, 0, sin),
    // pitch moves the nose down (+y), roll moves the right ear down (+y).
    static Vector3 Rotate(Vector3 v, float yaw, float pitch, float roll)
    {
        double rz = roll * Math.PI / 180, rx = pitch * Math.PI / 180, ry = yaw * Math.PI / 180;
        // roll about z
        double x1 = Math.Cos(rz) * v.x - Math.Sin(rz) * v.y;
        double y1 = Math.Sin(rz) * v.x + Math.Cos(rz) * v.y;
        double z1 = v.z;
        // pitch about x
        double y2 = Math.Cos(rx) * y1 - Math.Sin(rx) * z1;
        double z2 = Math.Sin(rx) * y1 + Math.Cos(rx) * z1;
        // yaw about y
        double x3 = Math.Cos(ry) * x1 - Math.Sin(ry) * z2;
        double z3 = Math.Sin(ry) * x1 + Math.Cos(ry) * z2;
        return new Vector3((float)x3, (float)y2, (float)z3);
    }

    static void Head()
    {
        GameObject root = GameObject.Find(BodyTracker.ROOT_HEAD_NAME);
        Transform head = root != null ? root.transform.Find("Head") : null;
        if (head == null)
        {
            throw new Commands.CommandException("no head model in this scene");
        }
        Console.WriteLine($"head model: position {Format(head.position)}, rotation {Format(head.rotation.eulerAngles)}, scale {Format(head.localScale)}");
    }

    static float Number(string text)
    {
        return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    static string Format(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3})", v.x, v.y, v.z);
    }
}
