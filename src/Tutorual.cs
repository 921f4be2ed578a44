/*
 * Drives the in-battle tutorial: a pointing hand (TowerHelp) over one tower, fake buttons with
 * tooltips over a shadow, and the static AccessTower, which Tower.OnClick checks so that only that
 * tower reacts. NextPhase advances either a scripted sequence of phases 0 to 7 or, after
 * ShowHelpPath, a path mode that walks Battle.Instance.TowerHelp one move at a time. Update
 * delivers delayed steps: a _nextPhase countdown, and in path mode a wait until Battle.Animated
 * clears before the hand moves. ResetTutorial returns every widget and flag to the idle state, so
 * static entry points need an awakened Instance.
 */
using System;
using UnityEngine;

public class Tutorual : MonoBehaviour
{
    public static Tutorual Instance;
    public static Tower AccessTower;

    public GameObject TowerHelp;
    public GameObject BackButtonReal;
    public GameObject BackButtonFake;
    public GameObject BackButtonTooltip;
    public GameObject ResetButtonReal;
    public GameObject ResetButtonFake;
    public GameObject ResetButtonTooltip;
    public GameObject HelpButtonReal;
    public GameObject HelpButtonFake;
    public GameObject HelpButtonTooltip;
    public GameObject HelpButtonContinue;
    public GameObject Shadow;

    public UILabel TargetStep;
    public UILabel TotalStep;

    /// <summary>
    /// -1 means the scripted sequence has not started; NextPhase increments before switching, so
    /// the first call runs phase 0.
    /// </summary>
    private int _phase = -1;
    private float _nextPhase;
    private bool _path;
    private bool _pathUpdate;
    private bool _handPhase;
    private float _scale;
    private bool _backHelp;

    public static bool IsActive
    {
        get { return AccessTower != null; }
    }

    public static void ShowBackTutorial()
    {
        Instance.ResetTutorial();
        Instance.NextPhase();
    }

    public static void EndTutorial() 
    {
        Instance.ResetTutorial();
    }

    /// <summary>
    /// In path mode each move takes two calls: the first chooses the next help tower and hides the
    /// hand, and the second, made by Update once animation stops, shows the hand over it. A click
    /// on that tower then calls this again.
    /// </summary>
    public void NextPhase()
    {
        if (_path)
        {
            // With three help steps, CurrentMoves reaching 3 ends path mode and frees all towers.
            if (Battle.Instance.TowerHelp.Count <= Battle.CurrentMoves) // end tutorial
            {
                _path = false;
                AccessTower = null;
                return;
            }
            if (!_handPhase)
            {
                _pathUpdate = true;
                _handPhase = true;
                AccessTower = Battle.Instance.TowerHelp[Battle.CurrentMoves];
                TowerHelp.SetActive(false);
            }
            else 
            {
                SetHand(AccessTower);
                _handPhase = false;
            }
            return;
        }

        _phase++;

        switch (_phase)
        {
        case 0:
            // Phase 0 points at the tower in grid cell (1, 1); the cast gives null if that cell
            // holds something else.
            AccessTower = Battle.Instance.Boxes[1, 1] as Tower;
            SetHand(AccessTower);
            break;
        case 1:
            TowerHelp.SetActive(false);
            // After the first click the hand hides, and Update calls the next phase half a second
            // later.
            _nextPhase = 0.5f;
            break;
        case 2:
            Shadow.SetActive(true);
            BackButtonReal.SetActive(false);
            BackButtonFake.SetActive(true);
            BackButtonTooltip.SetActive(true);
            break;
        case 3:
            Shadow.SetActive(false);
            BackButtonReal.SetActive(true);
            BackButtonFake.SetActive(false);
            BackButtonTooltip.SetActive(false);
            // Phase 3 restores the real back button and undoes the move before the remaining
            // guided clicks.
            Battle.Instance.DoBack();
            _nextPhase = 0.5f;
            break;
        case 4:
            TowerHelp.SetActive(false);
            AccessTower = Battle.Instance.TowerHelp[Battle.CurrentMoves];
            SetHand(AccessTower);
            break;
        // Phases 4 to 6 point the hand at the help tower for the current move count.
        case 5:
            TowerHelp.SetActive(false);
            AccessTower = Battle.Instance.TowerHelp[Battle.CurrentMoves];
            SetHand(AccessTower);
            break;
        case 6:
            TowerHelp.SetActive(false);
            AccessTower = Battle.Instance.TowerHelp[Battle.CurrentMoves];
            SetHand(AccessTower);
            break;
        case 7:
            EndTutorial();
            break;
        }
    }

    public void ShowHelpTutorial()
    {
        HelpButtonReal.SetActive(false);
        HelpButtonFake.SetActive(true);
        HelpButtonTooltip.SetActive(true);
        HelpButtonContinue.SetActive(true);
        Shadow.SetActive(true);
    }

    public void OnHelp()
    {
        Engine.User.HelpCount++;
        Engine.User.Save();
        Battle.Instance.PlayHelp();
        OnContinue();
    }

    public void OnContinue()
    {
        Engine.User.HelpCount++;
        Engine.User.Save();

        HelpButtonReal.SetActive(true);
        HelpButtonFake.SetActive(false);
        HelpButtonTooltip.SetActive(false);
        HelpButtonContinue.SetActive(false);
        Shadow.SetActive(false);
    }

    public static void ShowRestartTutorial()
    {
        Instance.TotalStep.SetActive(true);
        Instance.TotalStep.text = Battle.CurrentMoves.ToString();
        Instance.Invoke("HideSteps", 0.5f);
        // The step count is shown for half a second; Invoke finds HideSteps by its name string, so
        // renaming it stops the hide.
        ActiveAnimation.Play(Instance.ResetButtonReal.GetComponent<Animation>(), "ButtonActivate", AnimationOrTween.Direction.Forward);
    }

    public void HideSteps() 
    {
        Instance.TotalStep.SetActive(false);
    }

    public void ShowHelpPath()
    {
        ResetTutorial();
        _path = true;
        NextPhase();
    }

    /// <summary>
    /// If the scripted sequence is running it returns to phase 0, so the next NextPhase runs phase
    /// 1.
    /// </summary>
    public void OnReset()
    {
        if (_phase >= 0)
        {
            _phase = 0;
        }
        Engine.User.ResetCount++;
        Engine.User.Save();
        ResetButtonReal.SetActive(true);
        ResetButtonFake.SetActive(false);
        ResetButtonTooltip.SetActive(false);
        Shadow.SetActive(false);
        TargetStep.SetActive(false);
        TotalStep.SetActive(false);
        Battle.Instance.ResetGame();
    }

    private void Update()
    {
        // Countdown in seconds: 0.5 with frames of 0.2 reaches -0.1 on the third frame and then
        // advances once.
        if (_nextPhase > 0)
        {
            _nextPhase -= Time.deltaTime;
            if (_nextPhase <= 0)
            {
                NextPhase();
            }
        }
        // Waits for the rotation animation to finish before showing the hand, so it points at the
        // settled board.
        if (_pathUpdate && !Battle.Animated) {
            _pathUpdate = false;
            NextPhase();
        }
    }

    public void ResetTutorial()
    {
        _handPhase = false;
        _path = false;
        _phase = -1;
        AccessTower = null;

        BackButtonReal.SetActive(true);
        HelpButtonReal.SetActive(true);
        ResetButtonReal.SetActive(true);

        BackButtonFake.SetActive(false);
        BackButtonTooltip.SetActive(false);
        ResetButtonFake.SetActive(false);
        ResetButtonTooltip.SetActive(false);
        HelpButtonFake.SetActive(false);
        HelpButtonTooltip.SetActive(false);
        HelpButtonContinue.SetActive(false);

        Shadow.SetActive(false);

        TargetStep.SetActive(false);
        TotalStep.SetActive(false);

        TowerHelp.SetActive(false);
    }

    public void Awake()
    {
        Instance = this;
    }

    public static void StartTutorialTower()
    {
        // Shows the hand over the first help tower without setting AccessTower, so clicks stay
        // unrestricted.
        Instance.SetHand(Battle.Instance.TowerHelp[0]);
    }

    private void SetHand(Tower tower) 
    {
        // Only the x scale is read and applied to the whole position vector.
        _scale = Battle.Instance.transform.localScale.x;

        TowerHelp.transform.localPosition = tower.transform.localPosition * _scale;
        TowerHelp.SetActive(true);
    }
}
