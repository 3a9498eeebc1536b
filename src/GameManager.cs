using UnityEngine;

/// <summary>
/// Starts runs and ends them. While playing, the score is the furthest row reached; a run with no
/// new row for timeLimit seconds ends in TIMEDEAD. deadWait seconds after a death the records are
/// saved, the music fades and the title comes back.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance { get; private set; }
	public GAMESTATE state = GAMESTATE.READY;
	public Vector3 startPos;
	public MeshMove title;
	public GameObject shop;
	public float timeLimit = 10f;
	public float deadWait = 1.5f;
	float rowTime;
	float deadTime;

	void Awake()
	{
		instance = this;
	}

	public void PlayGame()
	{
		title.Hide();
		shop.SetActive(false);
		RecordManager.instance.score = 0;
		RecordManager.instance.HideBestScoreObj();
		Player.instance.Init(RecordManager.instance.characterIndex, startPos);
		if (LineBlockManager.instance)
			LineBlockManager.instance.InitLines();
		SoundManager.instance.PlayMusic(MUSIC.GAME);
		rowTime = 0f;
		deadTime = 0f;
		state = GAMESTATE.PLAYGAME;
	}

	void Update()
	{
		if (state == GAMESTATE.PLAYGAME)
		{
			rowTime += Time.deltaTime;
			int row = Mathf.RoundToInt(Player.instance.transform.position.z);
			if (row > RecordManager.instance.score)
			{
				RecordManager.instance.score = row;
				rowTime = 0f;
				if (LineManager.instance)
					LineManager.instance.CreateNewLine();
			}
			if (LineBlockManager.instance)
				LineBlockManager.instance.CreateNewLine(RecordManager.instance.score);
			if (rowTime > timeLimit)
				Player.instance.Dead(DEADSTYLE.TIMEDEAD, null);
		}
		else if (state == GAMESTATE.WAITFORDEAD)
		{
			deadTime += Time.deltaTime;
			if (deadTime < deadWait)
				return;
			RecordManager.instance.SaveData();
			SoundManager.instance.FadeOutMusic();
			title.gameObject.SetActive(true);
			state = GAMESTATE.READY;
		}
	}
}
