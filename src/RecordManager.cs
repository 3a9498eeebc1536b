/*
 * Holds the score, best score, coins, selected character and owned characters, and mirrors score,
 * best and coins to UI labels through property setters. Values are kept in ObscuredInt and
 * ObscuredBool and read from and written to ObscuredPrefs. Awake sets the instance, clears the
 * score, hides the best-score badge and then loads saved data. Setting score updates the best
 * score and shows the badge when it is beaten.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SocialPlatforms;
using System.Text;

public class RecordManager : MonoBehaviour 
{
    public static RecordManager instance { get; private set; }

    ObscuredInt _bestscore = 0;
    ObscuredInt _score;
    ObscuredInt _coin;
	public ObscuredInt characterIndex;
	bool tuto;
	/// <summary>
	/// Ownership flags for 300 character slots.
	/// </summary>
	ObscuredBool[] _characterOwned = new ObscuredBool[300];

	public int bestscore {
		get {
			return _bestscore;
		}
		private set {
			_bestscore = value;
			var sb = new StringBuilder ();
			sb.Append ((int)_bestscore);
			bestScoreLabel.text = sb.ToString ();
		}
	}
	
	public int score {
		get {
			return _score;
		}
		set {
			_score = value;
			var sb = new StringBuilder ();
			sb.Append ((int)_score);
			scoreText.text = sb.ToString ();

			// A new best score updates its label and shows the badge; nothing here hides the badge
			// again.
			if(_score > bestscore) {
				bestscore = _score;
				ShowBestScoreObj();
            }
        }
	}
	
	public int coin {
		get {
            return _coin;
		}
		set {
			_coin = value;
			// Negative values are clamped to 0.
			if ((int)_coin <= 0) {
				_coin = 0;
			}
			
			// Splits the count into six decimal digits. For example, 4052 gives digits 0, 0, 4, 0,
			// 5, 2.
			int one = (int)_coin / 100000;
			int two = ((int)_coin - (one * 100000)) / 10000;
			int three = ((int)_coin - ((one * 100000) + two * 10000)) / 1000;
			int four = ((int)_coin - ((one * 100000) + (two * 10000) + (three * 1000))) / 100;
			int five = ((int)_coin - ((one * 100000) + (two * 10000) + (three * 1000) + (four * 100))) / 10;
			int six = (int)_coin - ((one * 100000) + (two * 10000) + (three * 1000) + (four * 100) + five * 10);
			
			string n1 = "c"+one.ToString ();
			string n2 = "c"+two.ToString ();
			string n3 = "c"+three.ToString ();
			string n4 = "c"+four.ToString ();
			string n5 = "c"+five.ToString ();
			string n6 = "c"+six.ToString ();

			// Leading zero digits are dropped and each shown digit is prefixed with "c", so 4052
			// displays as "c4c0c5c2" and 0 displays as "c0".
			if(one != 0) {
				coinLabel.text = n1 + n2 + n3 + n4 + n5 + n6;
			}else if(two != 0) {
				coinLabel.text = n2 + n3 + n4 + n5 + n6;
			}else if(three != 0) {
				coinLabel.text = n3 + n4 + n5 + n6;
			}else if(four != 0) {
				coinLabel.text = n4 + n5 + n6;
			}else if(five != 0) {
				coinLabel.text = n5 + n6;
			}else {
				coinLabel.text = n6;
			}
        }
	}

    public UILabel scoreText;
    public UILabel bestScoreLabel;
	public UILabel coinLabel;
	public GameObject bestScoreObj;

	// Use this for initialization
	void Awake() {
        instance = this;
        score = 0;
        HideBestScoreObj();
        LoadData();
    }

    void LoadData() {
        bestscore = ObscuredPrefs.GetInt("bestscore", 0);
		coin = ObscuredPrefs.GetInt ("coin", 0);
		characterIndex = ObscuredPrefs.GetInt ("characterIndex", 0);
		tuto = ObscuredPrefs.GetBool ("tuto", false);
		// Character 0 defaults to owned; the other slots default to not owned.
		_characterOwned[0] = ObscuredPrefs.GetBool ("character_0", true);
		for (int x = 1; x < _characterOwned.Length; ++x) {
			_characterOwned[x] = ObscuredPrefs.GetBool ("character_" + x, false);
		}
        UpdateKey();
    }

    /// <summary>
    /// Only best score, coins and selected character are written here; characters and the tutorial
    /// flag use their own save methods.
    /// </summary>
    public void SaveData() {
		ObscuredPrefs.SetInt ("bestscore", bestscore);
		ObscuredPrefs.SetInt ("coin", coin);
		ObscuredPrefs.SetInt ("characterIndex", characterIndex);
    }

	public bool HaveCharacter(int index) {
		return _characterOwned [index];
	}

	public void SaveCharacter(int index) {
		_characterOwned [index] = true;
		ObscuredPrefs.SetBool ("character_" + index, true);
		// Saves the coin count at the same time as the new character.
		ObscuredPrefs.SetInt ("coin", coin);
	}

	public void SaveTutorial() {
		ObscuredPrefs.SetBool ("tuto", tuto);
	}

    public void UpdateKey() {
        // Sets a new ObscuredInt key, drawn from 100 to 9999, once the loaded values are in place.
        ObscuredInt.SetNewCryptoKey(Random.Range(100, 10000));
    }

    public void HideBestScoreObj() {
        bestScoreObj.SetActive(false);
    }

    void ShowBestScoreObj() {
        bestScoreObj.SetActive(true);
    }

}
