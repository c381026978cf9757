/*
 * Saved transfer state for one breed and evolution; GameCounts maps a game id to the number of
 * transfers remaining.
 */
using System.Collections.Generic;

public class TransferGameData {

    public int MaxCount;
    public Dictionary<long, int> GameCounts = new Dictionary<long, int>();
}
