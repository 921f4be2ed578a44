/// <summary>
/// A window over the current screen; UI keeps it in its open list while shown.
/// </summary>
public class BaseWindow : BaseScreen
{
    public override void Show()
    {
        base.Show();
        if (!UI.Windows.Contains(this))
            UI.Windows.Add(this);
    }

    public override void Hide()
    {
        base.Hide();
        UI.Windows.Remove(this);
    }
}
