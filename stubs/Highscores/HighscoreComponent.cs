// Stand-in for the high-score component: keeps every score in a text file on the storage device
// (in memory only when there is no device) and hands them out highest first. No online tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

public class Highscore
{
    public string Gamer;
    public int Score;
}

public class HighscoreComponent : GameComponent
{
    private const int MAXSCORES = 50;

    private List<Highscore> mScores = new List<Highscore>();
    private string mFile;

    /// <summary>
    /// With no device given, the one the device selector hands out is used.
    /// </summary>
    public HighscoreComponent(Game game, StorageDevice device, string title)
        : base(game)
    {
        if (device == null)
        {
            device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
        }
        if (device == null)
        {
            return;
        }
        using (StorageContainer container = device.OpenContainer(title))
        {
            mFile = Path.Combine(container.Path, "Highscores.txt");
        }
        if (File.Exists(mFile))
        {
            foreach (string line in File.ReadAllLines(mFile))
            {
                string[] parts = line.Split('\t');
                mScores.Add(new Highscore { Score = int.Parse(parts[0]), Gamer = parts[1] });
            }
        }
    }

    /// <summary>
    /// The score goes in under the gamertag signed in at player; text is not kept.
    /// </summary>
    public void SetNewScore(PlayerIndex player, int score, string text)
    {
        SignedInGamer gamer = Gamer.SignedInGamers[player];
        if (gamer == null)
        {
            return;
        }
        mScores.Add(new Highscore { Gamer = gamer.Gamertag, Score = score });
        if (mFile != null)
        {
            File.WriteAllLines(mFile, mScores.Select(s => s.Score + "\t" + s.Gamer));
        }
    }

    /// <summary>
    /// The scores of the gamer signed in at player.
    /// </summary>
    public int GetHighscores(Highscore[] scores, PlayerIndex player)
    {
        SignedInGamer gamer = Gamer.SignedInGamers[player];
        return Fill(scores, mScores.Where(s => gamer != null && s.Gamer == gamer.Gamertag));
    }

    /// <summary>
    /// Everybody's scores on this machine.
    /// </summary>
    public int GetHighscores(Highscore[] scores)
    {
        return Fill(scores, mScores);
    }

    private static int Fill(Highscore[] scores, IEnumerable<Highscore> from)
    {
        Highscore[] best = from.OrderByDescending(s => s.Score).Take(Math.Min(MAXSCORES, scores.Length)).ToArray();
        best.CopyTo(scores, 0);
        return best.Length;
    }
}
