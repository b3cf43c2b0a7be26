/*
 * Builds a small nested command program at startup and logs each command GumiCore yields until it
 * returns null.
 */
using UnityEngine;

public class MainSplash : MonoBehaviour
{
    void Start()
    {
        GumiCore gumiCore = new GumiCore();

        gumiCore.coreLoop.listCommands.Add(new Command(Command.Type.Forward));

        ForLoop loop1 = new ForLoop(2);
        loop1.listCommands.Add(new Command(Command.Type.TurnLeft));

        ForLoop main = new ForLoop(3);
        main.listCommands.Add(new Command(Command.Type.TurnRight));
        main.listCommands.Add(loop1);

        gumiCore.coreLoop.listCommands.Add(main);

        // Logs Forward, then TurnRight, TurnLeft, TurnLeft three times: ten lines in all.
        while(true)
        {
            Command c = gumiCore.Next();
            if (c == null) break;
            Debug.Log(c.type.ToString());
        }

    }
}
