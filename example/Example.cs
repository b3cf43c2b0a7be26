// Plays the engine's part: builds the scene and the prefabs in code (blank art: only the objects and
// components the scripts look up), then feeds the mouse from a file, one frame a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Example
{
    /// <summary>
    /// Masks are 1 &lt;&lt; layer: BlockLayer gives 256 and ControlLayer 512, so the drag mask of
    /// both is 768.
    /// </summary>
    public const int BlockLayer = 8, ControlLayer = 9;
    /// <summary>
    /// Seconds per simulated frame, passed to Engine.Step as deltaTime.
    /// </summary>
    public const float Frame = 0.02f;

    /// <summary>
    /// Prints the spawners and the chain, then runs one frame so every Start runs before any input.
    /// After that, each non-blank line of the file args[0] becomes one mouse frame. The marker is
    /// printed after each move, and the chain and object count after each up.
    /// </summary>
    public static void Main(string[] args)
    {
        Load();
        foreach (var spawner in Engine.objects.Where(o => o.CompareTag("Spawner")))
            Console.WriteLine($"spawner {spawner.name} {spawner.transform.position}");
        Console.WriteLine(Chain());
        Engine.Step(Frame);
        // Each line needs a kind and two numbers, which are read with the invariant culture; a
        // line with fewer words throws.
        foreach (var line in File.ReadAllLines(args[0]).Where(l => l.Trim() != ""))
        {
            var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Mouse(word[0], float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture));
            if (word[0] == "move")
            {
                // Find skips inactive objects, so a switched-off marker prints as hidden.
                var marker = GameObject.Find("Marker");
                Console.WriteLine($"{line}: " + (marker is null ? "marker hidden" : $"marker at {marker.transform.position}"));
            }
            if (word[0] == "up") Console.WriteLine($"{line}: {Chain()}; {Engine.objects.Count()} objects");
        }
        Engine.Step(Frame);
        Console.WriteLine($"{Engine.objects.Count()} objects");
    }

    // One frame with the mouse at (x, y): "down" presses button 0, "move" holds it, "up" releases it.
    public static void Mouse(string kind, float x, float y)
    {
        // Every kind but up holds button 0. A press counts as new only on a frame after a released
        // one, so down followed by move is one held press.
        Input.SetMouse(new Vector3(x, y, 0), kind != "up");
        Engine.Step(Frame);
    }

    // The chain from BaseBlock to EndBlock: each block's name and x, a loop's count, a head's bond width.
    public static string Chain()
    {
        var parts = new List<string>();
        // Follows next links from BaseBlock until a link is null or destroyed; the stub's ==
        // counts a destroyed object as null.
        for (var o = GameObject.Find("BaseBlock"); o != null; o = o.GetComponent<Block>().next)
        {
            var block = o.GetComponent<Block>();
            var text = $"{o.name} {Number(o.transform.position.x)}";
            // Only a loop's Block has a head. Child 3 is its Text, which Load adds after Body, Up
            // and Down.
            if (block.head != null) text += $" x{o.transform.GetChild(3).GetComponent<TextMesh>().text}";
            // The bond hangs off the head's Block, and its x scale is its width.
            if (block.bond != null) text += $" bond {Number(block.bond.transform.localScale.x)}";
            parts.Add(text);
        }
        return string.Join(" | ", parts);
    }

    /// <summary>
    /// At most two decimals, with trailing zeros dropped: 2.50 prints 2.5 and 1.00 prints 1.
    /// </summary>
    static string Number(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    // The scene: camera, chain, spawners, marker, DragDrop, HideControls, MainSplash; and the prefabs.
    public static void Load()
    {
        // Each test loads anew; Resources.Add below replaces a prefab already stored under the
        // same name.
        Engine.Clear();
        Make("Main Camera", 0, 0, -10, tag: "MainCamera").AddComponent<Camera>();

        var baseBlock = Make("BaseBlock", 0, 0, 0, layer: BlockLayer);
        var endBlock = Make("EndBlock", 1, 0, 0, layer: BlockLayer);
        endBlock.AddComponent<EndBlock>();
        foreach (var end in new[] { baseBlock, endBlock })
        {
            end.AddComponent<Block>();
            end.AddComponent<Collider>();
        }
        baseBlock.GetComponent<Block>().next = endBlock;
        endBlock.GetComponent<Block>().previous = baseBlock;

        string[] names = { "Forward", "TurnLeft", "TurnRight", "Loop" };
        for (int i = 0; i < names.Length; i++)
            Make(names[i], 2 * i, -3, 0, tag: "Spawner", layer: ControlLayer).AddComponent<Collider>();

        var marker = Make("Marker", 0, 0, 0, scale: new Vector3(0.1f, 1, 1));
        marker.SetActive(false);

        var dragDrop = Make("DragDrop", 0, 0, 0).AddComponent<DragDrop>();
        dragDrop.dragMask = 1 << BlockLayer | 1 << ControlLayer;
        dragDrop.dropMask = 1 << BlockLayer;
        (dragDrop.color0, dragDrop.color1, dragDrop.color2) = (new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1));
        (dragDrop.color3, dragDrop.color4, dragDrop.color5) = (new Color(1, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1));
        (dragDrop.target, dragDrop.baseBlock, dragDrop.endBlock) = (marker, baseBlock, endBlock);

        // The shield's box covers x -1 to 7 and y -3.75 to -2.25, so it covers every spawner. At z
        // -2 it is nearer the camera at -10 than they are, so while its collider is enabled,
        // clicks there hit the shield instead.
        var shield = Make("Shield", 3, -3, -2, scale: new Vector3(8, 1.5f, 1), layer: ControlLayer);
        shield.AddComponent<Collider>();
        shield.AddComponent<HideControls>();
        Make("MainSplash", 0, 0, 0).AddComponent<MainSplash>();

        foreach (var name in names.Take(3)) Resources.Add(name, Draggable(name, 1));
        var loop = Draggable("Loop", 1);
        loop.GetComponent<Block>().number = 2;
        Make("Body", 0, 0, 0, parent: loop).AddComponent<Renderer>();
        // On a loop at x 1.5, the Up button is at (1.75, 0.25) and Down at (1.75, -0.25), the
        // points the tests press. A z of -0.6 puts their boxes in front of the loop's own.
        foreach (var (name, y) in new[] { ("Up", 0.25f), ("Down", -0.25f) })
            Make(name, 0.25f, y, -0.6f, scale: new Vector3(0.4f, 0.4f, 0.2f), tag: "Button", layer: ControlLayer, parent: loop).AddComponent<Collider>();
        var text = Make("Text", -0.2f, 0, -0.6f, parent: loop);
        text.AddComponent<TextMesh>();
        text.AddComponent<Display>();
        Resources.Add("Loop", loop);

        var head = Draggable("Head", 0.5f);
        Make("Body", 0, 0, 0, parent: head).AddComponent<Renderer>();
        Resources.Add("Head", head);

        var bond = Make("Bond", 0, 0, 0);
        bond.AddComponent<Renderer>();
        bond.AddComponent<Bond>();
        Resources.Add("Bond", bond);
    }

    static GameObject Draggable(string name, float width)
    {
        var block = Make(name, 0, 0, 0, scale: new Vector3(width, 1, 1), tag: "Draggable", layer: BlockLayer);
        block.AddComponent<Block>();
        block.AddComponent<Collider>();
        return block;
    }

    /// <summary>
    /// x, y and z are local to parent: the parent is set first, then localPosition overwrites the
    /// position its setter kept.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z, Vector3? scale = null, string tag = "Untagged", int layer = 0, GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag, layer = layer };
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        o.transform.localScale = scale ?? Vector3.one;
        return o;
    }
}
