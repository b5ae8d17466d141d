/*
 * Tests individual framework pieces: Config save and load, Ini parsing, every Crypt mode, Rand
 * ranges and array serialization, box and circle overlap, camera coordinate conversion, relator
 * callbacks and Render primitives, binary sprite parsing and animation, tap buttons and empty
 * touches, fonts, labels and tiled backs, and the file selection dialog. Sprite and font input is
 * built byte by byte here, so the expected numbers can be traced from the writers. Most tests
 * first call CTestGame.toMenu so that resources, the camera and touch input are ready.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// The same key and IV strings that CTestGame.shippedInfo puts into the config.
    /// </summary>
    const string KEY = "PLACEHOLDER_RESOURCE_CRYPT_KEY32";
    const string IV = "PLACEHOLDER_IV16";

    [Fact]
    public void configSavedIsLoadedBack()
    {
        Config.CInfo info = CTestGame.shippedInfo();
        info.description = "round trip";
        info.screenSizes = new Vector2[] { new Vector2(600, 800), new Vector2(768, 1024) };
        info.param.plugins = E_PLUGINS.WEB;
        info.commands.AddLast("fps");
        Config.init(info);
        Config.save();
        // The test relies on this argument-less init to clear the info passed above, so the checks
        // below see only what load read back, including the multi-size array and the queued
        // command.
        Config.init();
        Config.load(typeof(CUserConfig));
        Assert.True(Config.isCorrect());
        Assert.Equal("round trip", Config.getDescription());
        Assert.Equal(info.screenSizes, Config.getScreenSizes());
        Assert.Equal(E_PLUGINS.WEB, Config.getParams().plugins);
        Assert.Equal(KEY, Config.getParams().resourcesCryptKey);
        Assert.Equal(new string[] { "en" }, ((CUserConfig)Config.getUserConfig()).languages);
        Assert.Equal(new string[] { "fps" }, Config.getCommands());
    }

    [Fact]
    public void iniParsesKeysSectionsAndFormats()
    {
        // Keys come back trimmed and lowercased, tab and CRLF separators are accepted, and the
        // "noise" line without '=' is dropped, which leaves 2 entries.
        Dictionary<string, string> flat = Ini.parse(Encoding.ASCII.GetBytes(" Title = Comics \r\nPages\t=\t9\nnoise\n"));
        Assert.Equal("Comics", flat["title"]);
        Assert.Equal("9", flat["pages"]);
        Assert.Equal(2, flat.Count);
        // Only the first '=' splits a line, so the value keeps its own "a=b".
        Assert.Equal("a=b", Ini.parse(Encoding.ASCII.GetBytes("url = a=b\n"))["url"]);
        // Passing false keeps the key's original case.
        Assert.True(Ini.parse(Encoding.ASCII.GetBytes("Key=v"), false).ContainsKey("Key"));
        // FF FE is the UTF-16 little-endian byte order mark, which matches Encoding.Unicode, so
        // the parser must detect it to decode the Cyrillic value.
        byte[] unicode = new byte[] { 0xFF, 0xFE }.Concat(Encoding.Unicode.GetBytes("name=\u0436\n")).ToArray();
        Assert.Equal("\u0436", Ini.parse(unicode)["name"]);
        Assert.Throws<Exception>(() => Ini.parse(new byte[0]));

        // The repeated [main] section merges into the first one: b=4 replaces b=2, c is added, and
        // the sections stay in first-seen order.
        Dictionary<string, Dictionary<string, string>> ex = Ini.parseEx(Encoding.ASCII.GetBytes(
            "\n[main]\na=1\nb=2\n[other]\na=3\n[main]\nb=4\nc=5\n"));
        Assert.Equal(new string[] { "main", "other" }, ex.Keys);
        Assert.Equal("1", ex["main"]["a"]);
        Assert.Equal("4", ex["main"]["b"]);
        Assert.Equal("5", ex["main"]["c"]);
        Assert.Equal("3", ex["other"]["a"]);
    }

    [Fact]
    public void everyCryptRoundTripsAfterItsHeader()
    {
        // Two lengths: 38 bytes, and exactly 16 bytes for a length that is a multiple of 16.
        foreach (string text in new string[] { "comic pages, nine of them, and a vote!", "sixteen bytes: P" })
        foreach (E_CRYPT crypt in Enum.GetValues(typeof(E_CRYPT)))
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            MemoryStream stream = new MemoryStream();
            // Four marker bytes come before the data and the stream starts at position 4, so each
            // mode must work from the current position and leave the header untouched.
            stream.Write(new byte[] { 7, 7, 7, 7 }, 0, 4);
            stream.Write(data, 0, data.Length);
            stream.Position = 4;
            Crypt.encrypt(stream, crypt, KEY, IV);
            byte[] encrypted = stream.ToArray();
            Assert.Equal(new byte[] { 7, 7, 7, 7 }, encrypted.Take(4));
            // COPY may leave the bytes unchanged, but every other mode must change them; the mode
            // name is the failure message.
            Assert.True(crypt == E_CRYPT.COPY || !encrypted.Skip(4).SequenceEqual(data), crypt.ToString());
            stream = new MemoryStream();
            stream.Write(encrypted, 0, encrypted.Length);
            stream.Position = 4;
            Crypt.decrypt(stream, crypt, KEY, IV);
            // Decrypt must leave the position where it started, at 4, not at the end.
            Assert.Equal(4, stream.Position);
            Assert.Equal(data, stream.ToArray().Skip(4));
        }
    }

    [Fact]
    public void randStaysInRangesAndArraysRoundTrip()
    {
        HashSet<int> ints = new HashSet<int>();
        HashSet<bool> bools = new HashSet<bool>();
        // 1000 draws must produce all five values 0..4 and never 5, both booleans, and floats
        // inside the inclusive range [-2, 3].
        for (int i = 0; i < 1000; i++)
        {
            ints.Add(Rand.getUInt(5));
            bools.Add(Rand.getBool());
            float f = Rand.getFloat(-2, 3);
            Assert.InRange(f, -2, 3);
        }
        Assert.Equal(new int[] { 0, 1, 2, 3, 4 }, ints.OrderBy(i => i));
        Assert.Equal(2, bools.Count);

        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // An empty array, a 3-byte array, then an int: reading 42 at the end proves readByteArray
        // consumes exactly what writeArray wrote, even for zero length.
        Utils.writeArray(writer, new byte[0]);
        Utils.writeArray(writer, new byte[] { 1, 2, 3 });
        writer.Write(42);
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);
        Assert.Empty(Utils.readByteArray(reader));
        Assert.Equal(new byte[] { 1, 2, 3 }, Utils.readByteArray(reader));
        Assert.Equal(42, reader.ReadInt32());
    }

    /// <summary>
    /// A 10x10 box from -5 to 5 around its position, so its max is (5, 5) and its center is the
    /// origin.
    /// </summary>
    class CBox : CObject3D
    {
        public override Vector3 getSize() { return new Vector3(10, 10, 0); }
        public override Vector3 getMin() { return new Vector3(-5, -5, 0); }
    }

    [Fact]
    public void objectMathsCrossModesAndScreenCoordinates()
    {
        CBox a = new CBox();
        CBox b = new CBox();
        Assert.Equal(new Vector3(5, 5, 0), a.getMax());
        Assert.Equal(Vector3.zero, a.getCenter());
        // Moves b to (x, y) and joins the RECTANGLE, CIRCLE and CIRCLE_CENTER results. The center
        // distances for the four cases below are 12.73, 9.90, 4 and 20, checked against box sizes
        // of 10.
        Func<float, float, string> cross = (x, y) =>
        {
            b.setPosite2(x, y);
            return "" + a.isCrossed2(b, E_CROSS.RECTANGLE) + a.isCrossed2(b, E_CROSS.CIRCLE) + a.isCrossed2(b, E_CROSS.CIRCLE_CENTER);
        };
        Assert.Equal("TrueFalseFalse", cross(9, 9));
        Assert.Equal("TrueTrueFalse", cross(7, 7));
        Assert.Equal("TrueTrueTrue", cross(4, 0));
        Assert.Equal("FalseFalseFalse", cross(20, 0));

        // The camera position must map to the middle of the screen, and world-to-screen conversion
        // must round-trip within 3 decimals.
        CTestGame.toMenu();
        CBaseGraphics graphics = new CBaseGraphics();
        Assert.Equal(new Vector2(Screen.width / 2f, Screen.height / 2f), MainCamera.toScreenCoords(graphics, MainCamera.getPosite2()));
        Vector3 world = new Vector3(100, 700, 0);
        Vector2 screen = MainCamera.toScreenCoords(graphics, world);
        Assert.Equal(world.x, MainCamera.fromScreenCoords(graphics, screen).x, 3);
        Assert.Equal(world.y, MainCamera.fromScreenCoords(graphics, screen).y, 3);
        // Only Y is compared after the self-screen round trip.
        Vector3 self = MainCamera.fromSelfScreen(graphics, MainCamera.toSelfScreen(graphics, world));
        Assert.Equal(world.y, self.y, 3);
    }

    /// <summary>
    /// Registers for each callback kind and records the order in which they arrive.
    /// </summary>
    class CProbe : CRelator
    {
        public List<string> calls = new List<string>();

        public CProbe()
        {
            createGO();
            enableUpdate();
            enableGui();
            enablePause();
            enableQuit();
            enablePostRender();
        }

        public override void onUpdate()
        {
            calls.Add("update");
            // calls counts every callback, not only updates, so this throws on whichever update
            // becomes the fifth entry.
            if (calls.Count == 5)
            {
                throw new InvalidOperationException("probe failed");
            }
        }

        public override void onGui() { calls.Add("gui"); }
        public override void onPause(bool pause) { calls.Add("pause " + pause); }
        public override void onQuit() { calls.Add("quit"); }

        public override void onPostRender()
        {
            calls.Add("post");
            // One line, one filled rect, one outlined rect and one circle; the test expects their
            // draw kinds to be lines, triangles, lines, lines.
            Render.drawLine(new Vector2(10, 20), new Vector2(110, 20), Color.red);
            Render.fillRect(new CRect(100, 200, 50, 20), Color.green);
            Render.drawRect(new CRect(300, 400, 40, 40), Color.blue);
            Render.drawCircle(new Vector2(500, 500), 30, Color.white);
        }
    }

    [Fact]
    public void relatorGetsMessagesDrawsPrimitivesAndExceptionReachesFwk()
    {
        CTestGame.toMenu();
        CProbe probe = new CProbe();
        CTestGame.run("frames 1");
        // One frame delivers update, then post-render, then GUI.
        Assert.Equal(new string[] { "update", "post", "gui" }, probe.calls);
        Timer.enableManual(0.5f);
        Timer.update();
        Assert.Equal(0.5f, Timer.delta);
        Timer.disableManual();
        // Render.init picks up the 720x1280 screen, and 768x1024 is restored afterward because the
        // draw checks below and other tests assume that size.
        Screen.width = 720;
        Screen.height = 1280;
        Render.init();
        Assert.Equal(1280, Render.getHeight());
        Screen.width = 768;
        Screen.height = 1024;
        Render.init();
        // Mesh draws are filtered out, leaving only the four primitives from onPostRender.
        List<Drawn> draws = Engine.draws(Camera.main).Where(d => d.kind != "mesh").ToList();
        Assert.Equal("lines triangles lines lines", string.Join(" ", draws.Select(d => d.kind)));
        CBaseGraphics graphics = new CBaseGraphics();
        Vector2 min = MainCamera.toScreenCoords(graphics, new Vector3(100, 200, 0));
        Vector2 max = MainCamera.toScreenCoords(graphics, new Vector3(150, 220, 0));
        // The filled rect spans world (100, 200) to (150, 220), so its screen x and height must
        // match the camera conversion of those corners.
        Assert.Equal(min.x, draws[1].rect.x, 3);
        Assert.Equal(max.y - min.y, draws[1].rect.height, 3);
        Assert.Equal(Color.green, draws[1].color);
        // The circle's screen radius is found by converting its center and a point 30 units to the
        // right; the drawn width must be twice that.
        float radius = MainCamera.toScreenCoords(graphics, new Vector3(530, 500, 0)).x - MainCamera.toScreenCoords(graphics, new Vector3(500, 500, 0)).x;
        Assert.Equal(2 * radius, draws[3].rect.width, 2);

        CTestGame.run("pause", "resume");
        Assert.Contains("pause True", probe.calls);
        Assert.Contains("pause False", probe.calls);
        // By now the probe's fifth entry has thrown, and the exception text must have reached the
        // log file.
        Assert.Contains("probe failed", File.ReadAllText(Path.Combine(CTestGame.savePath, "log")));
        CTestGame.run("quit");
        Assert.Equal("quit", probe.calls.Last());
    }

    static byte[] spriteBin(byte version)
    {
        MemoryStream stream = new MemoryStream();
        // Writes a 16-bit value high byte first; for example, 300 becomes 0x01, 0x2C.
        Action<int> s = v => { stream.WriteByte((byte)(v >> 8)); stream.WriteByte((byte)v); };
        // The first byte is the format version; the test expects version 3 to be rejected and
        // version 4 to load.
        stream.WriteByte(version);
        stream.Write(new byte[] { 2, 2, 2, 2, 1, 2, 2, 1, 2 }, 0, 9);
        // Two source rects, (0,0,40,20) and (40,0,10,30), each as x, y, width, height.
        s(2);
        foreach (int v in new int[] { 0, 0, 40, 20, 40, 0, 10, 30 })
            s(v);
        s(3);
        // Each frame writes two 16-bit values, a part count of 1, and four single bytes for that
        // part.
        foreach (int[] frame in new int[][] { new int[] { 20, 10, 0, 0, 0, 0 }, new int[] { 5, 15, 1, 0, 5, 0 }, new int[] { 20, 10, 0, 5, 0, 0 } })
        {
            s(frame[0]);
            s(frame[1]);
            s(1);
            stream.Write(frame.Skip(2).Select(v => (byte)v).ToArray(), 0, 4);
        }
        // One animation holding frames 0, 1, 2, followed by the value 100, which the test reads as
        // a time of 0.1.
        s(1);
        s(3);
        stream.Write(new byte[] { 0, 1, 2 }, 0, 3);
        s(100);
        return stream.ToArray();
    }

    [Fact]
    public void spriterParsesFramesAndSpriteAnimatesAndTransforms()
    {
        CTestGame.toMenu();
        Assert.Null(Spriter.loadSprite(spriteBin(3)));
        CSpriteData data = Spriter.loadSprite(spriteBin(4));
        Assert.Equal(3, data.frames.Length);
        Assert.Equal(40, data.frames[1].sources[0].x);
        Assert.Equal(30, data.frames[1].sources[0].height);
        Assert.Equal(new Vector2(5, -30), data.frames[1].posites[0]);
        Assert.Equal(new Vector2(5, -16), data.frames[1].centerPosite);
        Assert.Equal(E_TRANSFORM.ROT90, data.frames[2].transes[0]);
        // Frame 1 uses source 1, which starts at x 40 and is 30 high, and frame 2's part comes out
        // as ROT90.
        Assert.Equal(new int[] { 0, 1, 2 }, data.animates[0]);
        Assert.Equal(0.1f, data.times[0]);

        CSprite sprite = new CSprite(data, Fwk.getResMgr().getResource("@x@/gui.png").getTexture());
        Assert.Equal(new Vector3(40, 20, 0), sprite.getSize());
        Assert.Equal(new Vector3(20, 40, 0), sprite.getFrameSize(2));
        sprite.setAnim(0);
        sprite.playAnim();
        string frames = "";
        // Steps of 0.1 play 0, 1, 2 and then stay on 2, after which the animation reports ended
        // and not playing.
        for (int i = 0; i < 5; i++)
        {
            sprite.process(0.1f);
            frames += sprite.getCurFrame();
        }
        Assert.Equal("01222", frames);
        Assert.False(sprite.isAnimPlaying());
        Assert.True(sprite.isAnimEnded());
        // With these arguments, the next four steps run 2, 1, 0, 2: backward, then wrapping.
        sprite.playAnim(true, false);
        frames = "";
        for (int i = 0; i < 4; i++)
        {
            sprite.process(0.1f);
            frames += sprite.getCurFrame();
        }
        Assert.Equal("2102", frames);

        sprite.setFrame(0);
        Vector3 min = sprite.getMin();
        // ROT90 swaps the 40x20 size to 20x40. MIRROR keeps 40x20 but reflects the box, so the new
        // min x is -min.x - 40; for example, -20 stays -20.
        sprite.setTransform(E_TRANSFORM.ROT90);
        Assert.Equal(new Vector3(20, 40, 0), sprite.getSize());
        sprite.setTransform(E_TRANSFORM.MIRROR);
        Assert.Equal(new Vector3(40, 20, 0), sprite.getSize());
        Assert.Equal(-min.x - 40, sprite.getMinX(), 3);
        sprite.setTransform(E_TRANSFORM.MIRROR_ROT90);
        Assert.Equal(new Vector3(20, 40, 0), sprite.getSize());

        // Builds a one-part frame and meshes it with an overall ROT90 rotation; parts mirrored and
        // mirrored-with-ROT180 must produce different UVs.
        Func<E_TRANSFORM, Vector2[]> rotatedPart = part =>
        {
            CFrame frame = new CFrame();
            frame.sources = new CRect[] { new CRect(0, 0, 10, 20) };
            frame.posites = new Vector2[] { Vector2.zero };
            frame.transes = new E_TRANSFORM[] { part };
            Mesh mesh = new Mesh();
            MeshBuilder.buildNxN(mesh, Fwk.getResMgr().getResource("@x@/gui.png").getTexture(), frame, 2, E_TRANSFORM.ROT90);
            return mesh.uv;
        };
        Assert.NotEqual(rotatedPart(E_TRANSFORM.MIRROR), rotatedPart(E_TRANSFORM.MIRROR_ROT180));
    }

    /// <summary>
    /// Records every touch start and end that lands on no object.
    /// </summary>
    class CEmptyProbe : IEmptyTouched
    {
        public List<Vector2> posites = new List<Vector2>();
        public void onTouchBeginEmpty(Vector2 posite) { posites.Add(posite); }
        public void onTouchEndEmpty(Vector2 posite) { posites.Add(posite); }
        public bool isEmptyTouchEnabled() { return true; }
    }

    class CReceiver : IActionsReceiver
    {
        public List<int> actions = new List<int>();
        public void onAction(int actionId) { actions.Add(actionId); }
        public bool isTouchEnabled() { return true; }
    }

    /// <summary>
    /// Converts the object's world position to screen space, adds its center offset, and truncates
    /// to whole pixels for the click command.
    /// </summary>
    static string clickAt(CObject3D obj)
    {
        Vector2 screen = MainCamera.toScreenCoords(new CBaseGraphics(), obj.getPosite()) + obj.getCenter2();
        return CTestGame.run("click " + (int)screen.x + " " + (int)screen.y);
    }

    [Fact]
    public void tapButtonsActOnlyWhenEnabledWithTheirSoundAndText()
    {
        CTestGame.toMenu();
        CTestGame.run(CTestGame.CONNECTION_SUCCESS);
        CReceiver receiver = new CReceiver();
        CTapButton button = new CTapButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", receiver, 1, 2, 0, 1);
        button.setPosite2(200, 300);
        // New buttons ignore touches until enableTouch, so this click records nothing.
        clickAt(button);
        Assert.Empty(receiver.actions);
        button.enableTouch();
        Assert.Contains("Play: s_select.wav", clickAt(button));
        // After disableActive the button shows frame 1, and a click still reports an action but
        // plays no sound, which leaves the actions as 1 then 2.
        button.disableActive();
        Assert.Equal(1, button.getCurFrame());
        Assert.DoesNotContain("Play:", clickAt(button));
        Assert.Equal(new int[] { 1, 2 }, receiver.actions);
        CEmptyProbe empty = new CEmptyProbe();
        Fwk.getTouch().reg(empty);
        // One click at an empty spot delivers both a begin and an end at (10, 600).
        CTestGame.run("click 10 600");
        Fwk.getTouch().unreg(empty);
        Assert.Equal(new Vector2[] { new Vector2(10, 600), new Vector2(10, 600) }, empty.posites);

        CFont font = new CFont(Fwk.getResMgr().getResource("@x@/en2.fnt").getFont());
        // An empty sound path means no "Play:" line. The text offset (10, 5) from (500, 600)
        // places the text at (510, 605).
        CTapTextButton textButton = new CTapTextButton("@x@/gui.bin", "@x@/gui.png", "", font, receiver, 3, 4, 0, 1);
        textButton.setTextDelta(10, 5, 0);
        textButton.setPosite2(500, 600);
        textButton.getText().setText("OK");
        Assert.Equal(new Vector2(510, 605), textButton.getText().getPosite2());
        textButton.enableTouch();
        Assert.DoesNotContain("Play:", clickAt(textButton));
        Assert.Equal(3, receiver.actions.Last());
    }

    /// <summary>
    /// Writes a font in binary: the char count, then 8, then each char as a ushort code, five ints
    /// (width, height, 0, 0, width + 1) and width × height alpha bytes 255, 215, 175 and onward.
    /// The chars are A at 3x2, B at 2x5, a 0x0 space, and 3x5 for each extra char.
    /// </summary>
    static CFont tinyFont(string more = "")
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(3 + more.Length);
        writer.Write(8);
        foreach (int[] c in new int[][] { new int[] { 'A', 3, 2 }, new int[] { 'B', 2, 5 }, new int[] { ' ', 0, 0 } }
            .Concat(more.Select(m => new int[] { m, 3, 5 })))
        {
            writer.Write((ushort)c[0]);
            foreach (int v in new int[] { c[1], c[2], 0, 0, c[1] + 1 })
                writer.Write(v);
            for (int i = 0; i < c[1] * c[2]; i++)
                writer.Write((byte)(255 - 40 * i));
        }
        stream.Position = 0;
        return new CFont(new CFontData(stream));
    }

    class CTestBack : CBack
    {
        /// <summary>
        /// Exposes createBack so a back of a given size can be built directly.
        /// </summary>
        public CTestBack(float width, float height) { createBack(width, height); }
    }

    [Fact]
    public void fontTextsLabelAndBackMeasureWhatTheyHold()
    {
        CTestGame.toMenu();
        CFont font = tinyFont();
        CDynamicText text = new CDynamicText(font);
        text.setText("AB");
        // "AB" measures 6x5: the height of 5 is B's, and the width of 6 matches A's advance of 4
        // plus B's width of 2.
        Assert.Equal(new Vector3(6, 5, 0), text.getSize());
        // A text of only spaces, which have zero size, must lay out without throwing.
        text.setTextEx("  ", E_HALIGN.LEFT, E_VALIGN.TOP, 100);
        CFont seven = tinyFont("CDEF");
        seven.useChars("ABCDEF ");
        Assert.NotNull(seven.getChar(' '));
        Texture2D texture = font.getTexture().getOrign2D();
        CChar b = font.getChar('B');
        // Texture rows are flipped (height - 1 - y). B's row-major alpha gives 255 at (0,0), 215
        // at (1,0) and 175 at (0,1), since B is 2 wide.
        Assert.Equal(1f, texture.GetPixel((int)b.getTexStartX(), texture.height - 1 - (int)b.getTexStartY()).a);
        Assert.Equal(215 / 255f, texture.GetPixel((int)b.getTexStartX() + 1, texture.height - 1 - (int)b.getTexStartY()).a, 3);
        Assert.Equal(175 / 255f, texture.GetPixel((int)b.getTexStartX(), texture.height - 2 - (int)b.getTexStartY()).a, 3);

        CLabel label = new CLabel("@x@/gui.bin", "@x@/gui.png", font, false);
        label.getText().setText("B");
        label.setTextDelta(300, -200, 0);
        CSprite plain = new CSprite("@x@/gui.bin", "@x@/gui.png");
        // The label's box starts at its sprite's left edge and reaches 300 past the text's right
        // edge and 200 below the text's bottom.
        Assert.Equal(plain.getMinX(), label.getMinX());
        Assert.Equal(label.getText().getMinY() - 200, label.getMinY());
        Assert.Equal(label.getText().getMaxX() + 300, label.getMaxX());

        CTestBack back = new CTestBack(300, 200);
        CSprite edge = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
        edge.setFrame(2);
        CSprite body = new CSprite("@x@/tutorial.bin", "@x@/tutorial.png");
        body.setFrame(4);
        // Recomputes the tiling: at least one body tile in each direction to fill the space left
        // by the edge sprites, plus two edges per side. The back is centered, so its min x is
        // minus half its width.
        float columns = Math.Max(1, MathF.Ceiling((300 - edge.getSizeX()) / body.getSizeX()));
        float rows = Math.Max(1, MathF.Ceiling((200 - 2 * edge.getSizeY()) / body.getSizeY()));
        Assert.Equal(columns * body.getSizeX() + 2 * edge.getSizeX(), back.getSizeX());
        Assert.Equal(rows * body.getSizeY() + 2 * edge.getSizeY(), back.getSizeY());
        Assert.Equal(-back.getSizeX() / 2, back.getMinX());
    }

    /// <summary>
    /// Finds the last GUI draw with this quoted text and returns its horizontal middle, with Y
    /// turned from the GUI's top-left origin to touch coordinates and moved 5 px up from the rect's
    /// bottom.
    /// </summary>
    static string at(string text)
    {
        Rect r = Engine.gui.Last(d => d.text == "\"" + text + "\"").rect;
        return (int)(r.x + r.width / 2) + " " + (int)(Screen.height - r.y - r.height + 5);
    }

    static void doubleClick(string text)
    {
        string point = at(text);
        // The first press and release are separated by a frame; the second pair follows at once,
        // inside the same frame.
        CTestGame.run("down " + point, "frames 1", "up " + point, "down " + point, "up " + point, "frames 1");
    }

    [Fact]
    public void selectFileBrowsesOpensSavesAndCancels()
    {
        // Only the two .sav files may be listed, not note.txt, and "sub" must be browsable down to
        // c.sav.
        string dir = Path.Combine(Path.GetDirectoryName(CTestGame.savePath), "files");
        Directory.CreateDirectory(Path.Combine(dir, "sub"));
        File.WriteAllText(Path.Combine(dir, "a.sav"), "");
        File.WriteAllText(Path.Combine(dir, "note.txt"), "");
        File.WriteAllText(Path.Combine(dir, "sub", "c.sav"), "");
        CTestGame.toMenu();
        CTestGame.run(CTestGame.CONNECTION_SUCCESS);

        CGuiSelectFile open = new CGuiSelectFile(dir, "sav", false);
        CTestGame.run("frames 1");
        Assert.Contains("label \"a.sav\"", CTestGame.guiText());
        Assert.DoesNotContain("note.txt", CTestGame.guiText());
        doubleClick("sub");
        Assert.Contains("label \"c.sav\"", CTestGame.guiText());
        doubleClick("../");
        Assert.Contains("label \"a.sav\"", CTestGame.guiText());
        CTestGame.run("click " + at("a.sav"), "frames 1", "click " + at("Open"));
        // Selecting a.sav and pressing Open sets the result to 1 and the full path.
        Assert.Equal(1, open.getResult());
        Assert.Equal(Path.Combine(dir, "a.sav"), open.getFilePath());

        CGuiSelectFile save = new CGuiSelectFile(dir, "sav", true);
        // In save mode the typed name gets the filter's extension, so "game" becomes game.sav.
        CTestGame.run("type game");
        CTestGame.run("click " + at("Save"));
        Assert.Equal(Path.Combine(dir, "game.sav"), save.getFilePath());

        CGuiSelectFile cancel = new CGuiSelectFile(dir, "sav", false);
        // A tap at the top of the screen cancels: the result becomes 0 and the dialog is no longer
        // drawn.
        CTestGame.run("click 384 30");
        Assert.Equal(0, cancel.getResult());
        Assert.DoesNotContain("Select file", CTestGame.guiText());

        // Going up from the root "/" keeps showing "/".
        new CGuiSelectFile("/", "sav", false);
        CTestGame.run("frames 1");
        doubleClick("../");
        Assert.Contains("label \"/\"", CTestGame.guiText());
    }
}
