/*
 * Runs one puzzle board. The board is a grid of coloured boxes and towers, and it is won once
 * boxes of colour 0 link the bottom row to the top row. InitGame builds the board by game type: it
 * either generates a random one or rebuilds a saved level through LoadLevel. Generate carves a
 * colour-0 path and then scrambles it through GeneratorRotate on the towers it records in
 * TowerHelp, and the editor stages reuse the same grid. Update polls four times a second; while
 * any item animates it sets the shared Animated flag and stops. Otherwise CheckVictory runs a
 * depth-first search, and a win triggers AnimatePath and then OnVictory. Help playback, undo and
 * level saving all replay or store the tower order held in TowerHelp and Moves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// EditorNextStage steps through the editor values in order: One and Three turn item editing on,
/// Two and Four turn it off, and entering Four saves the level.
/// </summary>
public enum GameType
{
    Bliz,
    Chalange,
    Level,
    EditorStageOne,
    EditorStageTwo,
    EditorStageThree,
    EditorStageFour,
}

/// <summary>
/// These values are stored in saved levels as ints, so the numbers must stay fixed. -1 to 2 are box
/// states matching Box.ColorIndex, and 3 to 7 are tower kinds. Orange, value 0, is the colour a
/// winning path is made of. BattleItem.Type never produces None.
/// </summary>
public enum BattleItemType
{
    Disable = -1,
    Orange,
    Green,
    Red,
    Tower = 3,
    TowerY = 4,
    TowerX = 5,
    TowerBig = 6,
    TowerCross = 7,

    None = 99
}

public class Battle : MonoBehaviour
{
    public static Battle Instance;
    public static bool Animated = false;
    /// <summary>
    /// Input is blocked while any item animates, while help playback runs (_helpIndex of 0 or more)
    /// or after a win. It reads Instance, so Awake must have run first.
    /// </summary>
    public static bool IsLocked { get { return Animated || Instance._helpIndex >= 0 || Instance._victory; } }
    public static bool EditorMode
    {
        get { return Type == GameType.EditorStageOne || Type == GameType.EditorStageTwo || Type == GameType.EditorStageThree || Type == GameType.EditorStageFour; }
    }
    /// <summary>
    /// Requested board size; CreateBattle raises each to at least 3 before using it.
    /// </summary>
    public static int TargetWidth, TargetHeight;
    /// <summary>
    /// Par for the board: the number of towers in TowerHelp. It is used for the level star and the
    /// challenge score.
    /// </summary>
    public static int TargetMoves;
    public static int CurrentMoves;
    public static float StartLevelTime;

    /// <summary>
    /// Both are reset for each board in InitGame and added into the challenge totals on a win.
    /// </summary>
    public static int RestartCount = 0;
    public static int BackwardCount = 0;

    public static GameType Type;
    public static GameData.Level Level;

    /// <summary>
    /// Each pool is emptied with HideAll whenever the board is rebuilt.
    /// </summary>
    public GameObjectPull BoxPull, TowerPull, BoxMiniPull;

    /// <summary>
    /// Grid indexed [x, y], where x is the column and y the row, from the bottom (0) to the top
    /// (Height - 1). Each cell holds a Box or a Tower taken from the pools.
    /// </summary>
    public BattleItem[,] Boxes;

    public int Width = 5;
    public int Height = 5;

    /// <summary>
    /// Cell spacing in local units; UpdateAnchors scales the whole board so this size fits the
    /// screen.
    /// </summary>
    public int BoxWidth = 150;
    public int BoxHeight = 150;

    public int TowerCount = 5;

    public string[] Colors;

    public static List<Tower> Towers = new List<Tower>();
    /// <summary>
    /// Towers in the order help replays them. Generate fills it, and LoadLevel and SaveLevel
    /// rebuild it reversed from a level's Path.
    /// </summary>
    public List<Tower> TowerHelp = new List<Tower>();
    /// <summary>
    /// Stack read by DoBack, which undoes and removes its last tower.
    /// </summary>
    public List<Tower> Moves = new List<Tower>();

    public UIPanel RootPanel;

    public Animation ButtonHelp;

    /// <summary>
    /// Undo charges, refilled to 21 and stored encrypted in PlayerPrefs under the key ch.
    /// </summary>
    public ProtectedSystem.ProtectedParameter BackCharge = new ProtectedSystem.ProtectedParameter(0, 21);

    public void Awake()
    {
        Instance = this;

        // A saved charge count takes priority over the default of 21, so charges carry across
        // sessions.
        if (PlayerPrefs.HasKey("ch"))
            BackCharge.SetEncryptionValue(PlayerPrefs.GetString("ch"));
        else
            BackCharge.Value = 21;
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Each activation starts a fresh board, and OnVictory calls this directly to start the
        // next challenge board. Animated is cleared first so a flag left from before does not lock
        // the new board.
        Animated = false;
        InitGame();
    }

    public void InitGame()
    {
        Tutorual.Instance.ResetTutorial();
        StartLevelTime = Time.time;
        RestartCount = 0;
        BackwardCount = 0;

        // Bliz and Chalange generate a random TargetWidth by TargetHeight board. Level loads the
        // static Level and starts tutorials on global ids 1 and 5. EditorStageOne gives a blank
        // editable board of colour-1 boxes, and EditorStageFour loads the selected editor level.
        // Any other type leaves the grid as it is.
        switch (Type)
        {
            case GameType.Chalange:
            case GameType.Bliz:
                CreateBattle();
                CreateZeroBoxBattle();
                Generate();
                SwitchBox(false);
                break;

            case GameType.Level:
                LoadLevel(Level);

                if (Level.GlobalId == 1)
                    Tutorual.StartTutorialTower();

                if (Level.GlobalId == 5)
                    Tutorual.ShowBackTutorial();
                break;

            case GameType.EditorStageOne:
                CreateBattle();
                CreateZeroBoxBattle();
                SwitchBox(true);
                break;
            case GameType.EditorStageFour:
                LoadLevel(LevelData.Selected.Level);
                break;
        }

        // Rescales after the build, since Width and Height may have changed.
        UpdateAnchors();
    }

    public void Generate()
    {
        // Position of cell (0, 0), chosen so the grid is centred on the origin. With Width 5 and
        // BoxWidth 150 it is -375 + 75 = -300, giving columns at -300, -150, 0, 150 and 300.
        int startPosX = -Width * BoxWidth / 2 + BoxWidth / 2;
        int startPosY = -Height * BoxHeight / 2 + BoxHeight / 2;

        int towerIndex = 0;
        int iterator = 0;

        // Generated towers are plain, so the paired tower statics are cleared.
        Tower.TowerY = Tower.TowerX = null;

        var towers = new System.Collections.Generic.List<Tower>();

        // Makes 1001 random placement attempts rather than aiming for a count, so the number of
        // towers depends on chance and board size. Each accepted tower needs a 3 by 3 block free
        // of towers around it, and Random.Range's exclusive top keeps x in 1 to Width - 2, as that
        // block requires.
        while (true)
        {
            iterator++;

            int x = UnityEngine.Random.Range(1, Width - 1);
            int y = UnityEngine.Random.Range(1, Height - 1);
            if (ValidateTowerPosition(x, y, 1))
            {
                towerIndex++;
                // The box in that cell is deactivated and the cell is handed to a tower from the
                // tower pool.
                Boxes[x, y].SetActive(false);
                Boxes[x, y] = null;
                var obj = TowerPull.Get();
                obj.SetActive(true);
                Tower tower = obj.GetComponent<Tower>();
                Boxes[x, y] = tower;
                tower.x = x;
                tower.y = y;
                tower.Radius = 1;
                tower.Forward = true;
                tower.Cross = false;
                tower.SetTowerImage(BattleItemType.Tower);
                obj.transform.localPosition = new Vector3(startPosX + x * BoxWidth, startPosY + y * BoxHeight);
                towers.Add(tower);
            }

            if (iterator > 1000)
                break;
        }

        // Carves the solution. Starting from a random bottom column, the walk moves upward and
        // paints each newly entered box with colour 0; every other box keeps colour 1 from
        // CreateZeroBoxBattle.
        int currentX = UnityEngine.Random.Range(0, Width);
        int currentY = 0;
        int path = 0;
        lastMoveY = false;
        lastMoveX = 2;

        (Boxes[currentX, currentY] as Box).SetColorStart(0);
        Tower currentTower = GetNearTower(towers, currentX, currentY, 0);

        while (currentY < Height)
        {
            path++;

            int nextX = currentX;

            // The chance of trying a sideways step is 1 in (lastMoveX + 1). A step up resets
            // lastMoveX to 0, so the step after it always tries sideways. Each sideways try raises
            // lastMoveX, giving 1 in 2, then 1 in 3, and so on. The first step starts at lastMoveX
            // 2, a 1 in 3 chance.
            lastMoveY = UnityEngine.Random.Range(0, lastMoveX + 1) == 0;
            if (lastMoveY)
            {
                lastMoveX++;
                // While fewer than 10 steps have passed since the last painted cell, a sideways
                // step heads toward the nearest tower above. Otherwise, or when that tower is in
                // the same column, the side is random.
                if (currentTower != null && currentTower.x != currentX && path < 10)
                    nextX += currentX > currentTower.x ? -1 : 1;
                else
                    nextX += UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
            }

            int nextY = currentY;

            // Without a sideways move, the step goes up one row.
            if (nextX == currentX)
            {
                nextY = currentY + 1;
                lastMoveY = true;
                lastMoveX = 0;
            }

            // A step is only taken into an in-bounds box not yet coloured 0, so the walk never
            // enters towers or revisits its own cells. A refused step counts twice toward path:
            // once here and once at the top of the loop.
            if (ValidatePosition(nextX, nextY) && Boxes[nextX, nextY] is Box)
            {
                Box nextBox = Boxes[nextX, nextY] as Box;
                if (nextBox.ColorIndex != 0)
                {
                    nextBox.SetColorStart(0);
                    currentX = nextX;
                    currentY = nextY;
                    // The next target tower is chosen among towers at least two rows above the new
                    // cell, so the walk is not drawn back down.
                    currentTower = GetNearTower(towers, currentX, currentY, currentY+1);
                    path = 0;
                }
                else
                    path++;
            }
            else
                path++;

            // The walk stops when it reaches the top row, or gives up after path passes 100.
            if (currentY >= Height - 1)
            {
                Debug.Log("Success");
                break;
            }

            if (path == 50)
                path = 51;

            if (path > 100)
            {
                Debug.LogError("Path break");
                break;
            }
        }

        // Draws towers at random, at most twice as many draws as there are towers. It keeps, in
        // draw order, only those for which ThereArePathBox holds; a failed tower may be drawn
        // again later.
        int iteratorCount = towers.Count * 2;
        TowerHelp.Clear();
        while (towers.Count != 0 && iteratorCount > 0)
        {
            iteratorCount--;
            Tower tower = towers.RandomItem();
            if (tower.ThereArePathBox())
            {
                TowerHelp.Add(tower);
                towers.Remove(tower);
            }
        }

        // Scrambles by calling GeneratorRotate(false) on the kept towers from last to first.
        // DoShowHelp later plays them from first to last.
        for (int i = TowerHelp.Count - 1; i >= 0; i--)
            TowerHelp[i].GeneratorRotate(false);

        TargetMoves = TowerHelp.Count;

        // A scramble that still leaves a winning path is thrown away. A new board is built through
        // InitGame, which also resets the timer and counters.
        if (CheckVictory() >= 0)
            InitGame();
    }

    /// <summary>
    /// Returns the tower closest to (x, y) by DistanceTo among those whose y is above except, or
    /// null if none qualify. On a tie, the earlier tower in the list is kept.
    /// </summary>
    private Tower GetNearTower(System.Collections.Generic.List<Tower> towers, int x, int y, int except)
    {
        Tower current = null;
        float distance = float.MaxValue;
        for (int i = 0; i < towers.Count; i++)
        {
            float newDistance = towers[i].DistanceTo(x, y);
            if (newDistance < distance && towers[i].y > except)
            {
                distance = newDistance;
                current = towers[i];
            }
        }

        return current;
    }

    /// <summary>
    /// Adds (editor true) or removes the editor collider on every cell.
    /// </summary>
    private void SwitchBox(bool editor)
    {
        for (int x = 0; x < Width; x++)
            for (int y = 0; y < Height; y++)
            {
                if (editor)
                    Boxes[x, y].InitEditor();
                else
                    Boxes[x, y].DisableEditor();
            }
    }

    public void CreateBattle(int width, int height)
    {
        // Stores the requested size, so a later InitGame of the same type reuses it.
        TargetWidth = width;
        TargetHeight = height;

        CreateBattle();
    }

    public void CreateBattle()
    {
        // Boards are at least 3 by 3, which leaves Generate an inner column and row for towers.
        // Victory state is cleared so the new board can be won, and the fresh grid holds only
        // nulls until CreateZeroBoxBattle fills it.
        Width = Mathf.Max(3, TargetWidth);
        Height = Mathf.Max(3, TargetHeight);

        _victoryDelay = 0;
        _victory = false;

        TowerPull.HideAll();
        BoxPull.HideAll();

        Boxes = new BattleItem[Width, Height];
        Tower.TowerX = null;
        Tower.TowerY = null;

        TargetMoves = CurrentMoves = 0;
        TowerHelp.Clear();
        Moves.Clear();
    }

    public void CreateZeroBoxBattle()
    {
        int startPosX = -Width * BoxWidth / 2 + BoxWidth / 2;
        int startPosY = -Height * BoxHeight / 2 + BoxHeight / 2;
        // Fills every cell with a box whose colour and start colour are both 1. It then removes
        // editor colliders; InitGame adds them back for editor stage one.
        for (int x = 0; x < Width; x++)
            for (int y = 0; y < Height; y++)
            {
                var obj = BoxPull.Get();
                obj.SetActive(true);
                Boxes[x, y] = obj.GetComponent<BattleItem>();
                Boxes[x, y].x = x;
                Boxes[x, y].y = y;
                obj.transform.localPosition = new Vector3(startPosX + x * BoxWidth, startPosY + y * BoxHeight);
                (Boxes[x, y] as Box).SetColorStart(1);
            }

        SwitchBox(false);

        ShowMonoBoxes(0.5f);
    }

    /// <summary>
    /// Places one small marker below the bottom row and one above the top row of each column. They
    /// fade in 0.18 s apart: the bottom ones left to right, the top ones right to left. With Height
    /// 5 and BoxHeight 150 the markers sit at y -412 and 412.
    /// </summary>
    private void ShowMonoBoxes(float delay = 0)
    {
        BoxMiniPull.HideAll();

        int startPosX = -Width * BoxWidth / 2 + BoxWidth / 2;
        int startPosY = -Height * BoxHeight / 2 + BoxHeight / 2;

        for (int x = 0; x < Width; x++)
        {
            GameObject obj = BoxMiniPull.Get();
            obj.SetActive(true);
            obj.transform.localPosition = new Vector3(startPosX + x * BoxWidth, startPosY - BoxHeight + 38);
            obj.GetComponent<AnimatedAlpha>().alpha = 0;
            AnimationStarter.Play(obj.GetComponent<Animation>(), "ShowMiniBox", AnimationOrTween.Direction.Forward, delay + x * 0.18f);

            obj = BoxMiniPull.Get();
            obj.SetActive(true);
            obj.transform.localPosition = new Vector3(startPosX + x * BoxWidth, startPosY + Height * BoxHeight - 38);
            obj.GetComponent<AnimatedAlpha>().alpha = 0;
            AnimationStarter.Play(obj.GetComponent<Animation>(), "ShowMiniBox", AnimationOrTween.Direction.Forward, delay + (Width - x - 1) * 0.18f);
        }
    }

    public void OnResetGame()
    {
        if (Tutorual.IsActive)
            return;

        GoogleAnalyticsV4.instance.LogEvent("Game", "Reset", "Reset", 1);

        RestartCount++;

        ResetGame();

        // Prompts for help once per board: on the third restart for players who have used help at
        // most twice, otherwise on the fifth. A player who has never used help gets the help
        // tutorial; others see the help button shake.
        if ((Engine.User.HelpCount > 2 && RestartCount == 5) || (Engine.User.HelpCount <= 2 && RestartCount == 3))
        {
            if (Engine.User.HelpCount == 0)
                Tutorual.Instance.ShowHelpTutorial();
            else
                ActiveAnimation.Play(ButtonHelp, "ButtonHelpShake", AnimationOrTween.Direction.Forward);
        }
    }

    public void ResetGame()
    {
        // Ignored after a win, leaving the won board as it is.
        if (_victory) return;
        _victory = false;

        // Restores each box to its start colour and stops its slide; towers are left untouched.
        for (int x = 0; x < Width; x++)
            for (int y = 0; y < Height; y++)
            {
                if (Boxes[x, y] is Box)
                {
                    (Boxes[x, y] as Box).SetColor((Boxes[x, y] as Box).StartColorIndex);
                    (Boxes[x, y] as Box).ResetBox();
                }

            }

        CurrentMoves = 0;
        // Par goes back to the scramble length. This also stops help playback, which is why
        // PlayHelp sets _helpIndex only after calling ResetGame.
        TargetMoves = TowerHelp.Count;

        Moves.Clear();
        _helpIndex = -1;
    }

    public void OnHelp()
    {
        if (Tutorual.IsActive)
            return;

        if (Animated)
            return;

        GoogleAnalyticsV4.instance.LogEvent("Game", "Help", "Help", 1);

        // Help is granted through a video ad, with PlayHelp passed as the callback.
        Engine.ShowVideoAds(PlayHelp, VideoAdsEvent.Help);
    }

    public void PlayHelp()
    {
        Engine.User.HelpCount++;
        ResetGame();
        _helpIndex = 0;
        _helpDelay = 0;
    }

    int _helpIndex = -1;
    float _helpDelay = 0;
    /// <summary>
    /// Called every frame by Update. While help runs, it waits for animations to end plus 0.4 s of
    /// accumulated frame time, then plays the next tower in TowerHelp. After the last tower it
    /// stops and resets the board to its start colours.
    /// </summary>
    private void DoShowHelp()
    {
        if (Animated || _helpIndex < 0)
            return;

        _helpDelay += Time.deltaTime;
        if (_helpDelay < 0.4f)
            return;

        if (_helpIndex >= TowerHelp.Count)
        {
            _helpIndex = -1;
            _helpDelay = 0;
            ResetGame();
            return;
        }

        _helpDelay = 0;
        TowerHelp[_helpIndex].PlayHelp();
        _helpIndex++;
    }

    /// <summary>
    /// True when the square of side 2 * radius + 1 centred on (x, y) lies fully on the board and
    /// holds no tower. With radius 1 on a 5 by 5 board, x and y must each be 1 to 3.
    /// </summary>
    public bool ValidateTowerPosition(int x, int y, int radius)
    {
        if (x - radius < 0 || x + radius >= Width || y - radius < 0 || y + radius >= Height)
            return false;

        for (int i = x - radius; i <= x + radius; i++)
            for (int j = y - radius; j <= y + radius; j++)
            {
                if (ValidatePosition(i, j) && Boxes[i, j] is Tower)
                    return false;
            }
        return true;
    }

    private bool ValidatePosition(int x, int y)
    {
        return x >= 0 && x < Width && y >= 0 && y < Height;
    }

    float _nextUpdate = 0;
    bool _victory = false;
    bool lastMoveY = false;
    int lastMoveX = 0;
    void Update()
    {
        // Editor stages one to three are never played, so no victory check runs in them; stage
        // four is checked like a level.
        if (Type == GameType.EditorStageOne || Type == GameType.EditorStageTwo || Type == GameType.EditorStageThree)
            return;

        // Polls four times a second. Animated is rebuilt from every cell, and while anything moves
        // the tick ends early, so a win is only judged on a settled board.
        if (_nextUpdate < Time.time)
        {
            _nextUpdate = Time.time + 0.25f;
            Animated = false;
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                {
                    if (Boxes[x, y].Animated)
                    {
                        Animated = true;
                        return;
                    }
                }


            int victoryIndex = CheckVictory();
            if (victoryIndex >= 0)
            {
                Tutorual.Instance.ResetTutorial();
                _victory = true;
                // A new search generation lets AnimatePath walk the cells FindPath just marked.
                // The win screen waits 1.25 s plus 0.15 s per path cell, for example 1.25 + 0.15 *
                // 6 = 2.15 s for a six-cell path, so the path animation plays first.
                _findIndex++;
                _victoryDelay = Time.time + 1.25f + 0.15f * AnimatePath(GetBox(victoryIndex, 0), 0);

                ShowMonoBoxes();
            }

            // Once _victory is set, CheckVictory returns -1, so the win branch above runs only
            // once while this waits out the delay.
            if (_victory && _victoryDelay != 0 && Time.time > _victoryDelay)
            {
                _victoryDelay = 0;
                OnVictory();
            }
        }

        DoShowHelp();
    }

    int _findIndex = 0;
    float _victoryDelay = 0;

    /// <summary>
    /// Searches from each bottom-row box for a colour-0 route to the top and returns the first
    /// column that has one, or -1. Each call uses a new _findIndex as the visited mark, so boxes
    /// never need clearing, and the counter wraps to 0 before int.MaxValue. No search runs after a
    /// win or during help playback.
    /// </summary>
    public int CheckVictory()
    {
        if (!_victory && _helpIndex < 0)
        {
            _findIndex++;
            for (int i = 0; i < Width; i++)
                if (FindPath(GetBox(i, 0)))
                    return i;

            if (_findIndex == int.MaxValue - 1)
                _findIndex = 0;
        }

        return -1;
    }

    private void OnVictory()
    {
        switch (Type)
        {
            case GameType.Bliz:
                UI.ShowScreen("BlizEndScreen");

                Engine.ShowInterstitial();
                break;

            // A challenge is a run of three boards whose time, restarts, undos and score add up.
            // The total score is kept at 0 or above.
            case GameType.Chalange:
                GameData.Tournament.ChalangeIndex++;
                GameData.Tournament.ChalangeBackMoves += BackwardCount;
                GameData.Tournament.ChalangeRestarts += RestartCount;
                GameData.Tournament.ChalangeTime += Time.time - StartLevelTime;
                
                GameData.Tournament.ChalangeScore += GameData.Tournament.CalculateScore(Time.time - StartLevelTime, TargetMoves - CurrentMoves, RestartCount, BackwardCount);
                if (GameData.Tournament.ChalangeScore < 0)
                    GameData.Tournament.ChalangeScore = 0;

                // After the first board the next one is 6 by 9, and after the second it is 5 by 7;
                // OnEnable builds it at once. After the third, the score is submitted if the
                // tournament id differs or the run beats the stored score, and the run restarts at
                // index 0.
                switch (GameData.Tournament.ChalangeIndex)
                {
                    case 1:
                        TargetWidth = 6;
                        TargetHeight = 9;

                        OnEnable();
                        break;
                    case 2:
                        TargetWidth = 5;
                        TargetHeight = 7;

                        OnEnable();
                        break;
                    case 3:
                        if (GameData.Tournament.Id != GameData.Tournament.TournamentId || GameData.Tournament.Score < GameData.Tournament.ChalangeScore)
                        {
                            GameData.Tournament.Place = 0;
                            Server.SubmitScore(GameData.Tournament.ChalangeScore);
                        }

                        GameData.Tournament.ChalangeIndex = 0;

                        UI.ShowScreen("EndChalangeScreen");
                        Engine.ShowInterstitial();
                        break;
                }
                break;

            case GameType.Level:
                Level.Steps = CurrentMoves;
                // A star means the best result so far is at or under par, so replays can earn the
                // star but never take it away. BestSteps 0 means no record yet.
                Level.BestSteps = Level.BestSteps == 0 ? CurrentMoves : Mathf.Min(Level.BestSteps, CurrentMoves);
                Level.Star = Level.BestSteps <= TargetMoves;
                // Progress is saved locally before it is sent to the server.
                GameData.Game.SavePrefs();

                Server.SubmitProgress();

                GoogleAnalyticsV4.instance.LogEvent("Level", "Victory", "Level: " + Level.GlobalId, (int)(Time.time - StartLevelTime));

                UI.ShowScreen("Victory");
                Engine.ShowInterstitial();
                break;
            case GameType.EditorStageOne:
            case GameType.EditorStageTwo:
            case GameType.EditorStageThree:
            case GameType.EditorStageFour:
                UI.ShowWindow("EditorLevelViewer", false);
                break;
        }
    }

    /// <summary>
    /// Null for cells off the board and for cells holding a tower, which is what stops both
    /// searches at edges and towers.
    /// </summary>
    public static Box GetBox(int x, int y)
    {
        if (!Instance.ValidatePosition(x, y))
            return null;

        return Instance.Boxes[x, y] as Box;
    }

    /// <summary>
    /// Depth-first search over colour-0 boxes that marks each visited box with the current
    /// _findIndex. On the bottom row it only tries up and down (down is off the board), so a route
    /// must leave its start column straight up. Elsewhere it tries left, right, up, then down.
    /// </summary>
    bool FindPath(Box current)
    {
        if (current == null || current.ColorIndex != 0 || current.FindIndex == _findIndex)
            return false;


        current.FindIndex = _findIndex;

        if (current.y == Height - 1)
            return true;

        if (current.y != 0)
        {
            if (FindPath(GetBox(current.x - 1, current.y))) return true;
            if (FindPath(GetBox(current.x + 1, current.y))) return true;
        }

        if (FindPath(GetBox(current.x, current.y + 1))) return true;
        if (FindPath(GetBox(current.x, current.y - 1))) return true;

        return false;
    }

    /// <summary>
    /// Same search as FindPath, in the order left, right, up, down, but with no bottom-row limit.
    /// It returns the number of cells from current to the top along the route found, or 0. delay is
    /// the depth: each route cell animates and plays a sound at depth * 0.15 s. The sound also
    /// receives depth / (depth + remaining cells). For a three-cell route the start returns 3 and
    /// the top cell animates at 0.3 s.
    /// </summary>
    int AnimatePath(Box current, float delay)
    {
        if (current == null || current.ColorIndex != 0 || current.FindIndex == _findIndex)
            return 0;

        current.FindIndex = _findIndex;

        if (current.y == Height - 1)
        {
            current.AnimPath(delay * 0.15f);
            ASound.AddPlayEffect("pathsound", Time.time + delay * 0.15f);
            return 1;
        }

        int result = AnimatePath(GetBox(current.x - 1, current.y), delay + 1);
        if (result != 0)
        {
            current.AnimPath(delay * 0.15f);
            ASound.AddPlayEffect("pathsound", Time.time + delay * 0.15f, delay / (delay + result));
            return result + 1;
        }

        result = AnimatePath(GetBox(current.x + 1, current.y), delay + 1);
        if (result != 0)
        {
            current.AnimPath(delay * 0.15f);
            ASound.AddPlayEffect("pathsound", Time.time + delay * 0.15f, delay / (delay + result));
            return result + 1;
        }

        result = AnimatePath(GetBox(current.x, current.y + 1), delay + 1);
        if (result != 0)
        {
            current.AnimPath(delay * 0.15f);
            ASound.AddPlayEffect("pathsound", Time.time + delay * 0.15f, delay / (delay + result));
            return result + 1;
        }

        result = AnimatePath(GetBox(current.x, current.y - 1), delay + 1);
        if (result != 0)
        {
            current.AnimPath(delay * 0.15f);
            ASound.AddPlayEffect("pathsound", Time.time + delay * 0.15f, delay / (delay + result));
            return result + 1;
        }

        return 0;
    }

    /// <summary>
    /// Swaps a cell's item for a new box or tower from the pools at the same cell and position,
    /// then returns it. The new item gets a collider only in editing stages one and three.
    /// </summary>
    public BattleItem ReplaceItem(BattleItem item, bool needBox)
    {
        item.SetActive(false);

        var obj = needBox ? BoxPull.Get() : TowerPull.Get();
        obj.SetActive(true);
        Boxes[item.x, item.y] = obj.GetComponent<BattleItem>();
        Boxes[item.x, item.y].x = item.x;
        Boxes[item.x, item.y].y = item.y;

        if (Type == GameType.EditorStageOne || Type == GameType.EditorStageThree)
            Boxes[item.x, item.y].InitEditor();
        else
            Boxes[item.x, item.y].DisableEditor();

        obj.transform.localPosition = item.transform.localPosition;
        return Boxes[item.x, item.y];
    }

    public void EditorNextStage()
    {
        // Stage one can only be left with a solvable board. After that, TowerX and TowerY must be
        // both set or both unset, or a notification is shown instead.
        if (Type == GameType.EditorStageOne && CheckVictory() < 0)
        {
            Notification.Show("Я потерялся :(");
            return;
        }

        if ((Tower.TowerX != null && Tower.TowerY == null) || (Tower.TowerY != null && Tower.TowerX == null))
        {
            Notification.Show("Хнык, а где мой братик? :(");
            return;
        }

        // Leaving an editing stage fixes each box's current colour as its start colour and removes
        // colliders. Stage one goes to two and three goes to four, and reaching four saves the
        // level.
        if (Type == GameType.EditorStageOne || Type == GameType.EditorStageThree)
        {
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                {
                    if (Boxes[x, y] is Box)
                        (Boxes[x, y] as Box).StartColorIndex = (Boxes[x, y] as Box).ColorIndex;

                    Boxes[x, y].DisableEditor();
                }

            Type = Type == GameType.EditorStageOne ? GameType.EditorStageTwo : GameType.EditorStageFour;
            if (Type == GameType.EditorStageFour)
            {
                SaveLevel();
            }
            return;
        }

        // Stage two returns to editing as stage three.
        if (Type == GameType.EditorStageTwo)
        {
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                    Boxes[x, y].InitEditor();

            Type = GameType.EditorStageThree;

            return;
        }
    }

    public void UpdateAnchors()
    {
        // Scales the board so a cell fits the window width less 100 and the height less 700,
        // whichever is tighter. For a 1080 by 1920 window and a 5 by 7 board, min(980 / 5, 1220 /
        // 7) is about 174.3, a scale of about 1.16.
        var size = RootPanel.GetWindowSize();
        float newSize = Mathf.Min((size.x - 100) / Width, (size.y - 700) / Height);

        transform.localScale = new Vector3(newSize / BoxWidth, newSize / BoxHeight);

    }

    /// <summary>
    /// Cells are indexed column by column, with index = x * Height + y. For example, with Height 7,
    /// index 9 is x = 1, y = 2.
    /// </summary>
    BattleItem GetItem(int index)
    {
        int cellX = index / Height;
        int cellY = index % Height;

        return Boxes[cellX, cellY];
    }

    public void SaveLevel()
    {
        // Restores start colours first, so the saved level holds the start colours rather than the
        // current ones.
        ResetGame();

        LevelData selected = LevelData.Selected;

        selected.Width = Width;
        selected.Height = Height;

        // Types holds each cell's BattleItemType in GetItem order.
        selected.Types = new int[Width * Height];

        for (int i = 0; i < selected.Types.Length; i++)
            selected.Types[i] = (int)GetItem(i).Type;

        // Path stores the TowerHelp towers as indices x * Height + y, in list order.
        selected.Path = new int[TowerHelp.Count];

        for (int i = 0; i < selected.Path.Length; i++)
            selected.Path[i] = TowerHelp[i].x * Height + TowerHelp[i].y;

        selected.SaveLevel();

        // TowerHelp is rebuilt from Path last to first, the same way LoadLevel reads it, so the
        // list matches what loading the saved level gives.
        TowerHelp.Clear();

        for (int i = selected.Path.Length - 1; i >= 0; i--)
            TowerHelp.Add(GetItem(selected.Path[i]) as Tower);

        TargetMoves = TowerHelp.Count;
        CurrentMoves = 0;
    }

    public void LoadLevel(GameData.Level level)
    {
        TargetWidth = level.Width;
        TargetHeight = level.Height;

        CreateBattle(level.Width, level.Height);
        CreateZeroBoxBattle();
        // Types is read in GetItem order, so it must not exceed Width * Height entries. Tower
        // kinds replace the cell's box: TowerBig and TowerCross get radius 2, and TowerCross also
        // gets the cross flag. Only TowerY is not forward, and TowerX and TowerY are kept in the
        // shared statics. Box kinds set the start colour, where -1 makes a disabled box.
        for (int i = 0; i < level.Types.Length; i++)
        {
            BattleItem item = GetItem(i);

            BattleItemType itemType = (BattleItemType)level.Types[i];
            switch (itemType)
            {
                case BattleItemType.Tower:
                case BattleItemType.TowerY:
                case BattleItemType.TowerBig:
                case BattleItemType.TowerX:
                case BattleItemType.TowerCross:
                    Tower newTower = ReplaceItem(item, false) as Tower;
                    newTower.Radius = itemType == BattleItemType.TowerBig ? 2 : 1;
                    if (itemType == BattleItemType.TowerCross)
                    {
                        newTower.Radius = 2;
                        newTower.Cross = true;
                    }
                    newTower.Forward = itemType == BattleItemType.TowerY ? false : true;

                    if (itemType == BattleItemType.TowerX)
                        Tower.TowerX = newTower;
                    if (itemType == BattleItemType.TowerY)
                        Tower.TowerY = newTower;

                    newTower.SetTowerImage(itemType);

                    break;
                case BattleItemType.Disable:
                case BattleItemType.Orange:
                case BattleItemType.Green:
                case BattleItemType.Red:
                    (item as Box).IsDisable = false;
                    (item as Box).SetColorStart(level.Types[i]);
                    break;
            }
        }

        TowerHelp.Clear();
        // Path is read back reversed, matching SaveLevel.
        for (int i = level.Path.Length - 1; i >= 0; i--)
            TowerHelp.Add(GetItem(level.Path[i]) as Tower);

        TargetMoves = TowerHelp.Count;
        CurrentMoves = 0;

        UpdateAnchors();
    }

    public void OnBack()
    {
        // Undo without spending a charge.
        if (IsLocked)
            return;

        DoBack();
    }

    public void OnPlayerMoveBack()
    {
        if (Tutorual.IsActive)
            return;

        if (IsLocked)
            return;

        // With no charges left, the press offers a video ad that refills them to 21; nothing is
        // undone on that press.
        if (BackCharge.Value == 0)
        {
            Engine.ShowVideoAds(SetBackCharges, VideoAdsEvent.Charge);
            return;
        }


        if (Moves.Count == 0)
            return;

        // Charges are only spent when Engine.IsFull is false and the player is not a tournament
        // winner. The new count is saved at once.
        if (!Engine.IsFull && !GameData.Tournament.IsWinner)
        {
            BackCharge--;
            PlayerPrefs.SetString("ch", BackCharge.GetEncryptionValue());
            PlayerPrefs.Save();
        }

        GoogleAnalyticsV4.instance.LogEvent("Game", "Back", "Back", 1);

        DoBack();
    }

    void SetBackCharges()
    {
        BackCharge.Value = 21;
        PlayerPrefs.SetString("ch", BackCharge.GetEncryptionValue());
        PlayerPrefs.Save();
    }

    public void DoBack()
    {
        // Undoes the newest entry in Moves. In editor stage two it calls GeneratorRotate(true) and
        // also drops the last TowerHelp entry, so the saved Path shrinks with it. In play it calls
        // Rotate(true) and counts an undo for scoring.
        if (Moves.Count != 0)
        {
            if (Type == GameType.EditorStageTwo)
            {
                int last = Moves.Count - 1;
                Moves[last].GeneratorRotate(true);
                Moves.RemoveAt(last);
                TowerHelp.RemoveAt(TowerHelp.Count - 1);
                CurrentMoves--;
            }
            else
            {
                if (Level != null)
                    GoogleAnalyticsV4.instance.LogEvent("Level", "MoveBack", "Level: " + Level.GlobalId, Level.GlobalId);

                Moves[Moves.Count - 1].Rotate(true);
                Moves.RemoveAt(Moves.Count - 1);
                CurrentMoves--;

                BackwardCount++;
            }
        }
    }
}
