// The start: boots the game as its first Unity scene would, prints the screen, then takes typed
// clicks ("Type.Method [args]", or "run seconds") from standard input, one a line.
using UnityEngine;

GameHost.Boot();
Engine.Run(5);
Console.Write(GameHost.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
    Console.WriteLine("> " + line.Trim());
    try
    {
        GameHost.Click(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("! " + (e.InnerException ?? e).Message);
    }
    Engine.Run(2);
    Console.Write(GameHost.Screen());
}
