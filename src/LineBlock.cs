/*
 * Positions one prefab block of rows along z, refreshes its bricks and walls, and optionally
 * places a single coin. The manager calls Init with the block's starting row index, then advances
 * by lineCount. Coin placement picks either a ground brick or, on a coin flip when coinAble points
 * exist, one of those points. It then tests a small sphere for static obstacles and tries again up
 * to ten times.
 */
using UnityEngine;

public class LineBlock : MonoBehaviour {
	public BrickMaterial[] bricks;
	public WallUpdater[] walls;
	/// <summary>
	/// Number of rows this block covers; the manager adds it to its running row index.
	/// </summary>
	public int lineCount;
	/// <summary>
	/// Alternative coin spots; when any exist, half of the placements use them.
	/// </summary>
	public Transform[] coinAble;
	ParticleSystem[] ps;
	public Transform coin;

 	private void Start() {
		ps = GetComponentsInChildren<ParticleSystem> ();
		foreach (var p in ps) {
			// Sets each child particle system's time to 100 seconds, so effects start as if
			// already running.
			p.time = 100f;
		}
	}

	public void Init (int currentIdx, bool spawnCoin) {
		transform.position = new Vector3 (0, 0, currentIdx);
		
		if(bricks.Length > 0) {
			for(int i = 0 ; i < bricks.Length ; ++i){
				bricks[i].UpdateMaterial();
			}
		}

		if (walls.Length > 0) {
            for (int i = 0; i < walls.Length; ++i) {
                walls[i].UpdateMaterial();
            }
        }
        // Blocks without a coin hide their coin object so a reused block does not keep a coin from
        // a previous use.
        if(spawnCoin == false) {
            if(coin) {
                coin.gameObject.SetActive(false);
            }
            return;
        }
		if (coin != null) {
			coin.gameObject.SetActive (true);
			bool canpoptoair = false;
			if (coinAble.Length > 0) {
				canpoptoair = Random.Range (0, 2) == 1;
			}

            int tryCount = 0;
            for (tryCount = 0; tryCount < 10; ++tryCount) {
                Transform deco = null;
                if (!canpoptoair) {
                    deco = bricks[Random.Range(0, bricks.Length)].transform;
                } else {
                    if (coinAble.Length > 0) {
					    deco = coinAble [Random.Range (0, coinAble.Length)];
				    } else {
					    return;
				    }
                }
				Vector3 pos = deco.position;
				// Coins always hover at y = 0.5, whatever the height of the chosen spot.
				pos.y = 0.5f;
				coin.position = pos;
                // find obstacle check
                int layerMask = 1 << LayerMask.NameToLayer("StaticObstacle");
                var colls = Physics.OverlapSphere(pos, 0.3f, layerMask);
                // A hit means the coin overlaps an obstacle, so another spot is tried; no hit
                // leaves the coin where it is.
                if (colls.Length > 0) {
                    continue;
                } else {
                    return;
                }
            }
            // failed to setup coin
            if(tryCount >= 10) {
                coin.gameObject.SetActive(false);
            }
		}
	}
}
