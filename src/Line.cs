/*
 * Builds one row of the lane track at a given z index and, for road rows, keeps spawning cars on
 * it. Init stores the style and dispatches to the green, road or water builder. Each builder lays
 * 30 cells from x = -10 to 19, using game bricks for the playfield columns 0 to 9 and background
 * bricks elsewhere, all parented to this row. Update only acts on road rows and reuses the
 * direction, speed and timer that InitRoad picked, so Init must run before the first spawn.
 */
using UnityEngine;
using DzLib;

public class Line : MonoBehaviour {
    public BrickDB brickDB;
	public DecoDB decoDB;
    public LINESTYLE _lineStyle;
    private int way;
    private float deltaTime;
    /// <summary>
    /// Car prefabs; Update picks one at random for each spawn.
    /// </summary>
    public GameObject[] carObj;
    private float carSpeed = 1f;
    /// <summary>
    /// Seconds between car spawns on a road row.
    /// </summary>
    public float instanceTime = 1f;

    /// <summary>
    /// Spawn point for cars. InitRoad sets its z to the row index and y to -0.2, and Update
    /// overwrites only x.
    /// </summary>
    public Vector3 basePos = Vector3.zero;

	static LINESTYLE _lastStyle = LINESTYLE.GREENLINE;
	void InitGreen(int currentIdx, bool noObjectInSpawnArea) {

		// Range with int bounds excludes the max, so the playfield gets a cap of 1 to 4 trees.
		int spawnObjMax = Random.Range (1, 5);
		int spawnObjCount = 0;
		bool wayStart = true;

		// The grass variant follows the parity of the row, so neighbouring green rows alternate.
		if (currentIdx%2==0) {
			wayStart = false;
		}

		for (int x = -10; x < 20; ++x) {
			GameObject pf = null;
			if ( 0 <= x && x < 10) {
				if(wayStart)
					pf = brickDB.GetGameBrick (BRICK.GREEN_ROAD1, 0);
				else
					pf = brickDB.GetGameBrick (BRICK.GREEN_ROAD2, 0);
    		}
			else{
				if(wayStart)
					pf = brickDB.GetBgBrick (BRICK.GREEN_ROAD1, 0);
				else
					pf = brickDB.GetBgBrick (BRICK.GREEN_ROAD2, 0);
			}

            Vector3 pos = new Vector3(x, 0f, currentIdx);
            GameObject instance = Instantiate(pf);
            instance.transform.position = pos;

            // Background columns get a tree with a 1 in 5 chance, and always at x = -1 and x = 10,
            // so both edges of the playfield are lined with trees.
            if (x < 0 || x >= 10) {
                if (Random.Range(0, 5) == 0 || x == -1 || x == 10) {
                    GameObject treeobj = Instantiate(decoDB.GetDeco(DECO.TREE));
                    treeobj.transform.position = pos;
                    treeobj.transform.parent = instance.transform;
                }
            }

			// Rows flagged as spawn area get no playfield trees, so the player's start cells stay
			// open.
			if (!noObjectInSpawnArea) {
				// Each playfield cell rolls 1 in 5 until the cap is reached, so a row can end with
				// fewer trees than the cap.
				if (spawnObjCount < spawnObjMax && 0 <= x && x < 10) {
					if (Random.Range (0, 5) == 0) {
						++spawnObjCount;
						GameObject treeobj = Instantiate (decoDB.GetDeco (DECO.TREE));
						treeobj.transform.position = pos;
						treeobj.transform.parent = instance.transform;
					}
				}
			}

			instance.transform.parent = transform;
            // Cells are named by their column, for example "3" for x = 3.
            instance.transform.name = x + string.Empty;
		}
	}

	void InitRoad(int currentIdx) {
        basePos = new Vector3(0f, -0.2f, currentIdx);
        // 0 sends cars right from x = -10 and 1 sends them left from x = 10; the row keeps this
        // for its whole life.
        way = Random.Range(0, 2);
        carSpeed = Random.Range(1f, 5f);
        // A random start value offsets road rows from each other. With instanceTime 3 and a start
        // of 2.2, the first car comes about 0.8 s later and then one every 3 s.
        deltaTime = Random.Range(1f, instanceTime);

        for (int x = -10; x < 20; ++x) {
	        GameObject pf = null;
	        // Neighbouring columns alternate between STREET variants 0 and 1.
	        bool even = x % 2 == 0;
	        if ( 0 <= x && x < 10) {
		        if(even)
			        pf = brickDB.GetGameBrick (BRICK.STREET, 0);
		        else
			        pf = brickDB.GetGameBrick (BRICK.STREET, 1);
	        }
	        else{
		        if(even)
			        pf = brickDB.GetBgBrick (BRICK.STREET, 0);
		        else
			        pf = brickDB.GetBgBrick (BRICK.STREET, 1);
	        }
            Vector3 pos = new Vector3(x, -0.2f, currentIdx);
            GameObject instance = Instantiate(pf);
            // Road and water cells sit 0.2 lower and 0.1 further along z than grass cells.
            instance.transform.position = pos + (Vector3.forward * 0.1f);
            instance.transform.parent = transform;
            instance.transform.name = x + string.Empty;
        }
    }

    public void Init(int currentIdx, bool noObjectInSpawnArea, LINESTYLE lineStyle) {
        transform.position = new Vector3(0f, 0f, currentIdx);
        _lineStyle = lineStyle;
		// Every Line shares this static field, so it holds the style of the most recently built
		// row.
		_lastStyle = _lineStyle;
        if (lineStyle == LINESTYLE.GREENLINE) {
            InitGreen(currentIdx, noObjectInSpawnArea);
        } else if (lineStyle == LINESTYLE.ROAD) {
            InitRoad(currentIdx);
        }else if (lineStyle == LINESTYLE.WATER) {
			for (int x = -10; x < 20; ++x) {
				GameObject pf = null;
				if ( 0 <= x && x < 10) {
					pf = brickDB.GetGameBrick (BRICK.WATER, 0);
                } else {
					pf = brickDB.GetBgBrick (BRICK.WATER, 0);
                }
                Vector3 pos = new Vector3(x, -0.2f, currentIdx);
                GameObject instance = Instantiate(pf);
                instance.transform.position = pos + (Vector3.forward * 0.1f);
                instance.transform.parent = transform;
                instance.transform.name = x + string.Empty;
            }
        }

    }

    void Update() {
        if (_lineStyle == LINESTYLE.ROAD) {
            deltaTime += Time.deltaTime;
            // The timer resets to zero once it passes instanceTime, so spawns repeat at that
            // interval.
            if (deltaTime > instanceTime) {
                deltaTime = 0f;
                GameObject prefab = carObj[Random.Range(0, carObj.Length)];
                GameObject carInstance = Instantiate(prefab);
                Car car = carInstance.GetComponent<Car>();
                Vector3 instancePos = basePos;
                if (way == 0) {
                    instancePos.x = -10f;
                    // Car.Init receives the direction that matches the chosen side and the row's
                    // fixed speed.
                    car.Init(Vector3.right, carSpeed);
                } else {
                    instancePos.x = 10f;
                    car.Init(Vector3.left, carSpeed);
                }
                carInstance.transform.position = instancePos;
            }
        }
    }
}
