/*
 * Checks small game scripts one at a time: each test builds bare GameObjects, fills the script's
 * fields through Make, runs frames with Host, and compares transforms, line points, sprites,
 * camera rects, messages and the log. Positions are compared with Near, a distance tolerance,
 * because they come out of float arithmetic. Receiver is a target component that records the
 * messages reaching it, so message-forwarding scripts can be checked without their real targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EngineScriptsTests : SceneTest
{
    /// <summary>
    /// Passes when the two points are closer than eps, which is 1e-4 by default; the failure
    /// message prints both vectors.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float eps = 1e-4f) =>
        Assert.True((want - got).magnitude < eps, "want " + want + " got " + got);

    /// <summary>
    /// A fresh object named p placed at (x, y, 0) in world space; without a parent, this is also
    /// its local position.
    /// </summary>
    static Transform At(float x, float y) => new GameObject("p") { transform = { position = new Vector3(x, y, 0) } }.transform;

    /// <summary>
    /// Its handlers are private and found by name when a message is sent, so their names must match
    /// the messages exactly.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public readonly List<string> got = new List<string>();
        public Collider2D contact;
        void OnVolume() { got.Add("OnVolume"); }
        void OnTriggerEnter2D(Collider2D c) { got.Add("enter"); contact = c; }
        void OnTriggerExit2D(Collider2D c) { got.Add("exit"); contact = c; }
    }

    [Fact]
    public void CircleTest_DrawsTheTwoArcsOnItsLine()
    {
        var go = new GameObject("circle");
        var line = go.AddComponent<LineRenderer>();
        // Slot 0 at (100, 100) appears in none of the expected points. Slots 1 to 4 give the start
        // (-2, 0), the two centres and the end (5, 1), which is reached at 450°.
        var pts = new[] { At(100, 100), At(-2, 0), At(0, 0), At(5, 0), At(5, 1) };
        Make<CircleTest>(go, c => { c.obj = pts; c.smoothLine = 2; });
        Host.RunFrame();

        // first arc around (0,0), radius 2, 180° down to 0° in 45° steps; second around (5,0), radius 1, 225° up to 450°
        var want = new List<Vector3> { new Vector3(-2, 0, 0) };
        for (int d = 135; d >= 0; d -= 45) want.Add(Arc(0, 0, 2, d));
        for (int d = 225; d <= 450; d += 45) want.Add(Arc(5, 0, 1, d));
        // Five points on the first arc (180°, 135°, 90°, 45°, 0°) plus six on the second (225° to
        // 450°) make 11.
        Assert.Equal(11, line.positionCount);
        for (int i = 0; i < want.Count; i++) Near(want[i], line.GetPosition(i));
    }

    /// <summary>
    /// Gives the point at deg degrees on the circle of radius r around (cx, cy), in the z = 0
    /// plane; 450° lands where 90° does.
    /// </summary>
    static Vector3 Arc(float cx, float cy, float r, double deg) =>
        new Vector3(cx + r * (float)Math.Cos(deg * Math.PI / 180), cy + r * (float)Math.Sin(deg * Math.PI / 180), 0);

    [Fact]
    public void BackGroundMoveTest_ScrollsDownAndWrapsToTheTop()
    {
        var a = At(3, 0);
        var b = At(3, -14.95f);
        // b keeps z = 2 to show that wrapping leaves z alone.
        b.localPosition = new Vector3(3, -14.95f, 2);
        Make<BackGroundMoveTest>(new GameObject("bg"), s => { s.bgImg = new[] { a, b }; s.speed = 6; });
        // One frame of 0.1 s at speed 6 moves each image down 0.6. So a goes from 0 to -0.6, while
        // b, which would reach -15.55, is moved to y 15 instead, with a fresh whole-number x
        // between -15 and 14.
        Host.RunFrame(0.1f);

        Near(new Vector3(3, -0.6f, 0), a.localPosition);
        Assert.Equal(15f, b.localPosition.y);
        Assert.Equal(2f, b.localPosition.z);
        float x = b.localPosition.x;
        Assert.True(x == Mathf.Round(x) && x >= -15 && x <= 14, "x " + x);
    }

    [Fact]
    public void MoveControll_MovesInLocalAxesBySpeedPerSecond()
    {
        var go = new GameObject("ship");
        go.transform.rotation = Quaternion.Euler(0, 0, 90);
        Make<MoveControll>(go, m => m.speed = 4);
        // Speed 4 over 0.5 s gives 2 units per full axis, so Vertical 1 gives local y 2 and
        // Horizontal -0.5 gives local x -1.
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", -0.5f);
        Host.RunSeconds(0.5f);

        // local (-1, 2) turned 90°: world (-2, -1)
        Near(new Vector3(-2, -1, 0), go.transform.position, 1e-3f);
    }

    [Fact]
    public void LaserPointer_SetsBothParticleSizes()
    {
        var go = new GameObject("laser");
        var ps = new[] { new GameObject("a").AddComponent<ParticleSystem>(), new GameObject("b").AddComponent<ParticleSystem>() };
        var lp = Make<LaserPointer>(go, l => l.ps = ps);
        Host.RunFrame();
        // One argument gives the two systems different sizes, 2.2 and 2.4, which are checked to
        // four decimal places.
        lp.SetPointerSize(0.4f);
        Assert.Equal(2.2f, ps[0].startSize, 4);
        Assert.Equal(2.4f, ps[1].startSize, 4);
    }

    [Fact]
    public void DestroyObject_RemovesItsObjectAfterTime()
    {
        var go = new GameObject("fx");
        Make<DestroyObject>(go, d => d.time = 1);
        Host.RunSeconds(0.9f);
        // Assert.True(go) uses UnityEngine.Object's conversion to bool, which turns false once the
        // object is destroyed; the removal falls between 0.9 s and 1.1 s.
        Assert.True(go);
        Host.RunSeconds(0.2f);
        Assert.False(go);
    }

    [Fact]
    public void SpriteRandomSelect_PicksEverySpriteOfTheListOnEnable()
    {
        var go = new GameObject("flower");
        var sr = go.AddComponent<SpriteRenderer>();
        var sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        // A fixed seed makes the 40 picks repeatable. Each SetActive(false) then SetActive(true)
        // disables and re-enables the script, so every pass after the first reads a new pick.
        UnityEngine.Random.InitState(7);
        Make<SpriteRandomSelect>(go, s => { s.render = sr; s.sprites = sprites; });
        var seen = new HashSet<Sprite>();
        for (int i = 0; i < 40; i++) { seen.Add(sr.sprite); go.SetActive(false); go.SetActive(true); }
        Assert.Equal(sprites.ToHashSet(), seen);
    }

    static (SlotGaugeUI, Image[], Sprite, Sprite) Gauge()
    {
        // Five Images on separate objects, with distinct on and off sprites and colours so that
        // each slot's state can be told apart.
        var imgs = Enumerable.Range(0, 5).Select(i => new GameObject("g" + i).AddComponent<Image>()).ToArray();
        Sprite on = new Sprite(), off = new Sprite();
        var g = Make<SlotGaugeUI>(new GameObject("gauge"), g => { g.gaugeArray = imgs; g.onSprite = on; g.offSprite = off; g.onColor = Color.yellow; g.offColor = Color.gray; });
        return (g, imgs, on, off);
    }

    [Fact]
    public void SlotGaugeUI_ValTurnsTheFirstImagesOn()
    {
        var (g, imgs, on, off) = Gauge();
        // Val 3 sets slots 0 to 2 to the on sprite and yellow, and leaves slots 3 and 4 on the off
        // sprite and gray.
        g.Val = 3;
        for (int i = 0; i < 5; i++)
        {
            Assert.Same(i < 3 ? on : off, imgs[i].sprite);
            Assert.Equal(i < 3 ? Color.yellow : Color.gray, imgs[i].color);
        }
    }

    [Fact]
    public void SliderOnPointUp_SendsItsMessageOnEveryRelease()
    {
        var target = new GameObject("settings").AddComponent<Receiver>();
        var go = new GameObject("slider");
        var slider = go.AddComponent<Slider>();
        var s = Make<SliderOnPointUp>(go, c => { c.target = target.gameObject; c.msg = "OnVolume"; });
        Host.RunFrame();
        // The slider value is set once, yet the message is sent on each release. The empty log
        // shows the Receiver was found.
        slider.value = 0.5f;
        s.OnPointerUp(new PointerEventData());
        s.OnPointerUp(new PointerEventData());
        Assert.Equal(new[] { "OnVolume", "OnVolume" }, target.got);
        Assert.Empty(Host.Logs);
    }

    [Fact]
    public void TriggerLink_HandsContactsToItsTarget()
    {
        var target = new GameObject("plane").AddComponent<Receiver>();
        var child = new GameObject("hitbox");
        child.transform.SetParent(target.transform);
        Make<TriggerLink>(child, t => t.target = target.gameObject);
        var bullet = new GameObject("bullet").AddComponent<BoxCollider2D>();
        // No physics runs here, so the trigger messages are sent straight to the child holding
        // TriggerLink, which passes them, with the collider, to the parent target.
        child.SendMessage("OnTriggerEnter2D", bullet);
        Assert.Same(bullet, target.contact);
        child.SendMessage("OnTriggerExit2D", bullet);
        Assert.Equal(new[] { "enter", "exit" }, target.got);
    }

    [Fact]
    public void TriggerLink_TargetWithoutReceiverIsAllowed()
    {
        var child = new GameObject("hitbox");
        Make<TriggerLink>(child, t => t.target = new GameObject("wall"));
        child.SendMessage("OnTriggerEnter2D", child.AddComponent<BoxCollider2D>());
        // A target with no handler for the message writes nothing to the log.
        Assert.Empty(Host.Logs);
    }

    static Camera Cam(string tag)
    {
        var go = new GameObject(tag) { tag = tag };
        var c = go.AddComponent<Camera>();
        // An aspect of 1 makes the view square. The camera rect keeps its default full-screen (0,
        // 0, 1, 1) until a script changes it.
        c.aspect = 1;
        return c;
    }

    [Fact]
    public void CamViewportUpdate_FitsTheCameraBetweenTheCorners()
    {
        var cam = Cam("GameCam");
        Cam("UICam");   // orthographic size 5 at the origin: viewport = 0.5 + world / 10
        Transform bl = At(-4, -3), tr = At(1, 2);
        Make<CamViewportUpdate>(new GameObject("view"), v => { v.cameraTag = "GameCam"; v.uiCamTag = "UICam"; v.blPoint = bl; v.trPoint = tr; });
        Host.RunFrame();
        // bl (-4, -3) maps to viewport (0.1, 0.2) and tr (1, 2) maps to (0.6, 0.7), so the rect
        // starts at (0.1, 0.2) with a size of 0.5 by 0.5.
        Near(new Vector3(0.1f, 0.2f, 0), cam.rect.position);
        Near(new Vector3(0.5f, 0.5f, 0), cam.rect.size);

        bl.position = new Vector3(-3, -2, 0);   // only the position follows
        Host.RunFrame();
        // bl (-3, -2) maps to (0.2, 0.3). The size stays 0.5, not the 0.4 that a recomputation
        // against tr would give.
        Near(new Vector3(0.2f, 0.3f, 0), cam.rect.position);
        Near(new Vector3(0.5f, 0.5f, 0), cam.rect.size);
    }

    [Fact]
    public void CamViewportUpdate_DoesNothingWhenACameraIsMissing()
    {
        var ui = Cam("UICam");
        Make<CamViewportUpdate>(new GameObject("view"), v => { v.cameraTag = "GameCam"; v.uiCamTag = "UICam"; v.blPoint = At(-4, -3); v.trPoint = At(1, 2); });
        // view finds no GameCam and view2 finds no camera tagged None; both leave UICam
        // full-screen and log nothing.
        Make<CamViewportUpdate>(new GameObject("view2"), v => { v.cameraTag = "UICam"; v.uiCamTag = "None"; v.blPoint = At(-4, -3); v.trPoint = At(1, 2); });
        Host.RunFrame();
        Assert.Equal(new Rect(0, 0, 1, 1), ui.rect);
        Assert.Empty(Host.Logs);
    }

    [Fact]
    public void RenvoRioUI_ShowsTheGoogleIconAndOpensTheStorePage()
    {
        GameObject google = new GameObject("google"), ios = new GameObject("ios");
        google.SetActive(false);
        var ui = Make<RenvoRioUI>(new GameObject("renvo"), r => { r.googleIcon = google; r.iosIcon = ios; });
        var button = new GameObject("btn").AddComponent<Button>();
        button.onClick.AddListener(ui.ButtonAct_RenvoRio);
        // After one frame the Google icon is active and the iOS icon inactive, whatever their
        // starting state.
        Host.RunFrame();
        Assert.True(google.activeSelf);
        Assert.False(ios.activeSelf);

        // Invoking the button runs ButtonAct_RenvoRio, which opens the store page and logs its own
        // name.
        button.onClick.Invoke();
        Assert.Equal("http://play.google.com/store/apps/dev?id=DEVELOPER_ID", Application.lastOpenedURL);
        Assert.Contains("ButtonAct_RenvoRio", Host.Logs);
    }
}
