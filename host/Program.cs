// The start: plays Unity's part for the game. Options: --survey (the survey build's two inspector
// flags), --level N (level N's scene opened on its own), --seeker (the grid seeker's scene opened
// on its own; `clickat 155 45` sends it around the wall). Then one command a line on standard input:
//   click NAME [INDEX]   press and release the mouse on a shown object (name or path)
//   clickat X Y          press and release the mouse at a point of the 1024x768 screen
//   key KEYCODE          press a key (e.g. Escape)
//   type TEXT            type text (\b is backspace)
//   wait SECONDS         let the game run
//   look                 print the texts shown
//   quit                 quit the game
using System;

static class Program
{
  static int Main(string[] args)
  {
    bool survey = Array.IndexOf(args, "--survey") >= 0;
    int i = Array.IndexOf(args, "--level");
    int level = i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : 0;
    Runner.Start(survey, level, Array.IndexOf(args, "--seeker") >= 0);
    string line;
    while ((line = Console.ReadLine()) != null)
    {
      Console.WriteLine("> " + line);
      if (!Runner.Run(line, Console.Out)) break;
    }
    return 0;
  }
}
