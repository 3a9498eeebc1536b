/*
 * Streams prefab line blocks ahead of the player and recycles those left behind. InitLines resets
 * the track, lays the start block, a tutorial block for players whose best score is 0, and two
 * blocks from a shuffled queue of prefab indices. CreateNewLine then adds one block at a time and
 * first releases at most one old block. GenerateRandomMap refills the queue, and its gameLevel
 * counter moves each refill from normal to mixed to special blocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LineBlockManager : MonoBehaviour
{
	public static LineBlockManager instance { get; private set; }
	public bool debug;

	public GameObject startlines;
	public GameObject tutorial;
    /// <summary>
    /// Prefabs with indices below normalMax count as normal and the rest as special.
    /// </summary>
    public GameObject[] lines;
	/// <summary>
	/// How far the build edge may run ahead of the score before new blocks are added.
	/// </summary>
	public int offset;
    public int normalMax = 24;            // only play normal

	List<LineBlock> listObject = new List<LineBlock>();
    /// <summary>
    /// Shuffled queue of prefab indices; the front entry is the next block to spawn.
    /// </summary>
    List<int> listPopIndex = new List<int>();
    int gameLevel = 0;

    /// <summary>
    /// Row index where the next block starts; the track begins at -8.
    /// </summary>
    int _lastLineIndex = -8;
	public int lastLineIndex {
		get {
            return _lastLineIndex;
		}
    }

    void Awake()
    {
		instance = this;
    }

	public void ReleaseAllLines()
	{
		_lastLineIndex = -8;
		for (int x = 0; x < listObject.Count; ++x) {
			var obj = listObject [x];
			DzLib.Spawner.Disable (obj.gameObject);
		}
		listObject.Clear ();
	}

	int createCount = 0;
	public void InitLines ()
	{
		ReleaseAllLines ();
		var obj = DzLib.Spawner.Spawn(startlines);
		var line = obj.GetComponent<LineBlock>();
		line.Init(lastLineIndex, false);
		listObject.Add(line);
		_lastLineIndex += line.lineCount;
		// The tutorial block is only added while the best score is still 0.
		if (RecordManager.instance.bestscore == 0) {
			var tuto = DzLib.Spawner.Spawn (tutorial);
			var tutoline = tuto.GetComponent<LineBlock> ();
			tutoline.Init (lastLineIndex, false);
			listObject.Add (tutoline);
			_lastLineIndex += tutoline.lineCount;
		}

        // Passing true resets gameLevel and the queue, so the first refill holds only normal
        // blocks.
        GenerateRandomMap(true);
        // This loop runs for x = 1 and 2, adding two blocks.
        for (int x = 1; x < 3; ++x) {
            var obj2 = DzLib.Spawner.Spawn(lines[listPopIndex[0]]);
            var line2 = obj2.GetComponent<LineBlock>();
            line2.Init(lastLineIndex, false);
            listObject.Add(line2);
            _lastLineIndex += line2.lineCount;
            listPopIndex.RemoveAt(0);
        }
    }

    /// <summary>
    /// Builds the pool for the current level and shuffles it by removing random entries into the
    /// queue. With init false, the new indices go after any left in the queue.
    /// </summary>
    void GenerateRandomMap(bool init) {
        if (init) {
            gameLevel = 0;
            listPopIndex.Clear();
        }

        List<int> list = new List<int>();
        // add list, get stage percent
        if (gameLevel == 0) {   // first stage, normal only
            for(int i = 0 ; i < normalMax ; ++i) {
                list.Add(i);
            }
        } else if (gameLevel == 1) {    // have normal, special both
            for (int i = 0; i < lines.Length; ++i) {
                list.Add(i);
            }
        } else if (gameLevel >= 2) {    // after 2, special only
            for (int i = normalMax; i < lines.Length; ++i) {
                list.Add(i);
            }
        }

        // add index
        ++gameLevel;
        while (list.Count > 0) {
            var index = UnityEngine.Random.Range(0, list.Count);
            listPopIndex.Add(list[index]);
            list.RemoveAt(index);
        }
    }

	public void CreateNewLine (int score)
	{
        OutLine ();
        // Blocks are only added when the score plus offset reaches the edge. For example, with
        // offset 20 and score 5, no block is added until _lastLineIndex is 25 or less.
        if(score + offset < _lastLineIndex) {
            return;
        }

        // Refills while one index is left, so the queue is never empty when it is read below.
        if (listPopIndex.Count == 1) {
            GenerateRandomMap(false);
        }

        GameObject obj = null;
        if (debug) {
            obj = DzLib.Spawner.Spawn(lines[UnityEngine.Random.Range(0, lines.Length)]);
        }else {
            obj = DzLib.Spawner.Spawn(lines[listPopIndex[0]]);
        }
        ++createCount;
        // createCount alternates between 1 and 0, so every other block gets a coin; debug mode
        // gives a coin to every block.
        createCount %= 2;
		var line = obj.GetComponent<LineBlock> ();
		line.Init (_lastLineIndex, debug ? true : createCount == 1);
		listObject.Add (line);
        _lastLineIndex += line.lineCount;

        if (listPopIndex.Count > 0) {
            listPopIndex.RemoveAt(0);
        }
	}

	void OutLine ()
	{
        if (listObject.Count <= 0) {
            return;
        }
        // The oldest block stays until the player is at least 15 units away along z.
        if (Mathf.Abs (Player.instance.transform.position.z - listObject[0].transform.position.z) < 15f) {
			return;
		}

        DzLib.Spawner.Disable(listObject[0].gameObject);
        listObject.RemoveAt(0);
    }
}
