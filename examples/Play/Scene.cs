using UnityEngine;

// What Unity's scene holds: the cameras, the UI root, GameApp, the map and the player rig.
// World axes: the road runs along +z from the player's start at the origin, x across it.
public static class Scene
{
    static Transform Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    public static GameApp Build()
    {
        var uiCamera = Make("UICamera", null).gameObject.AddComponent<Camera>();
        var uiRoot = new GameObject("UIRoot", typeof(RectTransform), typeof(Canvas));
        uiRoot.GetComponent<Canvas>().worldCamera = uiCamera;

        // The map. Two 35-long tiles leapfrog while idle; the player's point at z 0 lies in the first.
        var map = Make("Map", null).gameObject.AddComponent<MapControl>();
        for (int i = 0; i < 2; i++)
        {
            var tile = Make("MapItem" + (i + 1), map.transform, 0, 0, -10 + i * map.MapItemLength).gameObject.AddComponent<MapItem>();
            tile.StartPoint = Make("StartPoint", tile.transform);
            tile.EndPoint = Make("EndPoint", tile.transform, 0, 0, map.MapItemLength);
            // The ground slab, below the obstacles' boxes.
            tile.Collider = tile.gameObject.AddComponent<BoxCollider>();
            tile.Collider.center = new Vector3(0, -1, map.MapItemLength / 2);
            tile.Collider.size = new Vector3(6, 0.1f, map.MapItemLength);
            map.MapArray[i] = tile;
        }
        map.ResultPoint = Make("ResultPoint", map.transform, 0, 1, 4);
        map.ObsParent = Make("ObsParent", map.transform);
        // A road 5 wide: 5 columns of obstacle cells (0.9 each).
        map.MinXRange = Make("MinXRange", map.transform, -2.5f);
        map.MaxXRange = Make("MaxXRange", map.transform, 2.5f);
        map.GuideAnimationParent = Make("GuideAnimation", map.transform).gameObject;
        map.GuideAnimationParent.SetActive(false);
        map.SceneParent = Make("SceneParent", map.transform);

        // The player rig. Point carries the ball and the camera out and back; the actor stays at the start.
        var player = Make("Player", null).gameObject.AddComponent<PlayerControl>();
        player.BackMoveSpeed = 25;
        player.GoldenTotalRefreshRange = 40;
        player.Point = Make("Point", player.transform);
        map.PlayerPoint = player.Point;
        player.Actor = Make("Actor", player.transform);
        player.ActorAnimator = player.Actor.gameObject.AddComponent<Animator>();
        player.ActorBallPoint = Make("ActorBallPoint", player.Actor, 0, 1, 0.5f);
        player.CameraPoint1 = Make("CameraPoint1", player.Point, 0, 6, -12);
        player.CameraPoint1.localRotation = Quaternion.Euler(20, 0, 0);
        var camera = Make("Main Camera", player.Point).gameObject;
        camera.tag = "MainCamera";
        player.camera = camera.AddComponent<Camera>();
        player.BallPoint = Make("BallPoint", player.Point, 0, 10, -55);
        // The ball's box, about its own size, so where it runs across the road matters.
        var ball = Make("Ball", player.BallPoint).gameObject;
        var box = ball.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1.2f, 2, 1.2f);
        ball.AddComponent<Rigidbody>().isKinematic = true;
        ball.AddComponent<CheckObsTrigger>();

        // GameApp starts the game in its Start, at the first frame.
        var appObject = new GameObject("GameApp");
        appObject.SetActive(false);
        var app = appObject.AddComponent<GameApp>();
        app.UIRoot = uiRoot.transform;
        app.UICamera = uiCamera;
        appObject.SetActive(true);
        return app;
    }
}
