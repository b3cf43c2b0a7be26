using System.Collections.Generic;
using UnityEngine;

// Clases noves
public class Command
{
    /// <summary>
    /// Repeat count and body are held by ForLoop; the other types are leaf actions.
    /// </summary>
    public enum Type
    {
        ForLoop,
        Forward,
        TurnLeft,
        TurnRight
    }
    // Variables
    public Type type;

    // Constructor de la classe
    public Command() { }

    public Command(Type type)
    {
        this.type = type;
    }
}

public class ForLoop : Command
{
    // Variables
    public int numLoops;
    public int currentLoop;
    public int currentCommand;

    public List<Command> listCommands = new List<Command>();

    public ForLoop(int numLoops)
    {
        type = Type.ForLoop;
        this.numLoops = numLoops;
    }

    /// <summary>
    /// Rewinds this loop and every nested loop so it can be stepped again from the start.
    /// </summary>
    public void Reset()
    {
        currentLoop = 0;
        currentCommand = 0;
        foreach (Command c in listCommands)
        {
            if (c.type == Command.Type.ForLoop)
            {
                ((ForLoop)c).Reset();
            }
        }
    }

    /// <summary>
    /// Returns the next leaf command, or null once numLoops passes are done or when the body is
    /// empty.
    /// </summary>
    public Command Next()
    {
        if (currentLoop >= numLoops || listCommands.Count == 0) return null;

        Command next = listCommands[currentCommand];
        if (next.type != Command.Type.ForLoop)
        {
            Advance();
            return next;
        }
        else
        {
            // A nested loop that still has a leaf left yields it; once it gives null it is
            // skipped past and stepping recurses.
            Command leaf = ((ForLoop)next).Next();
            if (leaf != null)
                return leaf;
            else
            {
                Advance();
                return Next();
            }
        }
    }

    /// <summary>
    /// Moves to the next body entry; wrapping past the end counts one pass and resets nested loops
    /// for the next pass.
    /// </summary>
    private void Advance()
    {
        currentCommand++;
        if (currentCommand >= listCommands.Count)
        {
            currentCommand = 0;
            currentLoop++;
            foreach (Command c in listCommands)
            {
                if (c.type == Command.Type.ForLoop)
                {
                    ((ForLoop)c).Reset();
                }
            }
        }
    }
}

public class GumiCore
{
    // Variables
    public ForLoop coreLoop;

    /// <summary>
    /// The root loop runs its body exactly once.
    /// </summary>
    public GumiCore()
    {
        coreLoop = new ForLoop(1);
    }

    public void Reset()
    {
        coreLoop.Reset();
    }

    public Command Next()
    {
        if (coreLoop.currentLoop < coreLoop.numLoops)
            return coreLoop.Next();
        return null;
    }


}
