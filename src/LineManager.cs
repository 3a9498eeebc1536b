/*
 * Keeps a rolling window of lane rows, creating one at the far end and destroying the oldest each
 * time a new row is requested. Start builds rows from -10 to 19, which forces green rows up to
 * index 0 and keeps rows -2 to 1 free of objects. GetStyle picks random styles but rejects a sixth
 * repeat of a style that filled the last five recorded picks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LineManager : MonoBehaviour {
    static LineManager _instance;
    public static LineManager instance {
        get {
            return _instance;
        }
    }

	public GameObject lineObject;
    int _lastLineIndex = -10;
    public int lastLineIndex {
        get {
            return _lastLineIndex;
        }
    }
	Queue<Line> queueObject = new Queue<Line>();
    /// <summary>
    /// Up to five recent non-forced styles, oldest first.
    /// </summary>
    List<LINESTYLE> lastStyle = new List<LINESTYLE>();

    void Awake() {
        // GameManager reaches the lane track through this instance.
        _instance = this;
    }

	void Start () {
        InitLines();
    }

    void InitLines() {
		// Runs for 30 rows, so lastLineIndex ends at 20.
		for (int y = lastLineIndex; y < 20; ++y) {
            GameObject go = Instantiate(lineObject);
            Line line = go.GetComponent<Line>();
            var selected = LINESTYLE.GREENLINE;
            if (y <= 0) {
                // The forced green pick still rolls a random style but does not record it in
                // lastStyle.
                selected = GetStyle(true);          // init is green line
            } else {
                selected = GetStyle(false);
            }
            // spawn area stays free of objects
            if (y >= -2 && y <= 1) {
                line.Init(y, true, selected);
            } else {
                line.Init(y, false, selected);
            }
            queueObject.Enqueue(line);
            _lastLineIndex++;
        }
	}

    void OutLine() {
        Line outLine = queueObject.Dequeue();
        Destroy(outLine.gameObject);
    }

    public void CreateNewLine() {
        var selected = GetStyle(false);
		GameObject inLine = Instantiate(lineObject);
        Line line = inLine.GetComponent<Line>();
        // The new row takes the current end index, and the index is then increased for the next
        // row.
        line.Init(_lastLineIndex++, false, selected);
        queueObject.Enqueue(line);
        // Each new row is matched by removing the oldest one, so the queue stays at 30 rows.
        OutLine();
    }

    public LINESTYLE GetStyle(bool wantToGetGreenStyle) {
        LINESTYLE result = LINESTYLE.GREENLINE;
        bool searchPass = false;
        while (!searchPass) {
            // Rolls one of the first three LINESTYLE values by number.
            result = (LINESTYLE)UnityEngine.Random.Range(0, 3);
            // When the five recorded styles all equal the roll, the loop rolls again.
            if(lastStyle.Count >= 5 && 
                lastStyle[0] == result &&
                lastStyle[1] == result &&
                lastStyle[2] == result &&
                lastStyle[3] == result &&
                lastStyle[4] == result) {
            }else{
                searchPass = true;
            }
        }

        if(wantToGetGreenStyle) {
            result = LINESTYLE.GREENLINE;
        }else{
            if(lastStyle.Count >= 5) {
                lastStyle.RemoveAt(0);
            }
            lastStyle.Add(result);
        }
        return result;
    }
}
