/*
 * Keeps the battle HUD in step with the Battle object by polling it every frame. Cached copies of
 * the game type, move counts and back charges let labels and panels be rewritten only when a value
 * changes. The type decides which game and editor-stage panels show and whether the editor input
 * collider takes clicks. OnHome maps the type to the screen to return to.
 */
using UnityEngine;

public class BattleUI : MonoBehaviour
{
	public Battle Battle;
	public GameObject HelpButton;
	public GameObject SaveButton;
	public UILabel Step;
	public UILabel TargetStep;
	public UILabel Charges;
	public GameObject ChargesAdd;
		
	public GameObject GameButtons;
	public GameObject EditorButtons;
	public Collider EditorInput;
	public GameObject EditorStageOne;
	public GameObject EditorStageTwo;
	public GameObject EditorStageThree;
	public GameObject EditorStageFour;
    public GameObject Tutorial;

    /// <summary>
    /// Last values written to the labels. OnEnable sets them to -1 so the next Update writes every
    /// label.
    /// </summary>
    public int _lastStep, _lastTargetStep;
    private int _lastCharges;
	private GameType _lastType;

    public void OnEnable()
    {
        _lastTargetStep = -1;
        _lastStep = -1;
        _lastCharges = -1;
        UpdateGameUi();
    }

    public void OnDisable()
    {
		
    }
	
	/// <summary>
	/// Caches the type first, so Update calls this again only after the type changes. The editor
	/// input collider is enabled only in stages one and three.
	/// </summary>
	private void UpdateGameUi()
	{
		_lastType = Battle.Type;
		
		// Help shows during normal play and in editor stage four.
		HelpButton.SetActive(!Battle.EditorMode || _lastType == GameType.EditorStageFour);
		GameButtons.SetActive(!Battle.EditorMode);
		EditorButtons.SetActive(Battle.EditorMode);
		EditorInput.enabled = _lastType == GameType.EditorStageOne || _lastType == GameType.EditorStageThree;
		EditorStageOne.SetActive(_lastType == GameType.EditorStageOne);
		EditorStageTwo.SetActive(_lastType ==  GameType.EditorStageTwo);
		EditorStageThree.SetActive(_lastType == GameType.EditorStageThree);
		EditorStageFour.SetActive(_lastType == GameType.EditorStageFour);
	}
	
	public void Update()
    {
        
		if (_lastType != Battle.Type)
			UpdateGameUi();
		
		if (_lastStep != Battle.CurrentMoves)
        {
            Step.text = Battle.CurrentMoves.ToString();
            _lastStep = Battle.CurrentMoves;
        }
        if (_lastTargetStep != Battle.TargetMoves)
        {
            TargetStep.text = Battle.TargetMoves.ToString();
            _lastTargetStep = Battle.TargetMoves;
        }

        // BackCharge is nullable, so nothing happens while it has no value. The comparison runs on
        // the lifted int.
        if (this.Battle.BackCharge != null && _lastCharges != this.Battle.BackCharge)
        {
            _lastCharges = this.Battle.BackCharge.Value;

            // At zero charges the add-charges control appears next to the count.
            if (_lastCharges == 0)
            {
                Charges.text = _lastCharges.ToString();
                ChargesAdd.SetActive(true);
            }
            else
            {
                Charges.text = _lastCharges.ToString();
                ChargesAdd.SetActive(false);
            }
        }

    }

    public void OnHome()
    {
        
		// EditorStageFour has no case of its own and goes to MainScreen through default.
		switch (Battle.Type)
		{
            case GameType.Level: UI.ShowScreen("StageScreen"); break;
		    case GameType.Bliz: UI.ShowScreen("OnlineScreen"); break;
            case GameType.Chalange: UI.ShowScreen("TournamentTopScreen"); break;
            case GameType.EditorStageOne:
            case GameType.EditorStageTwo:
            case GameType.EditorStageThree:
                UI.ShowScreen("EditorScreen"); break;
            default: UI.ShowScreen("MainScreen"); break;
		}
    }

}
