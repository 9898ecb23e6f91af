using UnityEngine;

// The start: the engine's part, with commands typed one a line until the game quits or the input ends.
Host.Start ();
string line;
while (!Application.hasQuit && (line = System.Console.ReadLine ()) != null)
{
	Host.Run (line);
}
