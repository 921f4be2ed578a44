/*
 * Shows the daily bonus calendar in two five-day halves, labelling days and prizes and animating
 * today's slot.
 */
using UnityEngine;

public class DailyBonusScreen : BaseScreen
{
	public Animation[] Animations;
	public UILabel[] DayLabel;
	public UILabel[] PrizeLabel;
    public GameObject[] CharacterPanels;

    public int TestDay;

	public override void Init()
	{
		base.Init();
	}

	public override void Show()
	{
		base.Show();
        // Days 1 to 5 use the first character panel and start the labels at day 1. Later days use
        // the second panel and start at day 6.
        CharacterPanels[0].SetActive(GameData.DailyBonus.CountDay <= 5);
        CharacterPanels[1].SetActive(GameData.DailyBonus.CountDay > 5);
		SetDayInfo(GameData.DailyBonus.CountDay > 5 ? 6 : 1);
	}

	private void SetDayInfo(int startDay)
	{
		for (var i = 0; i < DayLabel.Length; i++)
		{
			// Slots after the fifth repeat the last day. With startDay 6, slot 7 gives min(13, 10)
			// = 10.
			var d = Mathf.Min(startDay + i, startDay + 4);
			DayLabel[i].text = Localization.Get("lng_daily_day") + " " + d;
		}
		for (var i = 0; i < PrizeLabel.Length; i++)
		{
			var d = Mathf.Min(startDay + i, startDay + 4);
			PrizeLabel[i].text = GameData.DailyBonus.Prize(d) + "[F]";
		}
		for (var i = 0; i < Animations.Length; i++)
		{
			var d = Mathf.Min(startDay + i, startDay + 4);
			// Only the slot whose day equals today's count animates.
			Animations[i].enabled = d == GameData.DailyBonus.CountDay;
		}
	}

    public void CollectPrize()
    {
        GameData.DailyBonus.Collect();
        UI.ShowScreen("MainScreen");
    }
}
