using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Does Unity's part for the game's scripts: builds the levels in code, as their scenes would, plays
// frames and passes the player's taps, the physics' hits and the buttons' clicks on.
public static class Host {

    /// <summary>
    /// Sixty frames a second: Wait(1) plays 60 frames, and each frame moves the engine's clock on
    /// by this much.
    /// </summary>
    public const float frame = 1 / 60f;

    /// <summary>
    /// The array order is the build order, and Application.loadedLevel is an index into it: Menu is
    /// 0, Game 1 is 1 and Zigzag is 3.
    /// </summary>
    public static void Start() {
        Application.levels = new[] { "Menu", "Game 1", "Game 2", "Zigzag" };
        Application.build = Build;
    }

    public static void Load(string level) {
        // The first frame still runs the old level and ends by killing every object and calling
        // Build; the second gives the new behaviours their Start and first Update, so the new
        // level has run once when Load returns.
        Application.LoadLevel(level);
        Engine.Frame(frame);
        Engine.Frame(frame);
    }

    public static void Wait(float seconds) {
        // Rounds to the nearest whole frame: 1.3 s is 78 frames, 0.1 s is 6, Host.frame is 1, and
        // anything under half a frame plays none.
        for (int i = 0; i < System.Math.Round(seconds / frame); i++) {
            Engine.Frame(frame);
        }
    }

    public static void Press() {
        // Frame clears both button flags after LateUpdate, so the press is seen in this one frame
        // only.
        Input.buttonDown = true;
        Engine.Frame(frame);
    }

    public static void Release() {
        Input.buttonUp = true;
        Engine.Frame(frame);
    }

    // The player's trigger meets an object tagged tag: one of the level's, or a new one at the player.
    public static GameObject Hit(string tag) {
        // Only active objects count, so the templates under the inactive Prefabs object, and
        // pickups while hidden, are never hit; the first match in creation order wins.
        var other = Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        // With no such object, a temporary one is made at the player's world position and queued
        // for destruction; Destroy only queues it, so it lives through the message and is killed
        // at the end of the frame.
        if (other == null) {
            other = Make(tag, null, PlayerS.Instance.transform.position);
            other.tag = tag;
            Object.Destroy(other);
        }
        // The player's behaviours get OnTriggerEnter with the object's collider, one being added
        // when it has none.
        PlayerS.Instance.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>() ?? other.AddComponent<Collider>());
        Engine.Frame(frame);
        return other;
    }

    public static void Fall() {
        var player = PlayerS.Instance.transform;
        // Only the height changes, to 2, keeping x and z; the frame after it lets the level's
        // scripts react.
        player.position = new Vector3(player.position.x, 2, player.position.z);
        Engine.Frame(frame);
    }

    // A UI button calls a public method of the level's behaviour that has it.
    public static bool Click(string method) {
        // ToArray takes a snapshot, since an invoked method may create objects and the lazy Where
        // would then enumerate a changed list.
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy).ToArray()) {
            var behaviour = o.GetComponent<MonoBehaviour>();
            // Only the first MonoBehaviour of each object is searched, and DeclaredOnly keeps to
            // methods written on its own class, so inherited public methods are never clicked; the
            // method must take no arguments.
            var call = behaviour?.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (call != null) {
                call.Invoke(behaviour, null);
                Engine.Frame(frame);
                return true;
            }
        }
        // Nothing found plays no frame; Program uses false to report the line as not understood.
        return false;
    }

    static void Build(string level) {
        // The menu holds only its play button's behaviour; every other level gets the player and
        // all that follows.
        if (level == "Menu") {
            Make("Play", null).AddComponent<PlayGame>();
            return;
        }
        var prefabs = Make("Prefabs", null);
        // Inactive, so every template parented here stays out of Frame's live behaviours and out
        // of Hit.
        prefabs.SetActive(false);

        var player = Make("Player", null, new Vector3(0, 2.778f, 0));
        for (int i = 0; i < 12; i++) {
            // Children 0, 1 and 6 start active, which the tests' Lit reads as 110000100000.
            Make("Child " + i, player.transform).SetActive(i < 2 || i == 6);
        }
        player.AddComponent<AudioSource>().clip = new AudioClip("audioLose");
        player.AddComponent<Rigidbody>();
        player.AddComponent<SphereCollider>();
        var p = player.AddComponent<PlayerS>();
        for (int i = 0; i < 6; i++) {
            // Templates for Instantiate: their clones have no parent and the name suffix (Clone),
            // by which the tests find them, as ps[1](Clone).
            p.ps[i] = Make("ps[" + i + "]", prefabs.transform);
        }
        // The scene's objects that PlayerS's fields name, named after those fields.
        foreach (var field in typeof(PlayerS).GetFields()) {
            if (field.FieldType == typeof(Text)) {
                field.SetValue(p, Make(field.Name, null).AddComponent<Text>());
            } else if (field.FieldType == typeof(GameObject)) {
                field.SetValue(p, Make(field.Name, null));
            }
        }
        // These must come after the field loop, which is what fills them; they start hidden.
        foreach (var hidden in new[] { p.soreX2.gameObject, p.coinX3.gameObject, p.speedCoin.gameObject, p.flashCoin.gameObject, p.audioBack1, p.audioBack2, p.audioBack3 }) {
            hidden.SetActive(false);
        }
        p.audioToutch = new AudioClip("audioToutch");
        // A Button field is skipped by the loop above, so it is set here by hand, hidden.
        p.flashBtn = Make("flashBtn", null).AddComponent<Button>();
        p.flashBtn.gameObject.SetActive(false);

        var sound = Make("SoundManege", null).AddComponent<SoundManege>();
        // Reuses the soundPlayer object the field loop made for the player, so both scripts share
        // one object; this needs the loop to run first.
        sound.soundPlayer = p.soundPlayer;
        sound.soundPlayer1 = Make("soundPlayer1", null);
        sound.soundOnB = Make("soundOnB", null);
        sound.soundOffB = Make("soundOffB", null);

        if (level == "Zigzag") {
            // The zigzag level gets two templates and a live start tile; the other game levels get
            // nine templates for MTile.
            var zigzag = Make("manegTile", null).AddComponent<manegTile>();
            zigzag.tile = new[] { ZigzagTile("Tile 0", prefabs.transform), ZigzagTile("Tile 1", prefabs.transform) };
            zigzag.curentTile = ZigzagTile("Start tile", null);
            zigzag.groupColor = new[] { new Color32(230, 80, 60, 255), new Color32(240, 160, 40, 255), new Color32(200, 220, 60, 255),
                new Color32(60, 200, 120, 255), new Color32(50, 140, 230, 255), new Color32(150, 80, 220, 255) };
        } else {
            var path = Make("MTile", null).AddComponent<MTile>();
            for (int i = 0; i < 9; i++) {
                // Even templates carry a Speed pickup and odd ones FireSpeed: Tile 0 Speed, Tile 1
                // FireSpeed, Tile 8 Speed.
                path.tile[i] = Tile("Tile " + i, prefabs.transform, i % 2 == 0 ? "Speed" : "FireSpeed");
            }
            // The start tile has no parent, so unlike the templates it is active in the scene.
            path.curentTile = Tile("Start tile", null, "Speed");
        }

        var background = Make("Background", null);
        background.AddComponent<Renderer>();
        background.AddComponent<BgColorsTile>().colors = new[] { new Color(0.2f, 0.4f, 0.8f), new Color(0.8f, 0.3f, 0.4f), new Color(0.3f, 0.7f, 0.3f) };

        var blackScreen = Make("BlackScreen", null);
        blackScreen.AddComponent<Image>();
        blackScreen.AddComponent<BlackScreen>();

        Make("Vehicle", null).AddComponent<moveVehicles>().positions = Waypoints("Road", 6);
        Make("Walker", null).AddComponent<moveToPath>().positions = Waypoints("Path", -6);
    }

    static GameObject Make(string name, Transform parent, Vector3 position = default) {
        var o = new GameObject(name);
        // The parent is set before the position so that the position is local to it; with no
        // parent it is the world position.
        o.transform.parent = parent;
        o.transform.localPosition = position;
        return o;
    }

    static void Pickup(string tag, Transform parent) {
        // Five units along the parent's z and half a unit up; hidden and tagged, so Hit finds it
        // only while it is active.
        var pickup = Make(tag, parent, new Vector3(0, 0.5f, 5));
        pickup.tag = tag;
        pickup.SetActive(false);
    }

    // MTile's tile: child 0 its end, where the next tile goes; child 1 its pickups.
    static GameObject Tile(string name, Transform parent, string boost) {
        var tile = Make(name, parent);
        Make("End", tile.transform, new Vector3(1, -1, 10));
        var pickups = Make("Pickups", tile.transform);
        // The order gives the child indexes under Pickups: 0 Coin, 1 CoinDouble, 2 ScoreDouble, 3
        // the boost.
        foreach (var tag in new[] { "Coin", "CoinDouble", "ScoreDouble", boost }) {
            Pickup(tag, pickups.transform);
        }
        return tile;
    }

    // manegTile's tile: child 0 its mesh with the two attach points of the next tile; child 1 its coin.
    static GameObject ZigzagTile(string name, Transform parent) {
        var tile = Make(name, parent);
        var top = Make("Top", tile.transform);
        // A flat two-by-two square; its vertex colours are left empty here.
        top.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-1, 0, -1), new Vector3(1, 0, -1), new Vector3(1, 0, 1), new Vector3(-1, 0, 1) };
        // The two points, local to Top, where a next tile may sit; the zigzag test checks each new
        // tile against them.
        Make("Left", top.transform, new Vector3(-2, 0, 2));
        Make("Right", top.transform, new Vector3(2, 0, 2));
        Pickup("Coin", tile.transform);
        return tile;
    }

    static Transform[] Waypoints(string name, float x) {
        // Three root points down the z axis: Waypoints("Road", 6) gives (6, 0, 0), (6, 0, -4) and
        // (6, 0, -8).
        return Enumerable.Range(0, 3).Select(i => Make(name + " " + i, null, new Vector3(x, 0, -4 * i)).transform).ToArray();
    }
}
