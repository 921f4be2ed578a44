/// <summary>
/// Avatar picker: one item per GameData.Avatars.items, in the same order.
/// </summary>
public class ProfileScreen : BaseScreen
{
    public AvatarListItem[] Items;

    public override void Show()
    {
        base.Show();
        for (int i = 0; i < Items.Length; i++)
            Items[i].SetAvatar(GameData.Avatars.items[i]);
    }
}
