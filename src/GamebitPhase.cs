/// <summary>
/// Gamebit phases in declared order, with NONE as value 0.
/// </summary>
public enum GamebitPhase {
    NONE,
    PHASE_JOIN,
    PHASE_CHIPIN,
    PHASE_READY,
    PHASE_STANDBY,
    PHASE_PLAY,
    PHASE_RESULT,
    PHASE_MINIGAME,
    PHASE_GAMEOVER,
}
