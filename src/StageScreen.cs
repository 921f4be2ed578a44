/*
 * The chosen stage index is kept in PlayerPrefs "stage_index". _time runs the slide animation in
 * Update: values from 0 up to 1 mean a slide is in progress, and once it reaches 1 the screen
 * rebuilds the stage. SetStage fills the grid from the BoxPull pool, or shows the locked popup
 * instead.
 */
using UnityEngine;


/// <summary>
/// Stage picker. Stage index N unlocks at N*UNLOCK_STAGE_STARS stars, and swipes or Next/Prev slide
/// between stages.
/// </summary>
public class StageScreen : BaseScreen
{
    /// <summary>
    /// Without the full version, Next stops once Index is 3, so only indices 0 to 3 can be reached.
    /// </summary>
    public const int FullVersionLevel = 3;
    public const bool ShowMoreLevels = false;
    public string[] Stages;
    public static StageScreen instance;
    public Transform MovedObjects;
    public Transform MovedBackground;
    public UITexture MainBack;
    public UITexture SupportBack;
    public GameObjectPull BoxPull;
    public UIGrid Grid;
    public UILabel Stars;
    public GameObject Popup;
    public UILabel PopupStars;
    public UILabel PopupMaxStars;
    public UILabel StageTitle;
    public UITexture StarFill;
    public GameObject Soon;
    public GameObject MoreLevels;
    public GameObject[] StageControlls;
    public int Index;
    /// <summary>
    /// _pos1 is where the incoming background starts, _pos2 the origin, and _pos3 where the current
    /// content slides out to.
    /// </summary>
    private Vector3 _pos1;
    private Vector3 _pos2=new Vector3(0,0,0);
    private Vector3 _pos3;
    private float _time;

    public float MoveSence;

    private float _deltaMove;
    private bool _startMove;

    
    public override void Show()
    {
        base.Show();
        instance = this;
        Index = PlayerPrefs.GetInt("stage_index", 0);
        // Clamping keeps a saved index valid if the Stages array has become shorter.
        Index = Mathf.Clamp(Index, 0, Stages.Length-1);
        SetStage();
        MainBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[ Index]);
        // A _time of 1 means no slide is running.
        _time = 1;
        Engine.ShowPromoAds();
    }

    public void Next()
    {
        // Index must stay within both the Stages textures and the GameData stages.
        if (Index + 1 >= Stages.Length || Index + 1 >=GameData.Game.Stages.Length)
            return;
        if (!Engine.IsFull && Index >= FullVersionLevel) 
            return;
        Index++;
        // Next brings the new stage in from the right (+1640) and pushes the current content off
        // to the left. Prev mirrors this.
        _pos1 = new Vector3(1640, 0, 0);
        _pos3 = new Vector3(-1640, 0, 0);
        _time = 0;
        SupportBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[Index]);
        MovedBackground.localPosition = _pos1;
        MovedBackground.SetActive(true);
        Popup.SetActive(false);
    }

    public void Prev()
    {
        if (Index - 1 < 0)
            return;

        Index--;
        _pos1 = new Vector3(-1640, 0, 0);
        _pos3 = new Vector3(1640, 0, 0);
        _time = 0;
        SupportBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[Index]); ;
        MovedBackground.localPosition = _pos1;
        MovedBackground.SetActive(true);
        Popup.SetActive(false);
        Soon.SetActive(false);
        StageControlls.SetActive(true);
    }
    public void Update()
    {
        if (_time >= 0 && _time < 1)
        {
            // Multiplying by 3 makes a slide last about a third of a second.
            _time += Time.deltaTime * 3;
            if (_time >= 1)
            {
                // At the end the content snaps back to the origin and the hidden background's
                // stage becomes the main one.
                MovedObjects.localPosition = _pos2;
                MovedBackground.SetActive(false);
                MainBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[Index]);
                SetStage();
            }
            else
            {
                MovedBackground.localPosition = Vector3.Lerp(_pos1, _pos2, _time);
                MovedObjects.localPosition = Vector3.Lerp(_pos2, _pos3, _time);
            }
        }
    }
    public void SetStage()
    {
        PlayerPrefs.SetInt("stage_index", Index);
        PlayerPrefs.Save();
        BoxPull.HideAll();
        GameData.Level[] levels = GameData.Game.Stages[Index].Levels;
        bool active = true;
        StageTitle.text = Localization.Get("lng_m_stage") + " " + (Index + 1);
        Stars.text = GameData.Game.Stars.ToString();
        // Stage 0, or a stage with no levels, is never locked. For example, with
        // UNLOCK_STAGE_STARS 10 and Index 2, 20 stars are needed, and 15 stars gives a fill of
        // 0.75.
        if(Index>0 && levels.Length>0)
        {
            int sc = GameData.Game.Stars;
            active = sc >= Index*GameData.Game.UNLOCK_STAGE_STARS;
            if (!active)
            {
                PopupStars.text = sc.ToString();
                PopupMaxStars.text = (Index * GameData.Game.UNLOCK_STAGE_STARS).ToString();
                Popup.SetActive(true);
                StarFill.fillAmount = (float)sc/(Index*GameData.Game.UNLOCK_STAGE_STARS);
                // Returning here leaves the grid empty, because every box was already hidden
                // above.
                return;
            }
        }
        for (int i = 0; i < levels.Length; i++)
        {
            GameObject obj = BoxPull.Get();
            obj.SetActive(true);
            // Boxes are named row_column, four to a row. Odd rows count the column from 4 down:
            // i=4 becomes "1_4" and i=7 becomes "1_1".
            if ((i / 4) % 2 == 0)
                obj.name = (i / 4) + "_" + (i % 4);
            else
                obj.name = (i / 4) + "_" + (4 - i % 4);
            LevelBox box = obj.GetComponent<LevelBox>();
            box.IsOpen = active;
            box.IsStar = levels[i].Star;
            box.Level = levels[i];
            // Each level opens only if the level before it has Steps greater than 0. The first
            // level follows the stage's lock state.
            active = levels[i].Steps > 0;
            box.Show();
        }

        Grid.Reposition(); 
    }
    public void DragStars()
    {
        for (int i = 0; i < BoxPull.Items.Count; i++)
            if (BoxPull.Items[i].activeSelf && BoxPull.Items[i].GetComponent<LevelBox>().IsStar)
                BoxPull.Items[i].GetComponent<LevelBox>().DragStar(i % 2 == 0 ? 0 : 0.15f);
    }

    public override void Hide()
    {
        base.Hide();
    }

    #region Move

    public void OnPress(bool value)
    {
        _startMove = value;
    }

    public void OnDrag(Vector2 delta)
    {
        if (!_startMove)
            return;
        // A mostly vertical drag adds nothing, so only horizontal swipes can change the stage.
        if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
            return;
        _deltaMove += delta.x;
        // Dragging left past MoveSence goes to the next stage and dragging right goes back.
        // _startMove is cleared so one press gives at most one change.
        if (_deltaMove < -MoveSence)
        {
            _deltaMove = 0;
            Next();
            _startMove = false;
        }
        else if (_deltaMove > MoveSence)
        {
            _deltaMove = 0;
            Prev();
            _startMove = false;
        }
    }


    #endregion
}
