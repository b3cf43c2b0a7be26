/*
 * Each test gets a fresh instance, whose constructor rebuilds the example scene and runs one frame
 * so every Start has run before the first press. The tests then press, move and release the mouse
 * through Example.Mouse. They read the results back through Example.Chain, block links, positions
 * and colours. The engine, input, prefabs and Main flags are static and shared, which is why the
 * assembly attribute turns off parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The block editor's jobs on the example's scene and prefabs, driven by the mouse a frame at a time.
// Spawners: Forward at x 0, TurnLeft at 2, TurnRight at 4, Loop at 6, all at y -3.
public class EditorTests
{
    public EditorTests()
    {
        Example.Load();
        Engine.Step(Example.Frame);
    }

    /// <summary>
    /// Three frames: press at the start point, move held to the target, release there.
    /// </summary>
    static void Drag(float fromX, float fromY, float toX, float toY)
    {
        Example.Mouse("down", fromX, fromY);
        Example.Mouse("move", toX, toY);
        Example.Mouse("up", toX, toY);
    }

    /// <summary>
    /// The tag skips the spawner of the same name. Last takes the latest such object in scene
    /// order, because each new object joins the end of the roots.
    /// </summary>
    static GameObject Held(string name) => Engine.objects.Last(o => o.name == name && o.CompareTag("Draggable"));

    // Base 0 | Head 0.75 | Forward 1.5 | Loop 2.5 | TurnLeft 3.5 | End 4.5
    static void BuildLoop()
    {
        // The Loop lands left of EndBlock's middle, giving Base 0 | Head 0.75 | Loop 1.5 | End
        // 2.5. Forward at 1.2 falls on the loop's left half, so it goes inside the loop. TurnLeft
        // at 3.8 falls on EndBlock and still goes before it.
        Drag(6, -3, 0.8f, 0);
        Drag(0, -3, 1.2f, 0);
        Drag(2, -3, 3.8f, 0);
        Assert.Equal("BaseBlock 0 | Head 0.75 bond 2.5 | Forward 1.5 | Loop 2.5 x2 | TurnLeft 3.5 | EndBlock 4.5", Example.Chain());
    }

    [Fact]
    public void SpawnerMakesTheBlockOfItsNameUnderTheMouse()
    {
        Example.Mouse("down", 0, -3);
        Example.Mouse("move", 3, 2);
        var held = Held("Forward");
        Assert.NotNull(held.GetComponent<Block>());
        Assert.Equal(new Vector3(3, 2, -1), held.transform.position);
    }

    [Fact]
    public void LoopSpawnerMakesLinkedLoopInTheNextOfSixColours()
    {
        var dragDrop = GameObject.Find("DragDrop").GetComponent<DragDrop>();
        // Seven presses for six colours, so the seventh wraps back to color0.
        var colours = new[] { dragDrop.color0, dragDrop.color1, dragDrop.color2, dragDrop.color3, dragDrop.color4, dragDrop.color5, dragDrop.color0 };
        foreach (var colour in colours)
        {
            Example.Mouse("down", 6, -3);
            var loop = Held("Loop");
            var head = loop.GetComponent<Block>().head;
            var bond = head.GetComponent<Block>().bond;
            Assert.Equal((loop, loop, head, head), (head.GetComponent<Block>().next, head.GetComponent<Block>().bottom, loop.GetComponent<Block>().previous, bond.GetComponent<Bond>().head));
            foreach (var part in new[] { loop.transform.GetChild(0).gameObject, head.transform.GetChild(0).gameObject, bond })
                Assert.Equal(colour, part.GetComponent<Renderer>().material.GetColor("_Color"));
            // Released on the spawner, off the chain, before the next press.
            Example.Mouse("up", 6, -3);
        }
    }

    [Fact]
    public void MarkerShowsAtLeftEdgeOfTheBlockToBePushedAndHidesOffTheChain()
    {
        Example.Mouse("down", 0, -3);
        // With Base 0 and End 1, x -0.2 is on Base's left half, and 0.8 and 1.2 are on End's two
        // halves. All three put the new block just before EndBlock, whose left edge is at 0.5.
        foreach (var x in new[] { -0.2f, 0.8f, 1.2f })
        {
            Example.Mouse("move", x, 0);
            Assert.Equal(new Vector3(0.5f, 0, -1), GameObject.Find("Marker").transform.position);
        }
        Example.Mouse("move", 3, 3);
        Assert.Null(GameObject.Find("Marker"));
    }

    // Left half inserts before, right half after; always after BaseBlock, always before EndBlock.
    [Theory]
    [InlineData(0.8f, "BaseBlock 0 | TurnRight 1 | Forward 2 | TurnLeft 3 | EndBlock 4")]
    [InlineData(1.2f, "BaseBlock 0 | Forward 1 | TurnRight 2 | TurnLeft 3 | EndBlock 4")]
    [InlineData(-0.2f, "BaseBlock 0 | TurnRight 1 | Forward 2 | TurnLeft 3 | EndBlock 4")]
    [InlineData(3.2f, "BaseBlock 0 | Forward 1 | TurnLeft 2 | TurnRight 3 | EndBlock 4")]
    public void DropInsertsBySideAndLaysTheChainEdgeToEdge(float x, string chain)
    {
        // Builds Base 0 | Forward 1 | TurnLeft 2 | End 3. At 3.2, EndBlock's right half, TurnRight
        // still goes before EndBlock; at -0.2 it still goes after BaseBlock.
        Drag(0, -3, 1, 0);
        Drag(2, -3, 2, 0);
        Drag(4, -3, x, 0);
        Assert.Equal(chain, Example.Chain());
        var names = new List<string>();
        // Walks back from EndBlock, so the previous links must mirror the next links.
        for (var o = GameObject.Find("EndBlock"); o != null; o = o.GetComponent<Block>().previous) names.Insert(0, o.name);
        Assert.Equal(chain.Split(" | ").Select(part => part.Split(' ')[0]), names);
    }

    [Fact]
    public void TakingAPlainBlockJoinsItsNeighboursAndClosesTheGap()
    {
        Drag(0, -3, 1, 0);
        Drag(2, -3, 2, 0);
        // Pressing on Forward lifts it, and TurnLeft closes up from 2 to 1.
        Example.Mouse("down", 1, 0);
        var held = Held("Forward").GetComponent<Block>();
        Assert.Equal("BaseBlock 0 | TurnLeft 1 | EndBlock 2", Example.Chain());
        Assert.Equal(GameObject.Find("BaseBlock"), Held("TurnLeft").GetComponent<Block>().previous);
        Assert.True(held.next == null && held.previous == null);
    }

    [Fact]
    public void TakingABlockFromInsideALoopKeepsTheLoop()
    {
        BuildLoop();
        // Lifting Forward at 1.5 leaves Base 0 | Head 0.75 | Loop 1.5 | TurnLeft 2.5 | End 3.5,
        // and 3.2 falls on EndBlock's left half. The bond shrinks to 1.5, the span from 0.5 to the
        // loop's right edge at 2.0.
        Drag(1.5f, 0, 3.2f, 0);
        Assert.Equal("BaseBlock 0 | Head 0.75 bond 1.5 | Loop 1.5 x2 | TurnLeft 2.5 | Forward 3.5 | EndBlock 4.5", Example.Chain());
    }

    [Theory]
    [InlineData(0.75f)]
    [InlineData(2.5f)]
    public void TakingALoopByHeadOrBottomLiftsItWithItsBody(float x)
    {
        BuildLoop();
        Example.Mouse("down", x, 0);
        Example.Mouse("move", 5, 2);
        Assert.Equal("BaseBlock 0 | TurnLeft 1 | EndBlock 2", Example.Chain());
        var head = GameObject.Find("Head");
        Assert.Equal(new Vector3(5, 2, -1), head.transform.position);
        // The head's right edge is at 5.25, so Forward, 1 wide, is centred at 5.75: the blocks
        // stay edge to edge while lifted.
        Assert.Equal(new Vector3(5.75f, 2, -1), head.GetComponent<Block>().next.transform.position);
        // 0.8 is on TurnLeft's left half in Base 0 | TurnLeft 1 | End 2, so the loop goes back
        // where it was.
        Example.Mouse("up", 0.8f, 0);
        Assert.Equal("BaseBlock 0 | Head 0.75 bond 2.5 | Forward 1.5 | Loop 2.5 x2 | TurnLeft 3.5 | EndBlock 4.5", Example.Chain());
    }

    [Fact]
    public void DroppingOffTheChainDeletesABlockOrAWholeLoopWithItsBond()
    {
        // Counted after the constructor's frame, before any block is spawned.
        int before = Engine.objects.Count();
        BuildLoop();
        Drag(3.5f, 0, 5, 5);
        Drag(0.75f, 0, 5, 5);
        Engine.Step(Example.Frame);
        Assert.Equal("BaseBlock 0 | EndBlock 1", Example.Chain());
        Assert.Equal(before, Engine.objects.Count());
    }

    [Fact]
    public void UpAndDownButtonsSetTheLoopCountNeverBelowOne()
    {
        Drag(6, -3, 0.8f, 0);
        var loop = Held("Loop").GetComponent<Block>();
        // The loop is at x 1.5, so (1.75, 0.25) is its Up button; the count goes from the prefab's
        // 2 to 3.
        Example.Mouse("down", 1.75f, 0.25f);
        Example.Mouse("up", 1.75f, 0.25f);
        Assert.Equal("BaseBlock 0 | Head 0.75 bond 1.5 | Loop 1.5 x3 | EndBlock 2.5", Example.Chain());
        foreach (var expected in new[] { 2, 1, 1 })
        {
            Example.Mouse("down", 1.75f, -0.25f);
            Example.Mouse("up", 1.75f, -0.25f);
            Assert.Equal((expected, expected, expected.ToString()), (loop.number, loop.loopNumber, loop.transform.GetChild(3).GetComponent<TextMesh>().text));
        }
    }

    [Fact]
    public void BondSpansTheLoopAndSitsOnItsHead()
    {
        BuildLoop();
        var bond = GameObject.Find("Bond").transform;
        Assert.Equal(2.5f, bond.localScale.x, 4);
        Assert.Equal(0.12f, bond.localScale.y, 4);
        // The width of 2.5 runs from the head's left edge at 0.5 to the loop's right edge at 3.0,
        // and x 1.75 is the middle of that span.
        Assert.Equal(1.75f, bond.position.x, 4);
        Assert.Equal(0.56f, bond.position.y, 4);
        Assert.Equal(0.025f, bond.position.z, 4);
    }
}
