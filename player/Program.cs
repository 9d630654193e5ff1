// The player: a console host that plays the Unity player's part. It builds the scene (default: build index 0),
// runs frames at 1/30 s, reads commands from standard input and quits at the end of input.
using System;
using System.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        bool editor = args.Contains("--editor");
        int server = Array.IndexOf(args, "--server");
        if (server >= 0)
        {
            // The studio server's stand-in, for this run (point http_proxy at it).
            Console.WriteLine("studio server on 127.0.0.1:" + new StudioServer(int.Parse(args[server + 1])).Port);
            args = args.Where((a, i) => i != server && i != server + 1).ToArray();
        }
        int promo = Array.IndexOf(args, "--promo");
        if (promo >= 0)
        {
            // Stands in for the promotion's opener, which is not in src/: the type the promotion screen shows.
            GameSetting.PromotionType = (PromoType)Enum.Parse(typeof(PromoType), args[promo + 1]);
            args = args.Where((a, i) => i != promo && i != promo + 1).ToArray();
        }
        string scene = args.FirstOrDefault(a => !a.StartsWith("--"));
        Host.Setup(editor);
        Host.Start(scene ?? Host.SceneOrder[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Run(line)) return 0;
        }
        Host.Run("quit");
        return 0;
    }
}
