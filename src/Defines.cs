/// <summary>
/// The game's global enums. SFX and MUSIC values index SoundManager's sfx and musics arrays.
/// </summary>
public enum GAMESTATE { READY, PLAYGAME, WAITFORDEAD }

public enum DEADSTYLE { DESTROY, WATER, MAGMA, DESTROYLIKEWATER, TIMEDEAD, BURN }

public enum SFX { JUMP, DEATH_NORMAL, DEATH_WATER, TRAP_10T, TRAP_SAWSTART }

public enum MUSIC { GAME }

public enum LINESTYLE { GREENLINE, ROAD, WATER }
