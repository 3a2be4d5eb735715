// The start: builds the scene with its saves and settings in DIR, on a screen of WIDTH × HEIGHT,
// then plays the commands typed on standard input, one a line, printing the screen after each.
if (args.Length < 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- DIR [WIDTH HEIGHT]");
    return 2;
}
Directory.CreateDirectory(args[0]);
var width = args.Length >= 3 ? int.Parse(args[1]) : 750;
var height = args.Length >= 3 ? int.Parse(args[2]) : 1334;
var player = new Player(Scene.Load(args[0], width, height));
Console.WriteLine("> (launch)");
player.Run("wait " + Player.FrameLength);
Console.Write(player.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    var result = player.Run(line);
    if (result != null)
    {
        Console.WriteLine("(" + result + ")");
    }
    Console.Write(player.Screen());
}
return 0;
