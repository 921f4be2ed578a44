/// <summary>
/// Chalange is set by TournamentTopScreen before GameScreen opens.
/// </summary>
public enum GameType
{
    Level,
    Bliz,
    Chalange,
    EditorStageOne,
    EditorStageTwo,
    EditorStageThree,
    EditorStageFour
}
